/*
 * Holds figure stats as a dictionary keyed by attribute-id constants. YAttribute carries ids 1 to
 * 5, and FigureAttribute adds the growth ids 6 to 10. AddAttribute sums another attribute source
 * into this one. TransformFromActorHero passes the hero's star row through TransformFromFigure
 * into AddAttribute, so values build up on the same instance.
 */
using System.Collections.Generic;

public class YAttribute:IYAttribute
{
    public const int HP = 1;
    public const int ATK = 2;
    public const int SPD = 3;
    public const int DEF = 4;
    public const int RES = 5;

    public const int HP_GROW = 6;
    public const int ATK_GROW = 7;
    public const int SPD_GROW = 8;
    public const int DEF_GROW = 9;
    public const int RES_GROW = 10;

    /// <summary>
    /// Only ids already present as keys can be set or added. A plain YAttribute holds ids 1 to 5,
    /// so it ignores the growth ids.
    /// </summary>
    protected readonly Dictionary<int,int> _attrs;

    public YAttribute()
    {
        _attrs = new Dictionary<int,int>()
        {
            {HP,0},
            {ATK,0},
            {SPD,0},
            {DEF,0},
            {RES,0}
        };
    }

    protected virtual void AddAttribute(IYAttribute attr)
    {
        AddValue(HP,attr.hp);
        AddValue(ATK,attr.atk);
        AddValue(SPD,attr.spd);
        AddValue(DEF,attr.def);
        AddValue(RES,attr.res);
    }

    /// <summary>
    /// Ids that are not held are ignored: SetValue(HP_GROW, 5) on a plain YAttribute does nothing.
    /// </summary>
    public void SetValue(int attributeId,int val)
    {
        if(_attrs.ContainsKey(attributeId))
        {
            _attrs[attributeId] = val;
        }
    }

    public void AddValue(int attributeId,int val)
    {
        int attrVal;
        if(_attrs.TryGetValue(attributeId,out attrVal))
        {
            _attrs[attributeId] = attrVal + val;
        }
    }

    /// <summary>
    /// Returns 0 for any id the dictionary does not hold.
    /// </summary>
    public int GetValue(int attributeId)
    {
        int val;
        return _attrs.TryGetValue(attributeId,out val)? val : 0;
    }

    #region PROPERTY
    public int hp { get { return GetValue(HP); } }
    public int atk { get { return GetValue(ATK); } }
    public int spd { get { return GetValue(SPD); } }
    public int def { get { return GetValue(DEF); } }
    public int res { get { return GetValue(RES); } }
    #endregion
}

public class FigureAttribute:YAttribute,IFigureAttribute
{
    public FigureAttribute()
    {
        // The base constructor runs first and never adds ids 6 to 10, so these Add calls cannot
        // collide with an existing key.
        _attrs.Add(HP_GROW,0);
        _attrs.Add(ATK_GROW,0);
        _attrs.Add(SPD_GROW,0);
        _attrs.Add(DEF_GROW,0);
        _attrs.Add(RES_GROW,0);
    }

    protected override void AddAttribute(IYAttribute attr)
    {
        base.AddAttribute(attr);

        // A source that implements only IYAttribute contributes its base stats and no growth
        // values.
        IFigureAttribute figureAttr = attr as IFigureAttribute;
        if(null != figureAttr)
        {
            AddValue(HP_GROW,figureAttr.hpGrow);
            AddValue(ATK_GROW,figureAttr.atkGrow);
            AddValue(SPD_GROW,figureAttr.spdGrow);
            AddValue(DEF_GROW,figureAttr.defGrow);
            AddValue(RES_GROW,figureAttr.resGrow);
        }
    }

    #region PROPERTY
    public int hpGrow { get { return GetValue(HP_GROW); } }
    public int atkGrow { get { return GetValue(ATK_GROW); } }
    public int spdGrow { get { return GetValue(SPD_GROW); } }
    public int defGrow { get { return GetValue(DEF_GROW); } }
    public int resGrow { get { return GetValue(RES_GROW); } }
    #endregion

    /// <summary>
    /// Adds the star's base and growth values onto this instance and returns it. Each call adds
    /// again, so a star with hp 100 gives hp 100 on a fresh instance and 200 after a second call.
    /// </summary>
    public FigureAttribute TransformFromFigure(FigureStar star, IEnumerable<RoleSkill> skills)
    {
        AddAttribute(star);
        return this;
    }

    public virtual FigureAttribute TransformFromActorHero(ActorHero ah)
    {
		// Missing star data is logged and nothing is added; missing skills are only logged.
		if(ah.GetStar() == null)
		{
			Log.Error(new object[] {"heroStar is Null "  , ah.heroId});
			return this;
		}
		if(ah.GetEquipedSkills() == null)
		{
   			Log.Error(new object[] {"heroEquipedSkills is Null "  , ah.heroId});
		}
        TransformFromFigure(ah.GetStar(), ah.GetEquipedSkills());
        return this;
    }
}

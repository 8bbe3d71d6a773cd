/*
 * Star row of a figure holding flat stats and growth stats. It implements IFigureAttribute, so
 * FigureAttribute can sum it directly. CalculateGradeValue spreads grade times two bonus points
 * across the five base stats, with the highest stats served first, and caches each grade's result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class FigureStar : CModel,IFigureAttribute
{
    /// <summary>
    /// Cache of CalculateGradeValue results keyed by grade. It is created on first use and kept for
    /// the life of this object, so stat values read on the first call for a grade decide all later
    /// results for that grade.
    /// </summary>
    private Dictionary<int, YAttribute> _attributes;

    public int figureId { get; set; }
    public int star { get; set; }
    public int hp { get; set; }
    public int atk { get; set; }
    public int spd { get; set; }
    public int def { get; set; }
    public int res { get; set; }
    public int hpGrow { get; set; }
    public int atkGrow { get; set; }
    public int spdGrow { get; set; }
    public int defGrow { get; set; }
    public int resGrow { get; set; }


    public YAttribute CalculateGradeValue(int grade)
    {
        // The grade is clamped to 0 to 10, so -2 becomes 0 and 15 becomes 10; grade 0 returns null
        // and is not cached.
        grade = Math.Min(Math.Max(0, grade), 10);
        if(grade == 0)
        {
            return null;
        }

        if(null == _attributes)
        {
            _attributes = new Dictionary<int, YAttribute>();
        }

        YAttribute result;
        if(_attributes.TryGetValue(grade, out result))
        {
            return result;
        }

        List<IdValue<Tuple<int, int>>> sortList = new List<IdValue<Tuple<int, int>>>()
        {
            new IdValue<Tuple<int, int>>(YAttribute.HP, Tuple.Create(hp, YAttribute.HP)),
            new IdValue<Tuple<int, int>>(YAttribute.ATK, Tuple.Create(atk, YAttribute.ATK)),
            new IdValue<Tuple<int, int>>(YAttribute.SPD, Tuple.Create(spd, YAttribute.SPD)),
            new IdValue<Tuple<int, int>>(YAttribute.DEF, Tuple.Create(def, YAttribute.DEF)),
            new IdValue<Tuple<int, int>>(YAttribute.RES, Tuple.Create(res, YAttribute.RES))
        };

        // Sorts by stat value from highest to lowest, and breaks ties by attribute id from lowest
        // to highest. For example, hp 500, atk 120, spd 90, def 120, res 80 gives the order HP,
        // ATK, DEF, SPD, RES.
        sortList.Sort(delegate (IdValue<Tuple<int, int>> a, IdValue<Tuple<int, int>> b) {
            return a.value.First == b.value.First? a.value.Second.CompareTo(b.value.Second) : (a.value.First.CompareTo(b.value.First) * -1);
        });

        YAttribute temp = new YAttribute();
        temp.SetValue(YAttribute.HP, 0);
        temp.SetValue(YAttribute.ATK, 0);
        temp.SetValue(YAttribute.SPD, 0);
        temp.SetValue(YAttribute.DEF, 0);
        temp.SetValue(YAttribute.RES, 0);


        int tempIndex = 0;
        int tempCount = sortList.Count;
        // Deals grade*2 single points in round-robin order over the sorted stats. With the order
        // above and grade 3, the six points give HP 2 and ATK, DEF, SPD and RES 1 each.
        for(int i = 1;i <= grade*2;++i)
        {
            temp.AddValue(sortList[tempIndex].id,1);

            ++tempIndex;
            if(tempIndex >= tempCount)
            {
                tempIndex = 0;
            }
        }

        _attributes[grade] = temp;
        return temp;
    }
}

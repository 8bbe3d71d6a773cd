/// <summary>
/// Holds the presentation settings of one combat figure: sprite size, X offset, walk and end
/// durations, hurt timing, and the effect lists for hurts, HP changes, buffs, attacks and skills.
/// Defaults come from field initializers. Subclasses change them in Initialize after calling this
/// base version, which copies tachie, attack type, range and weapon type from the RoleVO. Every
/// setting is read through a getter-only property, and IsRemote is derived from the stored range.
/// </summary>
public class FigureScript
{
	//--------------
	// getter/setter
	//--------------
    public string spineName { get; set; }

    /// <summary>
    /// Set only by Initialize, from vo.tachie; it is null until then.
    /// </summary>
    protected string _tachie { get; set; }
	protected int _attackType;
	protected int _attackRange;
	protected float _skillEndDuration = 0f;
	/// <summary>
	/// The base size is 532 by 600; several hero scripts reassign it in Initialize.
	/// </summary>
	protected float _width = 532f;
	protected float _height = 600f;
	// offset x for ready skill effect
	protected float _offsetX = 100f;
	protected float _imagePlaydelay = 0f;
	protected float _attackWalkDuration = 0.033f;
	protected float _skillWalkDuration = 0.033f;
	/// <summary>
	/// The default is 5; the shown subclasses override it with 2, 3 or 4.
	/// </summary>
	protected int _hurtFrame = 5;
	protected float _hurtRepayDuration = 0.3f;
	/// <summary>
	/// Field initializers run per instance, so each figure has its own arrays and a subclass
	/// replacing one affects only that figure. The getters return the array itself, so editing its
	/// elements edits the script's list.
	/// </summary>
	protected EffectUnit[] _hurtEffects = new EffectUnit[] {
        EffectUnit.Initialize(
            "attack_hurt_1",
            "FrontUI",
            EffectOffset.Defender, 
            0f,
            true
        )
    };
	protected EffectUnit[] _hpUpEffects = new EffectUnit[] {
        EffectUnit.Initialize(
            "hp_up",
            "FrontUI",
            EffectOffset.Defender,
            0f,
            true
        )
    };
	protected EffectUnit[] _hpDownEffects = new EffectUnit[] {
        EffectUnit.Initialize(
            "hp_down",
            "FrontUI",
            EffectOffset.Defender, 
            0f,
            true
        )
    };
    /// <summary>
    /// Private, so subclasses cannot replace it. It is built with the layerless overload, which
    /// gives it duration 1; the processor times its release with that duration.
    /// </summary>
    private EffectUnit[] _buffUpEffect = new EffectUnit[] {
        EffectUnit.Initialize(
            "buff_up",
            EffectOffset.Defender,
            0f,
            1f
        )
    };
    private EffectUnit[] _buffDownEffect = new EffectUnit[] {
        EffectUnit.Initialize(
            "buff_down",
            EffectOffset.Defender,
            0f,
            1f
        )
    };
	protected int _attackOffsetType = 4;
	/// <summary>
	/// These have no initializer, so Attack1Effects, Attack2Effects, SkillEndEffects, RedayEffects,
	/// SkillLoopEffects and DefendingEffects return null unless a subclass assigns them.
	/// </summary>
	protected EffectUnit[] _attack1Effects;
	protected EffectUnit[] _attack2Effects;
	protected int _skillOffsetType = 4;
	protected EffectUnit[] _skillEffects = new EffectUnit[] {
        EffectUnit.Initialize(
            "skill_charge",
            "FrontUI",
            EffectOffset.Attacker, 
            0f,
            true
        )
    };
	protected float _skillSceneEffectPlayDelay = 0f;
	protected EffectUnit[] _skillEndEffects;
	protected EffectUnit[] _redayEffects;
	protected EffectUnit[] _skillLoopEffects;
	protected EffectUnit[] _defendingEffects;
    protected EffectUnit[] _immueEffects = new EffectUnit[] {
        EffectUnit.Initialize(
            "immue",
            EffectOffset.Defender,
            0f,
            1f
        )
    };
	protected float _dieEffectPalyDelay = 0.5f;

    /// <summary>
    /// Unlike the other settings, this has a public setter; Initialize fills it from vo.weaponType.
    /// </summary>
    public int weaponType { get; set; }
    public float width
	{
		get { return _width; }
	}

	public float height
	{
		get { return _height; }
	}

	public float offsetX
	{
		get { return _offsetX; }
	}

	public float attackWalkDuration
	{
		get { return _attackWalkDuration; }
	}

	public float skillWalkDuration
	{
		get { return _skillWalkDuration; }
	}

	public float skillEndDuration
	{
		get { return _skillEndDuration; }
	}

	public int attackOffsetType
	{
		get { return _attackOffsetType; }
	}

	public int skillOffsetType
	{
		get { return _skillOffsetType; }
	}

	public EffectUnit[] HurtEffects
	{
		get { return _hurtEffects; }
	}

	public EffectUnit[] SkillEffects
	{
		get { return _skillEffects; }
	}

	public float imagePlaydelay
	{
		get { return _imagePlaydelay; }
	}

	public int hurtFrame
	{
		get { return _hurtFrame; }
	}

	public float hurtRepayDuration
	{
		get { return _hurtRepayDuration; }
	}

	public float DieEffectPalyDelay
	{
		get { return _dieEffectPalyDelay; }
	}

	public string tachie
	{
		get { return _tachie; }
	}

	public EffectUnit[] HpUpEffects
	{
		get { return _hpUpEffects; }
	}

	public EffectUnit[] HpDownEffects
	{
		get { return _hpDownEffects; }
	}

	public float SkillSceneEffectPlayDelay
	{
		get { return _skillSceneEffectPlayDelay; }
	}

    public EffectUnit[] buffDownEffect
    {
        get { return _buffDownEffect; }
    }

    public EffectUnit[] BuffUpEffect
    {
        get { return _buffUpEffect; }
    }

    public EffectUnit[] Attack1Effects
	{
		get { return _attack1Effects; }
	}

    public EffectUnit[] Attack2Effects
	{
		get { return _attack2Effects; }
	}

	public EffectUnit[] SkillEndEffects
	{
		get { return _skillEndEffects; }
	}

	public EffectUnit[] RedayEffects
    {
        get { return _redayEffects; }
    }

    public EffectUnit[] SkillLoopEffects
    {
        get { return _skillLoopEffects; }
    }

    public EffectUnit[] DefendingEffects
	{
		get { return _defendingEffects; }
	}

    public EffectUnit[] ImmueEffects
	{
		get { return _immueEffects; }
	}

	/// <summary>
	/// True only when _attackRange is 2 or 3. For example, range1 = 3 gives true and range1 = 1
	/// gives false.
	/// </summary>
	public bool IsRemote
	{
		get
		{
			if (_attackRange == 3 || _attackRange == 2)
				return true;
			return false;
		}
	}

    //-------------
	// method
	//-------------
	public virtual void Initialize(RoleVO vo)
	{
		// vo must be non-null, or this first read throws NullReferenceException. These four values
		// are the only ones taken from vo.
		_tachie = vo.tachie;
		_attackType = vo.attackType;
		_attackRange = vo.range1;
        weaponType = vo.weaponType;
	}
}

/// <summary>
/// Records per-stat changes from a combat experience sync for display;
/// TransformCombatActionSyncExpVo copies them field for field, takes sp from upSp and leaves grade
/// at zero.
/// </summary>
public class HeroAttributeValueChangedVO {
	
	public HeroAttributeValueChangedVO(){}

	public int dmg {get; set;}
	public int defPhy {get; set;}
	public int defMag {get; set;}
	public int speed {get; set;}
	public int hp {get; set;}
	public int sp {get; set;}
	public int level {get;set;}
	public int grade { get; set; }

	public static HeroAttributeValueChangedVO TransformCombatActionSyncExpVo(CombatActionSyncExpVo actionVO)
	{
		var vo = new HeroAttributeValueChangedVO();
		vo.dmg = actionVO.dmg;
		vo.defPhy = actionVO.defPhy;
		vo.defMag = actionVO.defMag;
		vo.speed = actionVO.speed;
		vo.hp = actionVO.hp;
		vo.sp = actionVO.upSp;
		vo.level = actionVO.level;
		return vo;
	}
}

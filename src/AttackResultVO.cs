/*
 * Carries the outcome of one combat action: whether it was an attack, the skill used, per-side
 * results for executor and target, and the tile path from origin to end tile.
 */
using System.Collections.Generic;

public class AttackResultVO {

	public bool isAttack { get; set; }
	public int skillId { get; set; }

	public RoleAttackResultVO executor;
	public RoleAttackResultVO target;

	public List<Vector5> path { get; set; }
	public Vector5 originTile { get; set; }
	public Vector5 endTile { get; set; }

	/// <summary>
	/// Looked up through DataHelper from skillId on every read; nothing is cached.
	/// </summary>
	public RoleSkill skill {
		get{ return DataHelper.GetRoleSkill (this.skillId); }
	}

	public AttackResultVO(){}
}

public class RoleAttackResultVO {

	public RoleAttackResultVO() {}

	public string id { get; set; }
	public int teamType {get;set;}
	public int hp { get; set; }
	public int cd { get; set; }

	public int attackCount { get; set; }
	public int attackUp { get; set; }
	public int attackEffect { get; set; }

	public string showDmg { get; set; }
	public int ultDmg {get; set;}
	public int ultSkillId {get; set;}
	public List<Vector5> ultReachable {get; set;}
}

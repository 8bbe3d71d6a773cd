/*
 * Combat panel that pairs two RoleDPSInfo widgets under one label. InitComponent adds and
 * initializes a RoleDPSInfo on each of two fixed objects. The Show methods hand each widget one
 * role and its share of an attack result. Clean and Unload pass through to both widgets after the
 * base call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DPSInfoGroup : CustomComponent
{
	private RoleDPSInfo _aDPSInfo;

	private RoleDPSInfo _bDPSInfo;

	private Text _skillNameText;

	private Image _iconBg;

	protected override void InitComponent()
	{
		base.InitComponent();
		this._skillNameText = this.uiComponents.texts[0];
		this._aDPSInfo = this.uiComponents.objs[0].AddComponent<RoleDPSInfo>();
		this._aDPSInfo.Initialize();
		this._bDPSInfo = this.uiComponents.objs[1].AddComponent<RoleDPSInfo>();
		this._bDPSInfo.Initialize();
		this._iconBg = this.uiComponents.images[0];
	}

	public void ShowPreDPSInfo(RoleVO a, RoleVO b, AttackResultVO resultVo)
	{
		this._skillNameText.text = Game.LOC_TEXT("BATTLE_TEXT_08", new object[0]);
		this._aDPSInfo.UpdateInfo(a, resultVo.executor);
		this._bDPSInfo.UpdateInfo(b, resultVo.target);
	}

	public void ShowDPSInfo(RoleVO a, RoleVO b, CombatActionAttackResultVO resultVo)
	{
		this._skillNameText.text = Game.LOC_TEXT("BATTLE_TEXT_08", new object[0]);
		List<RoleAttackResultVO> data = resultVo.data;
		// Find returns null when a role has no entry in the result list, and that null is passed
		// on to the widget as is.
		RoleAttackResultVO roleAttackResultVO = data.Find((RoleAttackResultVO item) => item.id == a.id);
		RoleAttackResultVO roleAttackResultVO2 = data.Find((RoleAttackResultVO item) => item.id == b.id);
		// The attacking team always goes in the first widget; when a is not on the attack team, a
		// and b trade places before display.
		if (a.teamType == CombatConstant.COMBAT_TEAM_TYPE_ATTACK)
		{
			this._aDPSInfo.UpdateBattleBeginInfo(a, roleAttackResultVO);
			this._bDPSInfo.UpdateBattleBeginInfo(b, roleAttackResultVO2);
		}
		else
		{
			this._aDPSInfo.UpdateBattleBeginInfo(b, roleAttackResultVO2);
			this._bDPSInfo.UpdateBattleBeginInfo(a, roleAttackResultVO);
		}
	}

	public void ShowMSInfo(RoleVO a, RoleVO b, AttackResultVO resultVo)
	{
		// The label comes from the skill table entry for resultVo.skillId, not from the fixed text
		// the other Show methods use.
		this.UpdateSkillNameText(resultVo.skillId);
		this._aDPSInfo.UpdateMSInfo(a, resultVo.executor);
		this._bDPSInfo.UpdateMSInfo(b, resultVo.target);
	}

	public void UpdateHP(string id, int value)
	{
		// The id is sent to both widgets rather than to one chosen here.
		this._aDPSInfo.UpdateHpProgressbar(id, value);
		this._bDPSInfo.UpdateHpProgressbar(id, value);
	}

	private void UpdateSkillNameText(int id)
	{
		RoleSkill roleSkill = DataHelper.GetRoleSkill(id);
		this._skillNameText.text = roleSkill.name;
	}

	public override void Clean()
	{
		base.Clean();
		this._aDPSInfo.Clean();
		this._bDPSInfo.Clean();
	}

	public override void Unload()
	{
		base.Unload();
		this._iconBg.sprite = null;
		this._iconBg = null;
		this._skillNameText = null;
		this._aDPSInfo.Unload();
		this._bDPSInfo.Unload();
	}
}

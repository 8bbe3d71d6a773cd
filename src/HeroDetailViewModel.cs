/*
 * Builds the skill lists for the hero detail screen by joining each hero's static skill table with
 * per-hero skill state, counts learnable skills, and sends equip and learn requests. Both request
 * methods copy the server's skills into the cached ActorHero, recompute figureRoleVo, and post
 * HERO_SKILL_CHANGED. This view model receives that notice itself and forwards it through
 * heroSkillChanged. HERO_SKILL_FILTER passes the sort string to SkillFilterChanged.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 将详情的ViewModel
/// </summary>
public class HeroDetailViewModel:ViewModel {

	public event Action<ActorHero>	heroSkillChanged;
	public event Action<string>		SkillFilterChanged;

	public override string[] InterestedNotifications () {
		return new string[] { "HERO_SKILL_CHANGED","HERO_SKILL_FILTER" };
	}
	public override void HandleNotification (Notice notice) {
		base.HandleNotification (notice);
		switch (notice.Name) {
		case "HERO_SKILL_CHANGED":
			if(heroSkillChanged!=null){
				ActorHero actorHero =(ActorHero)notice.Body;
				heroSkillChanged(actorHero);
			}
			break;
		case "HERO_SKILL_FILTER":
			if(SkillFilterChanged!=null){
				string skillSort=(string)notice.Body;
				SkillFilterChanged(skillSort);
				// The sort-order view is closed only when a SkillFilterChanged handler is
				// attached.
				Game.ViewManager.CloseView<HeroSkillSortOrderView>();
			}
			break;
		}
	}
	/// <summary>
	/// 创建SkillDetailVO的列表.列表中包含英雄身上 可学习的技能.不可学习的技能.已装备的技能.
	/// </summary>
	/// <returns>The all hero skill detail VO.</returns>
	/// <param name="actorHeroId">Actor hero identifier.</param>
	public List<SkillDetailVO> GetAllHeroSkillDetailVO( long actorHeroId){
		List<SkillDetailVO> list=new List<SkillDetailVO>();
		ActorHero actorHero=GameData.actor.GetActorHero(actorHeroId);
		Hero hero=actorHero.GetHero();
		Dictionary<int,HeroSkill> dict= hero.heroSkills;
		// One VO is built per skill-and-level pair from GetSkills. Its status is copied from the
		// actor skill whose key equals the VO id; with no match it keeps the value set by
		// Initialize.
		foreach(KeyValuePair<int,HeroSkill> kvp in dict){

			Dictionary<RoleSkill,HeroSkillLevel> dict2= kvp.Value.GetSkills();
			foreach(KeyValuePair<RoleSkill,HeroSkillLevel> kvp2 in dict2){
				SkillDetailVO vo=SkillDetailVO.Initialize(kvp2.Key);
				vo.requireStar=kvp2.Value.requiredStar;
				vo.skillLevel=kvp2.Value.skillLevel;
				foreach(KeyValuePair<int,ActorHeroSkill> kvp3 in actorHero.skills){
					if(vo.id==kvp3.Key){
						vo.status=kvp3.Value.status;
					}
				}
				list.Add(vo);
			}
		}

		return list;
	}

	/// <summary>
	/// 不是柜台玩家双雄的英雄技能实现此重载方法
	/// </summary>
	/// <returns>The all hero skill detail V.</returns>
	/// <param name="figureVO">Figure VO.</param>
	public List<SkillDetailVO> GetAllHeroSkillDetailVO(FigureVO figureVO){
		List<SkillDetailVO> list=new List<SkillDetailVO>();
		Hero hero=DataHelper.GetHero(figureVO.prototypeId);
		Dictionary<int,HeroSkill> dict= hero.heroSkills;
		foreach(KeyValuePair<int,HeroSkill> kvp in dict){
			Dictionary<RoleSkill,HeroSkillLevel> dict2= kvp.Value.GetSkills();
			foreach(KeyValuePair<RoleSkill,HeroSkillLevel> kvp2 in dict2){
				SkillDetailVO vo=SkillDetailVO.Initialize(kvp2.Key);
				vo.requireStar=kvp2.Value.requiredStar;
				vo.skillLevel=kvp2.Value.skillLevel;

				// Skills missing from figureVO.SkillVos default to status 2, and the first
				// matching SkillVO decides the status otherwise.
				vo.status=2;
				foreach(SkillVO skillVo in figureVO.SkillVos){
					if(vo.id==skillVo.id){
						vo.status=skillVo.status;
						break;
					}
				}
				list.Add(vo);
			}
		}
		return list;
	}
	/// <summary>
	/// 获取已装备里面 可以置换成可学习的列表
	/// </summary>
	/// <returns>The can learn skill amount.</returns>
	/// <param name="skillVos">Skill vos.</param>
	public int GetCanLearnSkillAmount(List<SkillDetailVO> skillVos,ActorHero actorHero){
		if(Utils.IsEmpty(skillVos)){
			return 0;
		}
		int canLearnSkillAmount=0;
		for(int i=0;i<skillVos.Count;i++){
			SkillDetailVO skillDetailVo=skillVos[i];
			// A skill is counted when its status is 1, the hero's sp covers its skillPoint, and
			// every prerequisite has a status above 1; a skill with no prerequisites needs only
			// the first two. Example: sp 10, cost 8, prerequisites at 3 and 2 counts; a
			// prerequisite at 1 does not.
			if(skillDetailVo.status==1 && actorHero.sp>=skillDetailVo.skillPoint){
				RoleSkill roleSkill=DataHelper.GetRoleSkill(skillDetailVo.id);
				if(roleSkill.preSkill!=null && roleSkill.preSkill.Length>0){
					bool flag=true;
					for(int j=0;j< roleSkill.preSkill.Length;j++){
						if(actorHero.GetSkillStatus(roleSkill.preSkill[j])<=1){
							flag= false;
							break;
						}
					}
					if(flag){
						canLearnSkillAmount++;
					}
				}else{
					canLearnSkillAmount++;
				}

			}
		}
		return canLearnSkillAmount;
	}
	/// <summary>
	/// 改变武将装备的技能.
	/// </summary>
	/// <param name="ahId">英雄实例Id.</param>
	/// <param name="equipedSkillList">技能集合.</param>
    public void EquipSkillChanged(long ahId, List<SkillDetailVO> equipedSkillList, System.Action callback = null)
	{
		// Only the skill ids are sent, in the list's order.
		List<int> skillTypeId=new List<int>();
		for(int i=0;i<equipedSkillList.Count;i++){
			skillTypeId.Add(equipedSkillList[i].id);
		}
        HUDView.Show(null, false);
		GameService.EquipSkill(ahId, skillTypeId, new ServiceResponseHandler((ServiceResponse response) => {
            HUDView.Remove();
			if(GameUtil.CheckResponse(response, true) && response.ok){
				Result<ActorHero> result=response.message as Result<ActorHero>;
				ActorHero actorHero=GameData.actor.GetActorHero(ahId);
				actorHero.skills= result.result.skills;
				actorHero.figureRoleVo=actorHero.CalculateTotalAttributes();
				GameData.actor.Notify("HERO_SKILL_CHANGED", actorHero);
			}
            // The callback runs after every response, success or failure, unlike LearnSkill.
            Utils.SafeInvoke(callback);
		}));
	}
	/// <summary>
	/// 学习技能的请求.
	/// </summary>
	/// <param name="ahId">Ah identifier.英雄实例Id.</param>
	/// <param name="skillId">学习技能的类型id.</param>
	/// <param name="isEquiped">学习状态.</param>
	/// <param name="callBack">Call back.</param>
	public void LearnSkill(long ahId,int skillId,bool isEquiped,Action callBack){
		ActorHero ah = GameData.actor.GetActorHero(ahId);
		// An unknown hero id sends nothing and never calls callBack.
		if (ah == null)
			return;
        HUDView.Show(null, false);
		GameService.LearnSkill(ahId,skillId,isEquiped, new ServiceResponseHandler((ServiceResponse response) => {
            HUDView.Remove();
			if(GameUtil.CheckResponse(response,true) && response.ok){
				Result<ActorHero> result=response.message as Result<ActorHero>;
				ah.skills= result.result.skills;
				// sp is copied as well, since learning spends skill points.
				ah.sp=result.result.sp;
				ah.figureRoleVo=ah.CalculateTotalAttributes();
				GameData.actor.Notify("HERO_SKILL_CHANGED", ah);
				callBack();
			}
		}));
	}
	/// <summary>
	/// 英雄已装备的技能列表信息
	/// </summary>
	/// <returns>The all hero skill detail VO.</returns>
	/// <param name="actorHeroId">Actor hero identifier.</param>
	public List<SkillDetailVO> GetAllEquipSkillDetailVO( long actorHeroId){
		List<SkillDetailVO > list=new List<SkillDetailVO>();
		ActorHero actorHero=GameData.actor.GetActorHero(actorHeroId);
		foreach(KeyValuePair<int,ActorHeroSkill> kvp in actorHero.skills){
			// Only skills with status 3 are listed. Each VO comes from the category's skill table
			// entry at the stored skillLevel index.
			if(kvp.Value.status==3){
				RoleSkillCategory rsc= DataHelper.GetRoleSkillCategory(kvp.Value.skillCategoryId);
				SkillDetailVO vo=SkillDetailVO.Initialize(rsc.skills[kvp.Value.skillLevel]);
				vo.status=kvp.Value.status;
				list.Add(vo);
			}
		}
		return list;
	}
}

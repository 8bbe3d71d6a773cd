/*
 * Holds the client-side hero roster and runs the server calls that change heroes.
 * GetAchievedHeroes builds HeroHeadVO entries from GameData.actor.heroes into achievedHeroesData.
 * The filter methods mark entries as crossed or chosen, and every comparator puts uncrossed
 * entries before crossed ones. Level-up, advance and merge each send a GameService request behind
 * a HUD, copy the returned fields into the cached ActorHero and patch achievedHeroesData, then
 * show an effect view followed by an info view of attribute deltas; evolution re-keys the hero
 * instead. HandleNotification relays notices to the C# events, and UpdateHeroTeam and
 * ChangeTeamName push team edits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Receives the notices named in InterestedNotifications. Its two list fields are shared between
/// calls, so call order matters. GetAchievedHeroes must run before the merge and evolution success
/// paths touch achievedHeroesData. A call to FilterHeroDateByHeroViewType must come before
/// FilterMergeHeroDataById reads currentHeroListData.
/// </summary>
public class MainHeroViewModel : ViewModel
{
    /// <summary>
    /// Rebuilt whole by GetAchievedHeroes, then edited in place. RefreshAchievedHerosData swaps one
    /// entry for a fresh one at the back, MergeHero drops the consumed hero, and EvolutionHero
    /// drops the old entry and appends the evolved one. Entry order therefore shifts with each of
    /// these operations.
    /// </summary>
    public List<HeroHeadVO> achievedHeroesData;

    /// <summary>
    /// Set by FilterHeroDateByHeroViewType to the very list object it was given, not a copy. Later
    /// changes the caller makes to that list therefore show up here, and FilterMergeHeroDataById
    /// scans this list by index.
    /// </summary>
    public List<HeroHeadVO> currentHeroListData;

    /// <summary>
    /// Raised from HandleNotification with the sort-type string carried by a MAIN_HERO_SORT_CHANGE
    /// notice. The sort-order picker is closed only when this event has a subscriber.
    /// </summary>
    public event Action<string> SortHeroChanged;

    /// <summary>
    /// Receives the body of HERO_TEAM_NAME_CHANGE. ChangeTeamName posts that notice with a two-item
    /// array: the team serial number, then the new name.
    /// </summary>
    public event Action<object[]> TeamNameChanged;

    /// <summary>
    /// Raised for HERO_SKILL_CHANGED, with the notice body cast to ActorHero.
    /// </summary>
    public event Action<ActorHero> ActorHeroSkillChanged;

    /// <summary>
    /// Raised for HERO_LEVEL_CHANGED. LevelUpHero posts that notice with the updated hero after a
    /// successful level-up.
    /// </summary>
    public event Action<ActorHero> ActorHeroLevelUp;

    /// <summary>
    /// Invoked directly by AdvanceHero, not through a notice. It runs after the cached hero is
    /// updated and after the caller's callback.
    /// </summary>
    public event Action<ActorHero> ActorHeroAdvance;

    /// <summary>
    /// Invoked directly by MergeHero. It runs after the consumed hero has left achievedHeroesData
    /// and the local teams, and after the callback.
    /// </summary>
    public event Action<ActorHero> ActorHeroMerge;

    public event Action<long> ChooseMergeHeroCallback;

    /// <summary>
    /// Raised for HERO_GROW_UP_OPENED, with the notice body unboxed to bool.
    /// </summary>
    public event Action<bool> OpenHeroGrowUp;

    /// <summary>
    /// Converts every hero in GameData.actor.heroes into a new HeroHeadVO and returns the new list,
    /// which also replaces achievedHeroesData. An empty hero map yields an empty list, never null.
    /// Entries follow the map's enumeration order. The previous HeroHeadVO objects are discarded,
    /// so crossed or chosen flags set on them are lost.
    /// </summary>
    public List<HeroHeadVO> GetAchievedHeroes()
    {
        Int64JsonMap<ActorHero> heroes = GameData.actor.heroes;
        List<HeroHeadVO> arr = null;
        arr = new List<HeroHeadVO>();
        foreach (var item in heroes)
        {
            HeroHeadVO vo = HeroHeadVO.TransformActorHeroToHeroHeadVO(item.Value);
            arr.Add(vo);
        }

        // Stored before returning so that RefreshAchievedHerosData, MergeHero and EvolutionHero
        // later edit this same list object.
        this.achievedHeroesData = arr;
        return arr;
    }

    /// <summary>
    /// Returns the six names that HandleNotification maps to branches 0 through 5, in the same
    /// order as its mapping.
    /// </summary>
    public override string[] InterestedNotifications()
    {
        return new string[] {
            "MAIN_HERO_SORT_CHANGE",
            "HERO_TEAM_NAME_CHANGE",
            "HERO_SKILL_CHANGED",
            "HERO_TEAMS_CHANGED",
            "HERO_LEVEL_CHANGED",
            "HERO_GROW_UP_OPENED"
        };
    }

    /// <summary>
    /// Runs the base handling first, then turns the notice name into a branch number and raises the
    /// matching event. Each event branch casts notice.Body only when that event has a subscriber. A
    /// body of the wrong type therefore throws an invalid cast only when someone is listening.
    /// </summary>
    public override void HandleNotification(Notice notice)
    {
        base.HandleNotification(notice);
        string name = notice.Name;
        // A null name has no branch, so nothing beyond the base handling runs for it.
        if (name == null)
        {
            return;
        }

        // Maps the six names to 0 through 5 in the order InterestedNotifications lists them, and
        // anything else to 6. For example, HERO_TEAMS_CHANGED fails the first three tests and
        // matches the fourth, giving 3. An unknown name gives 6 and lands in the switch's default.
        int num = (name != "MAIN_HERO_SORT_CHANGE") ? ((name != "HERO_TEAM_NAME_CHANGE")
            ? ((name != "HERO_SKILL_CHANGED") ? ((name != "HERO_TEAMS_CHANGED") ? ((name !=
            "HERO_LEVEL_CHANGED") ? ((name != "HERO_GROW_UP_OPENED") ? 6 : 5) : 4) : 3) : 2) :
            1) : 0;

        if (num == 0)
        {
            if (this.SortHeroChanged != null)
            {
                string obj = (string)notice.Body;
                this.SortHeroChanged(obj);
                // The picker is closed after subscribers have handled the new sort type, and only
                // inside the subscriber check. With no subscriber the picker stays open.
                Game.ViewManager.CloseView<HeroChooseSortOrderView>(false, null);
            }

            return;
        }

        switch (num)
        {
            case 1:
                if (this.TeamNameChanged != null)
                {
                    object[] obj;
                    // The body is expected to be an object array; ChangeTeamName sends the team
                    // serial number followed by the name.
                    obj = (object[])notice.Body;
                    this.TeamNameChanged(obj);
                }

                return;
            case 2:
                if (this.ActorHeroSkillChanged != null)
                {
                    ActorHero obj;
                    // Cast only when a subscriber exists; a body that is not an ActorHero throws
                    // here.
                    obj = (ActorHero)notice.Body;
                    this.ActorHeroSkillChanged(obj);
                }

                return;
            case 3:
                // No event is raised for a teams change; it only runs the static
                // LocalTeams.Update.
                LocalTeams.Update();
                return;
            case 4:
                if (this.ActorHeroLevelUp != null)
                {
                    ActorHero obj;
                    // LevelUpHero posts this notice with the updated ActorHero as its body, which
                    // is what this cast expects.
                    obj = (ActorHero)notice.Body;
                    this.ActorHeroLevelUp(obj);
                }

                return;
            case 5:
                if (this.OpenHeroGrowUp != null)
                {
                    bool obj;
                    // Unboxing requires the body to be a boxed bool; a null body throws here.
                    obj = (bool)notice.Body;
                    this.OpenHeroGrowUp(obj);
                }

                return;
            // Reached for branch 6, that is, any name outside the six listed.
            default:
                return;
        }
    }

    /// <summary>
    /// Sets isCross on every entry of heroDatas for the given screen and returns the same list
    /// object, which also becomes currentHeroListData. Each branch first sets the flag for every
    /// entry, so crosses from an earlier filter never carry over. Entries are changed in place, so
    /// other holders of these HeroHeadVO objects see the new flags. That includes
    /// achievedHeroesData if the caller passed it in.
    /// </summary>
    public List<HeroHeadVO> FilterHeroDateByHeroViewType(List<HeroHeadVO> heroDatas, HeroViewType heroViewType)
    {
        List<HeroHeadVO> result;
        switch (heroViewType)
        {
            // Formation marks every hero as usable.
            case HeroViewType.formation:
                heroDatas.ForEach(delegate (HeroHeadVO vo)
                {
                    vo.isCross = false;
                });
                result = heroDatas;
                break;
            case HeroViewType.levelUp:
                heroDatas.ForEach(delegate (HeroHeadVO vo)
                {
                    vo.isCross = false;
                    // On the level-up screen a hero at level 40 or higher is crossed: level 39
                    // stays usable, level 40 is crossed.
                    if (vo.level >= 40)
                    {
                        vo.isCross = true;
                    }
                });
                result = heroDatas;
                break;
            case HeroViewType.advance:
                heroDatas.ForEach(delegate (HeroHeadVO vo)
                {
                    vo.isCross = false;
                    // On the advance screen a star count of 5 or more is crossed; a 4-star hero
                    // stays usable.
                    if (vo.star >= 5)
                    {
                        vo.isCross = true;
                    }
                });
                result = heroDatas;
                break;
            case HeroViewType.merge:
                {
                    // Merge screen: every entry starts crossed and is uncrossed only if
                    // FilterMergeHeroData found another hero with the same prototype and star. The
                    // match is by value, so every copy in such a pair group is uncrossed, not just
                    // the returned representative. Example: prototype 7 at stars 3, 3 and 4 gives
                    // one representative (7, 3). Both 3-star copies become usable and the 4-star
                    // copy stays crossed.
                    List<HeroHeadVO> canMergedatas = this.FilterMergeHeroData(heroDatas);
                    heroDatas.ForEach(delegate (HeroHeadVO vo)
                    {
                        vo.isCross = true;
                        // The break stops at the first match, since one is enough to uncross the
                        // entry. The work grows with the list length times the number of mergeable
                        // groups.
                        foreach (HeroHeadVO current in canMergedatas)
                        {
                            if (vo.prototypeId == current.prototypeId && vo.star == current.star)
                            {
                                vo.isCross = false;
                                break;
                            }
                        }
                    });
                    result = heroDatas;
                    break;
                }

            case HeroViewType.evolution:
                heroDatas.ForEach(delegate (HeroHeadVO vo)
                {
                    vo.isCross = false;
                    // The cross follows the isCanEvolution flag already stored on the entry; this
                    // method does not compute that flag.
                    if (!vo.isCanEvolution)
                    {
                        vo.isCross = true;
                    }
                });
                result = heroDatas;
                break;
            // Any other view type clears all crosses, the same as formation.
            default:
                heroDatas.ForEach(delegate (HeroHeadVO vo)
                {
                    vo.isCross = false;
                });
                result = heroDatas;
                break;
        }

        // Keeps a reference to the caller's list rather than a copy.
        this.currentHeroListData = result;
        return result;
    }

    /// <summary>
    /// Returns the first hero, in input order, of every (prototypeId, star) pair held by at least
    /// two heroes in heroDatas. Grouping is first by prototypeId, then by star inside each
    /// prototype group, and groups of one are skipped at both levels. An empty input gives an empty
    /// list. Example: prototype 2 at stars 4, 4, 4 plus a single prototype-9 hero gives one entry,
    /// the first 4-star prototype-2 hero.
    /// </summary>
    public List<HeroHeadVO> FilterMergeHeroData(List<HeroHeadVO> heroDatas)
    {
        List<HeroHeadVO> list = new List<HeroHeadVO>();
        IEnumerable<IGrouping<int, HeroHeadVO>> enumerable = from vo in heroDatas group vo by vo.prototypeId;
        using (IEnumerator<IGrouping<int, HeroHeadVO>> enumerator = enumerable.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                IGrouping<int, HeroHeadVO> current = enumerator.Current;
                List<HeroHeadVO> list2 = Enumerable.ToList<HeroHeadVO>(current);
                // A prototype held by only one hero cannot pair with anything, so its star
                // grouping is skipped.
                if (list2.Count > 1)
                {
                    IEnumerable<IGrouping<int, HeroHeadVO>> enumerable2 = from vo in list2
                                                                          group vo by vo.star;
                    using (IEnumerator<IGrouping<int, HeroHeadVO>> enumerator2 = enumerable2.GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            IGrouping<int, HeroHeadVO> current2 = enumerator2.Current;
                            List<HeroHeadVO> list3 = Enumerable.ToList<HeroHeadVO>(current2);
                            // Only the first hero of each pair group is added. The merge branch of
                            // FilterHeroDateByHeroViewType compares by prototype and star, so
                            // which copy is returned does not change its result.
                            if (list3.Count > 1)
                            {
                                list.Add(list3[0]);
                            }
                        }
                    }
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Lists the other heroes in currentHeroListData that share the prototype of actorHeroId. Each
    /// is returned as a fresh HeroHeadVO built from its instance id rather than the list entry
    /// itself. Star is not compared here, unlike FilterMergeHeroData. currentHeroListData must
    /// already be set by FilterHeroDateByHeroViewType.
    /// </summary>
    public List<HeroHeadVO> FilterMergeHeroDataById(long actorHeroId)
    {
        // The selected hero is rebuilt from its id only to read its prototype and instance id for
        // the comparison below.
        HeroHeadVO hv = HeroHeadVO.TransformActorHero(actorHeroId);
        List<HeroHeadVO> list = new List<HeroHeadVO>();
        for (int i = 0; i < this.currentHeroListData.Count; i++)
        {
            HeroHeadVO vo = this.currentHeroListData[i];
            // The instance-id test leaves the selected hero out: with three copies of one
            // prototype in the list, the other two are returned.
            if (vo.prototypeId == hv.prototypeId && vo.instanceId != hv.instanceId)
            {
                HeroHeadVO vo2 = HeroHeadVO.TransformActorHero(vo.instanceId);
                list.Add(vo2);
            }
        }

        return list;
    }

    /// <summary>
    /// Marks heroDatas in place for a chain challenge. A hero whose instance id appears in
    /// usedActorHeroIds is crossed, and a hero found among the values of teamMembers is chosen
    /// unless it is crossed. Both flags are reset first for every entry, so the result depends only
    /// on the current arguments. The same list object is returned, unchanged when Utils.IsEmpty
    /// reports it empty.
    /// </summary>
    public List<HeroHeadVO> FilterChainChallengeHeroData(List<HeroHeadVO> heroDatas, List<long> usedActorHeroIds, Dictionary<int, long> teamMembers = null)
    {
        if (!Utils.IsEmpty<HeroHeadVO>(heroDatas))
        {
            heroDatas.ForEach(delegate (HeroHeadVO vo)
            {
                vo.isChoose = false;
                vo.isCross = false;
                // With no used ids nothing is crossed, so every team member becomes chosen.
                if (!Utils.IsEmpty<long>(usedActorHeroIds))
                {
                    // The loop does not stop at the first hit; a duplicate id in usedActorHeroIds
                    // just sets the flag again.
                    for (int i = 0; i < usedActorHeroIds.Count; i++)
                    {
                        long num = usedActorHeroIds[i];
                        if (vo.instanceId == num)
                        {
                            vo.isCross = true;
                        }
                    }
                }

                // The crossed test runs after the used-id loop, so a hero that is both used and in
                // the team ends up crossed and not chosen. ContainsValue scans all the
                // dictionary's values for each hero, and a null dictionary skips choosing
                // entirely.
                if (teamMembers != null && teamMembers.ContainsValue(vo.instanceId) && !vo.isCross)
                {
                    vo.isChoose = true;
                }
            });
        }

        return heroDatas;
    }

    /// <summary>
    /// Sends a level-up request for actorHeroId. On success it copies the server's hero fields into
    /// the cached ActorHero, refreshes its roster entry and posts HERO_LEVEL_CHANGED. It then calls
    /// callBack and shows LevelUpEffectView, followed by the level-up info view. When the hero is
    /// not in GameData.actor, callBack runs at once and no request is sent. On a failed or rejected
    /// response the HUD is removed but callBack is not called.
    /// </summary>
    public void LevelUpHero(long actorHeroId, int level, Action callBack)
    {
        // The cached ActorHero is looked up once and captured by the response closure; the success
        // path edits this same object.
        ActorHero ah = GameData.actor.GetActorHero(actorHeroId);
        if (ah == null)
        {
            callBack();
        }
        else
        {
            // The before snapshot must be taken before the request, because the success path
            // overwrites ah and each delta is after minus this snapshot.
            FigureVO beforeVO = FigureVO.TransformActorHero(ah);
            // This HUD is removed first thing in the response handler, on success and failure
            // alike.
            HUDView.Show(null, false);
            GameService.LevelupHero(actorHeroId, level, delegate (ServiceResponse response)
            {
                HUDView.Remove();
                if (GameUtil.CheckResponse(response, true) && response.ok)
                {
                    Result<ActorHero> result = response.message as Result<ActorHero>;
                    // Only exp, grade, level, skills, sp and star are copied from the reply. The
                    // cached object keeps its identity, so other holders of ah see the new values.
                    ah.exp = result.result.exp;
                    ah.grade = result.result.grade;
                    ah.level = result.result.level;
                    ah.skills = result.result.skills;
                    ah.sp = result.result.sp;
                    ah.star = result.result.star;
                    // Recomputed after the copies so the total attributes reflect the new level,
                    // grade and star.
                    ah.figureRoleVo = ah.CalculateTotalAttributes();
                    // Swaps this hero's entry in achievedHeroesData for a fresh HeroHeadVO before
                    // the notice and callback go out.
                    this.RefreshAchievedHerosData(ah.id);
                    // HERO_LEVEL_CHANGED is one of the names in InterestedNotifications; the
                    // updated hero is its body.
                    GameData.actor.Notify("HERO_LEVEL_CHANGED", ah);
                    // callBack runs before the effect view is created, so the caller can redraw
                    // with the new values under the effect.
                    callBack();
                    FigureVO figureVO = FigureVO.TransformActorHero(ah);
                    HeroAttributeValueChangedVO heroAttributeValueChangedVO = new HeroAttributeValueChangedVO();
                    // Each delta is after minus before: hp of 1200 before and 1350 after gives
                    // 150. level holds the new level, not a difference, and a level-up sets no
                    // grade delta.
                    heroAttributeValueChangedVO.defPhy = figureVO.defPhy.value - beforeVO.defPhy.value;
                    heroAttributeValueChangedVO.dmg = figureVO.dmg.value - beforeVO.dmg.value;
                    heroAttributeValueChangedVO.hp = figureVO.hp.value - beforeVO.hp.value;
                    heroAttributeValueChangedVO.defMag = figureVO.defMag.value - beforeVO.defMag.value;
                    heroAttributeValueChangedVO.sp = figureVO.sp.value - beforeVO.sp.value;
                    heroAttributeValueChangedVO.speed = figureVO.speed.value - beforeVO.speed.value;
                    heroAttributeValueChangedVO.level = figureVO.level;
                    // The tuple carries the before snapshot, the deltas and false;
                    // OnEffectViewClosed hands it unchanged to the info view.
                    Tuple<FigureVO, HeroAttributeValueChangedVO, bool> datas = new Tuple<FigureVO, HeroAttributeValueChangedVO, bool>(beforeVO, heroAttributeValueChangedVO, false);
                    LevelUpEffectView view = Game.ViewManager.ShowView<LevelUpEffectView>(null, false, true);
                    // The coroutine runs on Game.Mono and holds the info view back until this
                    // effect view is hidden.
                    Game.Mono.StartCoroutine(this.OnEffectViewClosed(view, datas));
                }
            });
        }
    }


    /// <summary>
    /// Waits until the effect view's GameObject is inactive, then picks an info view by comparing
    /// the view with the instance Game.ViewManager.GetView returns for each effect type. A level-up
    /// view leads to HeroNewLevelUpedAttributeInfoView, rarity-up to HeroAdvanceInfoView, and
    /// grade-up to HeroMergeInfoView. If the view matches none of them, no info view is shown.
    /// </summary>
    private IEnumerator OnEffectViewClosed(UnityEngine.Component view, Tuple<FigureVO, HeroAttributeValueChangedVO, bool> datas)
    {
        // WaitUntil re-checks once per frame. activeSelf reads the object's own active flag, so
        // the wait ends when the effect view's own GameObject is deactivated.
        yield return new WaitUntil(() => !view.gameObject.activeSelf);

        if (view == Game.ViewManager.GetView<LevelUpEffectView>())
        {
            Game.ViewManager.ShowView<HeroNewLevelUpedAttributeInfoView>(datas, false, true);
        }
        else if (view == Game.ViewManager.GetView<RarityUpEffectView>())
        {
            Game.ViewManager.ShowView<HeroAdvanceInfoView>(datas, false, true);
        }
        else if (view == Game.ViewManager.GetView<GradeUpEffectView>())
        {
            Game.ViewManager.ShowView<HeroMergeInfoView>(datas, false, true);
        }
    }

    /// <summary>
    /// Sends an advance request. On success it updates the cached hero the same way LevelUpHero
    /// does and refreshes its roster entry. It then calls callBack, raises ActorHeroAdvance, and
    /// shows RarityUpEffectView followed by HeroAdvanceInfoView. When the hero is not found it
    /// returns without a HUD, a request or a callback, unlike LevelUpHero. No notice is posted on
    /// success.
    /// </summary>
    public void AdvanceHero(long actorHeroId, Action callBack)
    {
        ActorHero ah = GameData.actor.GetActorHero(actorHeroId);
        if (ah == null)
        {
            return;
        }

        // Here the HUD is shown before the snapshot; both still happen before the request, which
        // is the order the deltas need.
        HUDView.Show(null, false);
        FigureVO beforeVO = FigureVO.TransformActorHero(ah);
        GameService.AdvanceHero(actorHeroId, delegate (ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true) && response.ok)
            {
                // The same six fields are copied as in the level-up path, followed by the same
                // attribute recomputation.
                Result<ActorHero> result = response.message as Result<ActorHero>;
                ah.exp = result.result.exp;
                ah.grade = result.result.grade;
                ah.level = result.result.level;
                ah.skills = result.result.skills;
                ah.sp = result.result.sp;
                ah.star = result.result.star;
                ah.figureRoleVo = ah.CalculateTotalAttributes();
                this.RefreshAchievedHerosData(ah.id);
                // callBack runs before ActorHeroAdvance, so the caller's state is updated before
                // event subscribers see the hero.
                callBack();
                if (this.ActorHeroAdvance != null)
                {
                    this.ActorHeroAdvance(ah);
                }

                FigureVO figureVO = FigureVO.TransformActorHero(ah);
                HeroAttributeValueChangedVO heroAttributeValueChangedVO = new HeroAttributeValueChangedVO();
                heroAttributeValueChangedVO.defPhy = figureVO.defPhy.value - beforeVO.defPhy.value;
                heroAttributeValueChangedVO.dmg = figureVO.dmg.value - beforeVO.dmg.value;
                heroAttributeValueChangedVO.hp = figureVO.hp.value - beforeVO.hp.value;
                heroAttributeValueChangedVO.defMag = figureVO.defMag.value - beforeVO.defMag.value;
                heroAttributeValueChangedVO.sp = figureVO.sp.value - beforeVO.sp.value;
                heroAttributeValueChangedVO.speed = figureVO.speed.value - beforeVO.speed.value;
                // Unlike the level-up path, the grade difference is recorded: grade 2 before and 3
                // after gives 1.
                heroAttributeValueChangedVO.grade = figureVO.grade - beforeVO.grade;
                heroAttributeValueChangedVO.level = figureVO.level;
                Tuple<FigureVO, HeroAttributeValueChangedVO, bool> datas = new Tuple<FigureVO, HeroAttributeValueChangedVO, bool>(beforeVO, heroAttributeValueChangedVO, false);


                // OnEffectViewClosed maps this RarityUpEffectView instance to HeroAdvanceInfoView.
                RarityUpEffectView view = Game.ViewManager.ShowView<RarityUpEffectView>(null, false, true);

                Game.Mono.StartCoroutine(this.OnEffectViewClosed(view, datas));
            }
        });
    }

    /// <summary>
    /// Merges consumeHeroId into actorHeroId on the server. Both heroes must be present in
    /// GameData.actor, or nothing happens and callBack is not called. On success the kept hero
    /// takes the server's fields, and the consumed hero is dropped from achievedHeroesData and from
    /// any local team. callBack and ActorHeroMerge then receive the kept hero, and
    /// GradeUpEffectView followed by HeroMergeInfoView shows the deltas.
    /// </summary>
    public void MergeHero(long actorHeroId, long consumeHeroId, Action<ActorHero> callBack)
    {
        ActorHero ah = GameData.actor.GetActorHero(actorHeroId);
        ActorHero actorHero = GameData.actor.GetActorHero(consumeHeroId);
        if (ah != null && actorHero != null)
        {
            // Logs the kept hero's id first and the consumed hero's id second.
            Log.Debug(string.Format("remainId{0},consumerId{1}", actorHeroId, consumeHeroId));
            HUDView.Show(null, false);
            // The snapshot covers the kept hero only; the consumed hero's stats take no part in
            // the deltas.
            FigureVO beforeVO = FigureVO.TransformActorHero(ah);
            GameService.MergeHero(actorHeroId, consumeHeroId, delegate (ServiceResponse response)
            {
                HUDView.Remove();
                if (GameUtil.CheckResponse(response, true) && response.ok)
                {
                    Result<ActorHero> result = response.message as Result<ActorHero>;
                    ah.exp = result.result.exp;
                    ah.grade = result.result.grade;
                    ah.level = result.result.level;
                    ah.skills = result.result.skills;
                    ah.sp = result.result.sp;
                    ah.star = result.result.star;
                    ah.figureRoleVo = ah.CalculateTotalAttributes();
                    // The kept hero's entry is refreshed before the consumed entry is removed.
                    // achievedHeroesData must already be filled by GetAchievedHeroes for the
                    // removal loop below.
                    this.RefreshAchievedHerosData(ah.id);
                    // Walking from the end keeps indexes valid as entries are removed, so every
                    // entry with the consumed id goes, duplicates included.
                    for (int i = this.achievedHeroesData.Count - 1; i >= 0; i--)
                    {
                        if (this.achievedHeroesData[i].instanceId == consumeHeroId)
                        {
                            this.achievedHeroesData.Remove(this.achievedHeroesData[i]);
                        }
                    }

                    // The consumed hero leaves a local team only if one holds it; the kept hero's
                    // slots are not touched.
                    if (LocalTeams.CheckTeamsContainsActorHeroId(consumeHeroId))
                    {
                        LocalTeams.RemoveMemberFromLocalTeam(consumeHeroId);
                    }

                    // callBack receives the kept hero once the roster list and local teams no
                    // longer hold the consumed one.
                    callBack(ah);
                    if (this.ActorHeroMerge != null)
                    {
                        this.ActorHeroMerge(ah);
                    }

                    // The after snapshot is taken after callBack and ActorHeroMerge have run, from
                    // the same updated hero.
                    FigureVO figureVO = FigureVO.TransformActorHero(ah);
                    HeroAttributeValueChangedVO heroAttributeValueChangedVO = new HeroAttributeValueChangedVO();
                    heroAttributeValueChangedVO.defPhy = figureVO.defPhy.value - beforeVO.defPhy.value;
                    heroAttributeValueChangedVO.dmg = figureVO.dmg.value - beforeVO.dmg.value;
                    heroAttributeValueChangedVO.hp = figureVO.hp.value - beforeVO.hp.value;
                    heroAttributeValueChangedVO.defMag = figureVO.defMag.value - beforeVO.defMag.value;
                    heroAttributeValueChangedVO.sp = figureVO.sp.value - beforeVO.sp.value;
                    heroAttributeValueChangedVO.speed = figureVO.speed.value - beforeVO.speed.value;
                    // Grade is a difference here, as in AdvanceHero, while level is the new value.
                    heroAttributeValueChangedVO.grade = figureVO.grade - beforeVO.grade;
                    heroAttributeValueChangedVO.level = figureVO.level;
                    Tuple<FigureVO, HeroAttributeValueChangedVO, bool> datas = new Tuple<FigureVO, HeroAttributeValueChangedVO, bool>(beforeVO, heroAttributeValueChangedVO, false);

                    // OnEffectViewClosed maps this GradeUpEffectView instance to
                    // HeroMergeInfoView.
                    GradeUpEffectView view = Game.ViewManager.ShowView<GradeUpEffectView>(null, false, true);

                    Game.Mono.StartCoroutine(this.OnEffectViewClosed(view, datas));
                }
            });
        }
    }

    /// <summary>
    /// Asks the server to evolve actorHeroId toward targetHeroId. On success it rewrites the cached
    /// hero, including id, heroId and characterId. It then moves the hero to its new key in
    /// GameData.actor.heroes and replaces its roster entry. Unlike the other upgrades it takes no
    /// before snapshot and shows no effect or info view. A missing hero returns with no request or
    /// callback, and a failed response only removes the HUD.
    /// </summary>
    public void EvolutionHero(long actorHeroId, long targetHeroId, Action<ActorHero> callBack)
    {
        ActorHero ah = GameData.actor.GetActorHero(actorHeroId);
        if (ah == null)
        {
            return;
        }

        HUDView.Show(null, false);
        GameService.EvolveHero(actorHeroId, targetHeroId, delegate (ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true) && response.ok)
            {
                Result<ActorHero> result = response.message as Result<ActorHero>;
                // Identity fields are copied as well as stats, so ah.id may differ from
                // actorHeroId after this. Every cleanup step below uses actorHeroId and so targets
                // the pre-evolution entries.
                ah.characterId = result.result.characterId;
                ah.exp = result.result.exp;
                ah.grade = result.result.grade;
                ah.level = result.result.level;
                ah.skills = result.result.skills;
                ah.heroId = result.result.heroId;
                ah.id = result.result.id;
                ah.sp = result.result.sp;
                ah.star = result.result.star;
                ah.figureRoleVo = ah.CalculateTotalAttributes();
                // The old entries are removed by the pre-evolution id, walking backwards so no
                // match is skipped.
                for (int i = this.achievedHeroesData.Count - 1; i >= 0; i--)
                {
                    if (this.achievedHeroesData[i].instanceId == actorHeroId)
                    {
                        this.achievedHeroesData.Remove(this.achievedHeroesData[i]);
                    }
                }

                // The old id is taken out of any local team, and the new id is not added to a team
                // here.
                if (LocalTeams.CheckTeamsContainsActorHeroId(actorHeroId))
                {
                    LocalTeams.RemoveMemberFromLocalTeam(actorHeroId);
                }

                // The pre-evolution key is dropped first, then the hero is registered under its
                // post-evolution id, replacing any entry the response's changes already put there.
                GameData.actor.heroes.Remove(actorHeroId);
                GameData.actor.heroes[ah.id] = ah;
                // The fresh entry is built after figureRoleVo was recomputed and is appended at
                // the end of achievedHeroesData.
                HeroHeadVO item = HeroHeadVO.TransformActorHeroToHeroHeadVO(ah);
                this.achievedHeroesData.Add(item);
                // callBack runs last, once the roster list and the hero map both reflect the new
                // id; no event or notice is raised.
                callBack(ah);
            }
        });
    }

    /// <summary>
    /// Rebuilds the HeroHeadVO for one hero from GameData.actor and swaps it into
    /// achievedHeroesData. Nothing happens if the hero is missing. Removing at i and appending
    /// keeps the count the same and moves the entry to the back. With [A, B, C] and B refreshed,
    /// the list becomes [A, C, B']. The loop then meets B' at the last index and swaps it once
    /// more, still ending as [A, C, B'].
    /// </summary>
    private void RefreshAchievedHerosData(long actorHeroId)
    {
        ActorHero actorHero = GameData.actor.GetActorHero(actorHeroId);
        if (actorHero == null)
        {
            return;
        }

        HeroHeadVO item = HeroHeadVO.TransformActorHeroToHeroHeadVO(actorHero);
        // A null list means GetAchievedHeroes has not run yet; the refresh is skipped rather than
        // building one.
        if (this.achievedHeroesData != null)
        {
            for (int i = 0; i < this.achievedHeroesData.Count; i++)
            {
                if (this.achievedHeroesData[i].instanceId == actorHeroId)
                {
                    this.achievedHeroesData.Remove(this.achievedHeroesData[i]);
                    this.achievedHeroesData.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Converts LocalTeams into the ActorHeroTeam shape the server uses, compares it with
    /// GameData.actor.heroTeams, and sends the whole set only when a difference is found. On
    /// success the server's reply replaces GameData.actor.heroTeams and LocalTeams.Update runs. On
    /// failure nothing local changes. No HUD is shown and there is no callback.
    /// </summary>
    public void UpdateHeroTeam()
    {
        LocalTeams localTeams = LocalTeams.GetLocalTeams();
        Dictionary<int, HeroTeamVO> teams = localTeams.teams;
        // Keyed the same way as LocalTeams.teams, so the comparison below can look teams up by the
        // keys of GameData.actor.heroTeams.
        IntJsonMap<ActorHeroTeam> intJsonMap = new IntJsonMap<ActorHeroTeam>();
        foreach (var item in teams)
        {
            ActorHeroTeam actorHeroTeam = new ActorHeroTeam();
            // The current actor's id is stamped on the team here and on every member below.
            actorHeroTeam.actorId = GameData.actor.id;
            HeroTeamVO value = item.Value;
            actorHeroTeam.teamName = value.teamName;
            actorHeroTeam.teamSn = value.teamSn;
            actorHeroTeam.defensive = value.isDefensive;
            IntJsonMap<ActorHeroTeamMember> intJsonMap2 = new IntJsonMap<ActorHeroTeamMember>();
            // members maps slot number to actor hero id; each pair becomes an ActorHeroTeamMember
            // keyed by its slot.
            foreach (var item2 in value.members)
            {
                ActorHeroTeamMember actorHeroTeamMember = new ActorHeroTeamMember();
                actorHeroTeamMember.actorId = GameData.actor.id;
                actorHeroTeamMember.actorHeroId = item2.Value;
                actorHeroTeamMember.slot = item2.Key;
                // Each member repeats its team's teamSn.
                actorHeroTeamMember.teamSn = value.teamSn;
                intJsonMap2.Add(item2.Key, actorHeroTeamMember);
            }

            actorHeroTeam.members = intJsonMap2;
            intJsonMap.Add(item.Key, actorHeroTeam);
        }

        // changed becomes true when a server team has no local counterpart, its defensive flag
        // differs, or its member map is null or a different size. It also becomes true when any
        // server slot is missing locally or holds another hero id. Team names are not compared.
        // The walk runs over the keys of GameData.actor.heroTeams, so an empty server map leaves
        // changed false.
        bool changed = false;
        foreach (var item3 in GameData.actor.heroTeams)
        {
            ActorHeroTeam actorHeroTeam2;
            // A server team whose key is absent from the local map counts as a change.
            if (!intJsonMap.ContainsKey(item3.Key))
            {
                changed = true;
                break;
            }

            actorHeroTeam2 = intJsonMap[item3.Key];
            if (item3.Value.defensive != actorHeroTeam2.defensive)
            {
                changed = true;
                break;
            }

            // A null member map on the server side counts as changed; the local member map built
            // above is never null.
            if (item3.Value.members == null || item3.Value.members.Count != actorHeroTeam2.members.Count)
            {
                changed = true;
                break;
            }

            // Member counts already match at this point, so checking every server slot against the
            // local map is enough to catch a moved or replaced hero. The break leaves only this
            // inner loop; the outer loop continues, but changed stays true.
            foreach (KeyValuePair<int, ActorHeroTeamMember> item4 in item3.Value.members)
            {
                if (!actorHeroTeam2.members.ContainsKey(item4.Key))
                {
                    changed = true;
                    break;
                }

                // The same slot holding another hero id, as when two heroes swap slots, counts as
                // a change.
                if (item4.Value.actorHeroId != actorHeroTeam2.members[item4.Key].actorHeroId)
                {
                    changed = true;
                    break;
                }
            }
        }

        if (changed)
        {
            // Logs the JSON-encoded local map before it is sent.
            Log.Debug("同步前队伍数据：" + JSON.Encode(intJsonMap));
            // Only the map's values are sent; each ActorHeroTeam already carries its own teamSn.
            GameService.UpdateHeroTeam(intJsonMap.Values, delegate (ServiceResponse response)
            {
                // Only a response that passes GameUtil.CheckResponse and has ok set replaces the
                // cached teams.
                if (GameUtil.CheckResponse(response, true) && response.ok)
                {
                    Result<IntJsonMap<ActorHeroTeam>> result = response.message as Result<IntJsonMap<ActorHeroTeam>>;
                    // The server's map replaces the cached one wholesale, and LocalTeams.Update
                    // runs after it.
                    GameData.actor.heroTeams = result.result;
                    LocalTeams.Update();
                }
            });
        }
    }

    /// <summary>
    /// Renames a team on the server. The callback runs only when the response passes
    /// GameUtil.CheckResponse and its bool result is true. A false result is only logged, and a
    /// failed response does nothing beyond removing the HUD.
    /// </summary>
    public void ChangeTeamName(int teamSn, string name, Action callBack)
    {
        HUDView.Show(null, false);
        GameService.UpdateHeroTeamName(teamSn, name, delegate (ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true) && response.ok)
            {
                // The bool inside the reply decides success separately from response.ok.
                Result<bool> result = response.message as Result<bool>;
                bool result2 = result.result;
                if (result2)
                {
                    Log.Debug(new object[] {
                    "队伍改名成功"
                });
                    // The notice is posted before heroTeams[teamSn].teamName is assigned; the new
                    // name travels in the body as the second item, after teamSn.
                    GameData.actor.Notify("HERO_TEAM_NAME_CHANGE", new object[] {
                    teamSn,
                    name
                });
                    GameData.actor.heroTeams[teamSn].teamName = name;
                    callBack();
                }
                else
                {
                    Log.Debug(new object[] {
                    "改名失败"
                });
                }
            }
        });
    }

    /// <summary>
    /// Sorts heroList in place with the comparator chosen by sortType; an unknown or null sort type
    /// leaves the list as it was. List.Sort is not stable, but every comparator ends on instanceId,
    /// so distinct heroes always land in one fixed order.
    /// </summary>
    public void SortHeroList(List<HeroHeadVO> heroList, string sortType)
    {
        switch (sortType)
        {
            case "HERO_SORT_TYPE_ROLE":
                heroList.Sort(new Comparison<HeroHeadVO>(this.SortHeroByRole));
                break;
            case "HERO_SORT_TYPE_STAR":
                heroList.Sort(new Comparison<HeroHeadVO>(this.SortHeroByStar));
                break;
            case "HERO_SORT_TYPE_ATTR":
                heroList.Sort(new Comparison<HeroHeadVO>(this.SortHeroByAttribute));
                break;
            case "HERO_SORT_TYPE_WEAPON_TYPE":
                heroList.Sort(new Comparison<HeroHeadVO>(this.SortHeroByWeaponType));
                break;
            case "HERO_SORT_TYPE_MOVE_TYPE":
                heroList.Sort(new Comparison<HeroHeadVO>(this.SortHeroByMoveType));
                break;
            case "HERO_SORT_TYPE_LEVEL":
                heroList.Sort(new Comparison<HeroHeadVO>(this.SortHeroByLevel));
                break;
            case "HERO_SORT_TYPE_TOTAL_VALUE":
                heroList.Sort(new Comparison<HeroHeadVO>(this.SortHeroByTotalValue));
                break;
            case "HERO_SORT_TYPE_HP":
                heroList.Sort(new Comparison<HeroHeadVO>(this.SortHeroByHPValue));
                break;
            case "HERO_SORT_TYPE_ATK":
                heroList.Sort(new Comparison<HeroHeadVO>(this.SortHeroByAtkValue));
                break;
            case "HERO_SORT_TYPE_SPEED":
                heroList.Sort(new Comparison<HeroHeadVO>(this.SortHeroBySpeedValue));
                break;
            case "HERO_SORT_TYPE_DEF":
                heroList.Sort(new Comparison<HeroHeadVO>(this.SortHeroByDefValue));
                break;
            case "HERO_SORT_TYPE_RES":
                heroList.Sort(new Comparison<HeroHeadVO>(this.SortHeroByResValue));
                break;
        }
    }

    public void Sort(List<HeroHeadVO> vos)
    {
    }

    /// <summary>
    /// Each step decides only when the one before ties. The order is: usable before crossed, chosen
    /// before not chosen, star high to low, color low to high, and weaponType low to high. Attack
    /// type follows, by the group rule below. Then come armType high to low, prototypeId high to
    /// low, level high to low, grade high to low, and instanceId high to low. Because isCross is
    /// tested first, a crossed 6-star hero still goes after an uncrossed 1-star hero.
    /// </summary>
    public int SortHeroByStar(HeroHeadVO vo1, HeroHeadVO vo2)
    {
        int result;
        if (vo1.isCross != vo2.isCross)
        {
            // false.CompareTo(true) is negative, so the uncrossed hero goes first.
            result = vo1.isCross.CompareTo(vo2.isCross);
        }
        else
        {
            if (vo1.isChoose != vo2.isChoose)
            {
                // The operands are swapped, so the chosen hero goes first.
                result = vo2.isChoose.CompareTo(vo1.isChoose);
            }
            else
            {
                if (vo1.star != vo2.star)
                {
                    result = vo2.star.CompareTo(vo1.star);
                }
                else
                {
                    if (vo1.color != vo2.color)
                    {
                        result = vo1.color.CompareTo(vo2.color);
                    }
                    else
                    {
                        if (vo1.weaponType != vo2.weaponType)
                        {
                            result = vo1.weaponType.CompareTo(vo2.weaponType);
                        }
                        else
                        {
                            if (vo1.attackType != vo2.attackType)
                            {
                                // When attack types differ, a type of 1 or 3 goes after any other
                                // type. Within the same group the lower type goes first.
                                bool vo1SortsLast = vo1.attackType == 1 || vo1.attackType == 3;
                                bool vo2SortsLast = vo2.attackType == 1 || vo2.attackType == 3;
                                if (vo1SortsLast != vo2SortsLast)
                                {
                                    result = vo1SortsLast ? 1 : -1;
                                    return result;
                                }

                                // For attack types 1 to 4 the resulting order is 2, 4, 1, 3.
                                result = vo1.attackType.CompareTo(vo2.attackType);
                                return result;
                            }
                            else
                            {
                                if (vo1.armType != vo2.armType)
                                {
                                    result = vo2.armType.CompareTo(vo1.armType);
                                }
                                else
                                {
                                    if (vo1.prototypeId != vo2.prototypeId)
                                    {
                                        // prototypeId descends here, while the other comparators
                                        // sort it ascending.
                                        result = vo2.prototypeId.CompareTo(vo1.prototypeId);
                                    }
                                    else
                                    {
                                        if (vo1.level != vo2.level)
                                        {
                                            result = vo2.level.CompareTo(vo1.level);
                                        }
                                        else
                                        {
                                            if (vo1.grade != vo2.grade)
                                            {
                                                result = vo2.grade.CompareTo(vo1.grade);
                                            }
                                            else
                                            {
                                                // The final tiebreak puts the higher instance id
                                                // first, making the order total for heroes with
                                                // distinct ids.
                                                result = vo2.instanceId.CompareTo(vo1.instanceId);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// After the usable and chosen tests, heroes are grouped by prototypeId, low to high. Within
    /// one prototype, color, attack type and armType decide next. Only if all three tie do star,
    /// level, grade and instanceId decide, each high to low. Prototype 3 therefore always precedes
    /// prototype 5, whatever their stars.
    /// </summary>
    public int SortHeroByRole(HeroHeadVO vo1, HeroHeadVO vo2)
    {
        int result;
        if (vo1.isCross != vo2.isCross)
        {
            result = vo1.isCross.CompareTo(vo2.isCross);
        }
        else
        {
            if (vo1.isChoose != vo2.isChoose)
            {
                result = vo2.isChoose.CompareTo(vo1.isChoose);
            }
            else
            {
                // Returning here skips the star chain below, which is reached only when prototype,
                // color, attack type and armType all tie.
                if (vo1.prototypeId != vo2.prototypeId)
                {
                    result = vo1.prototypeId.CompareTo(vo2.prototypeId);
                    return result;
                }
                else
                {
                    // Color is compared only within one prototype; heroes of different prototypes
                    // never reach this test.
                    if (vo1.color != vo2.color)
                    {
                        result = vo1.color.CompareTo(vo2.color);
                        return result;
                    }

                    if (vo1.attackType != vo2.attackType)
                    {
                        bool vo1SortsLast = vo1.attackType == 1 || vo1.attackType == 3;
                        bool vo2SortsLast = vo2.attackType == 1 || vo2.attackType == 3;
                        if (vo1SortsLast != vo2SortsLast)
                        {
                            result = vo1SortsLast ? 1 : -1;
                            return result;
                        }

                        result = vo1.attackType.CompareTo(vo2.attackType);
                        return result;
                    }
                    else
                    {
                        if (vo1.armType != vo2.armType)
                        {
                            result = vo2.armType.CompareTo(vo1.armType);
                            return result;
                        }
                    }
                }

                // Reached by falling out of the block above when prototype, color, attack type and
                // armType all tie.
                if (vo1.star != vo2.star)
                {
                    result = vo2.star.CompareTo(vo1.star);
                }
                else
                {
                    if (vo1.level != vo2.level)
                    {
                        result = vo2.level.CompareTo(vo1.level);
                    }
                    else
                    {
                        if (vo1.grade != vo2.grade)
                        {
                            result = vo2.grade.CompareTo(vo1.grade);
                        }
                        else
                        {
                            result = vo2.instanceId.CompareTo(vo1.instanceId);
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// After the usable and chosen tests, color leads, low to high, followed by attack type under
    /// the group rule. Then come armType high to low, prototypeId low to high, and star, level,
    /// grade and instanceId high to low. weaponType takes no part in this order.
    /// </summary>
    public int SortHeroByAttribute(HeroHeadVO vo1, HeroHeadVO vo2)
    {
        int result;
        if (vo1.isCross != vo2.isCross)
        {
            result = vo1.isCross.CompareTo(vo2.isCross);
        }
        else
        {
            if (vo1.isChoose != vo2.isChoose)
            {
                result = vo2.isChoose.CompareTo(vo1.isChoose);
            }
            else
            {
                if (vo1.color != vo2.color)
                {
                    result = vo1.color.CompareTo(vo2.color);
                }
                else
                {
                    if (vo1.attackType != vo2.attackType)
                    {
                        bool vo1SortsLast = vo1.attackType == 1 || vo1.attackType == 3;
                        bool vo2SortsLast = vo2.attackType == 1 || vo2.attackType == 3;
                        if (vo1SortsLast != vo2SortsLast)
                        {
                            result = vo1SortsLast ? 1 : -1;
                            return result;
                        }

                        result = vo1.attackType.CompareTo(vo2.attackType);
                        return result;
                    }
                    else
                    {
                        if (vo1.armType != vo2.armType)
                        {
                            result = vo2.armType.CompareTo(vo1.armType);
                        }
                        else
                        {
                            if (vo1.prototypeId != vo2.prototypeId)
                            {
                                result = vo1.prototypeId.CompareTo(vo2.prototypeId);
                            }
                            else
                            {
                                if (vo1.star != vo2.star)
                                {
                                    result = vo2.star.CompareTo(vo1.star);
                                }
                                else
                                {
                                    if (vo1.level != vo2.level)
                                    {
                                        result = vo2.level.CompareTo(vo1.level);
                                    }
                                    else
                                    {
                                        if (vo1.grade != vo2.grade)
                                        {
                                            result = vo2.grade.CompareTo(vo1.grade);
                                        }
                                        else
                                        {
                                            result = vo2.instanceId.CompareTo(vo1.instanceId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// After the usable and chosen tests, weaponType leads, low to high. Then come color, attack
    /// type, armType and prototypeId ascending, and finally star, level, grade and instanceId
    /// descending.
    /// </summary>
    public int SortHeroByWeaponType(HeroHeadVO vo1, HeroHeadVO vo2)
    {
        int result;
        if (vo1.isCross != vo2.isCross)
        {
            result = vo1.isCross.CompareTo(vo2.isCross);
        }
        else
        {
            if (vo1.isChoose != vo2.isChoose)
            {
                result = vo2.isChoose.CompareTo(vo1.isChoose);
            }
            else
            {
                if (vo1.weaponType != vo2.weaponType)
                {
                    result = vo1.weaponType.CompareTo(vo2.weaponType);
                }
                else
                {
                    if (vo1.color != vo2.color)
                    {
                        result = vo1.color.CompareTo(vo2.color);
                    }
                    else
                    {
                        if (vo1.attackType != vo2.attackType)
                        {
                            bool vo1SortsLast = vo1.attackType == 1 || vo1.attackType == 3;
                            bool vo2SortsLast = vo2.attackType == 1 || vo2.attackType == 3;
                            if (vo1SortsLast != vo2SortsLast)
                            {
                                result = vo1SortsLast ? 1 : -1;
                                return result;
                            }

                            result = vo1.attackType.CompareTo(vo2.attackType);
                            return result;
                        }
                        else
                        {
                            if (vo1.armType != vo2.armType)
                            {
                                result = vo2.armType.CompareTo(vo1.armType);
                            }
                            else
                            {
                                if (vo1.prototypeId != vo2.prototypeId)
                                {
                                    result = vo1.prototypeId.CompareTo(vo2.prototypeId);
                                }
                                else
                                {
                                    if (vo1.star != vo2.star)
                                    {
                                        result = vo2.star.CompareTo(vo1.star);
                                    }
                                    else
                                    {
                                        if (vo1.level != vo2.level)
                                        {
                                            result = vo2.level.CompareTo(vo1.level);
                                        }
                                        else
                                        {
                                            if (vo1.grade != vo2.grade)
                                            {
                                                result = vo2.grade.CompareTo(vo1.grade);
                                            }
                                            else
                                            {
                                                result = vo2.instanceId.CompareTo(vo1.instanceId);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// After the usable and chosen tests, armType leads, high to low, followed by color, weaponType
    /// and attack type. armType is not tested again later, since it has already decided. Remaining
    /// ties go to prototypeId ascending, then star, level, grade and instanceId descending.
    /// </summary>
    public int SortHeroByMoveType(HeroHeadVO vo1, HeroHeadVO vo2)
    {
        int result;
        if (vo1.isCross != vo2.isCross)
        {
            result = vo1.isCross.CompareTo(vo2.isCross);
        }
        else
        {
            if (vo1.isChoose != vo2.isChoose)
            {
                result = vo2.isChoose.CompareTo(vo1.isChoose);
            }
            else
            {
                // The operands are swapped, so the highest armType value comes first.
                if (vo1.armType != vo2.armType)
                {
                    result = vo2.armType.CompareTo(vo1.armType);
                }
                else
                {
                    if (vo1.color != vo2.color)
                    {
                        result = vo1.color.CompareTo(vo2.color);
                    }
                    else
                    {
                        if (vo1.weaponType != vo2.weaponType)
                        {
                            result = vo1.weaponType.CompareTo(vo2.weaponType);
                        }
                        else
                        {
                            if (vo1.attackType != vo2.attackType)
                            {
                                bool vo1SortsLast = vo1.attackType == 1 || vo1.attackType == 3;
                                bool vo2SortsLast = vo2.attackType == 1 || vo2.attackType == 3;
                                if (vo1SortsLast != vo2SortsLast)
                                {
                                    result = vo1SortsLast ? 1 : -1;
                                    return result;
                                }

                                result = vo1.attackType.CompareTo(vo2.attackType);
                                return result;
                            }
                            else
                            {
                                if (vo1.prototypeId != vo2.prototypeId)
                                {
                                    result = vo1.prototypeId.CompareTo(vo2.prototypeId);
                                }
                                else
                                {
                                    if (vo1.star != vo2.star)
                                    {
                                        result = vo2.star.CompareTo(vo1.star);
                                    }
                                    else
                                    {
                                        if (vo1.level != vo2.level)
                                        {
                                            result = vo2.level.CompareTo(vo1.level);
                                        }
                                        else
                                        {
                                            if (vo1.grade != vo2.grade)
                                            {
                                                result = vo2.grade.CompareTo(vo1.grade);
                                            }
                                            else
                                            {
                                                result = vo2.instanceId.CompareTo(vo1.instanceId);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Level leads, high to low, then grade, high to low, after the usable and chosen tests. Then
    /// come color, weaponType, attack type, armType, prototypeId ascending, star descending, and
    /// instanceId descending. Level 30 at grade 1 goes before level 30 at grade 0, and both go
    /// before level 29.
    /// </summary>
    public int SortHeroByLevel(HeroHeadVO vo1, HeroHeadVO vo2)
    {
        int result;
        if (vo1.isCross != vo2.isCross)
        {
            result = vo1.isCross.CompareTo(vo2.isCross);
        }
        else
        {
            if (vo1.isChoose != vo2.isChoose)
            {
                result = vo2.isChoose.CompareTo(vo1.isChoose);
            }
            else
            {
                if (vo1.level != vo2.level)
                {
                    result = vo2.level.CompareTo(vo1.level);
                }
                else
                {
                    if (vo1.grade != vo2.grade)
                    {
                        result = vo2.grade.CompareTo(vo1.grade);
                    }
                    else
                    {
                        if (vo1.color != vo2.color)
                        {
                            result = vo1.color.CompareTo(vo2.color);
                        }
                        else
                        {
                            if (vo1.weaponType != vo2.weaponType)
                            {
                                result = vo1.weaponType.CompareTo(vo2.weaponType);
                            }
                            else
                            {
                                if (vo1.attackType != vo2.attackType)
                                {
                                    bool vo1SortsLast = vo1.attackType == 1 || vo1.attackType == 3;
                                    bool vo2SortsLast = vo2.attackType == 1 || vo2.attackType == 3;
                                    if (vo1SortsLast != vo2SortsLast)
                                    {
                                        result = vo1SortsLast ? 1 : -1;
                                        return result;
                                    }

                                    result = vo1.attackType.CompareTo(vo2.attackType);
                                    return result;
                                }
                                else
                                {
                                    if (vo1.armType != vo2.armType)
                                    {
                                        result = vo2.armType.CompareTo(vo1.armType);
                                    }
                                    else
                                    {
                                        if (vo1.prototypeId != vo2.prototypeId)
                                        {
                                            result = vo1.prototypeId.CompareTo(vo2.prototypeId);
                                        }
                                        else
                                        {
                                            if (vo1.star != vo2.star)
                                            {
                                                result = vo2.star.CompareTo(vo1.star);
                                            }
                                            else
                                            {
                                                result = vo2.instanceId.CompareTo(vo1.instanceId);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// totalValue leads, high to low, then star high to low. From there the chain is color,
    /// weaponType, attack type, armType, prototypeId ascending, then level, grade and instanceId
    /// descending. The HP, attack, speed, defense and resistance comparators share this chain and
    /// differ only in the leading value.
    /// </summary>
    public int SortHeroByTotalValue(HeroHeadVO vo1, HeroHeadVO vo2)
    {
        int result;
        if (vo1.isCross != vo2.isCross)
        {
            result = vo1.isCross.CompareTo(vo2.isCross);
        }
        else
        {
            if (vo1.isChoose != vo2.isChoose)
            {
                result = vo2.isChoose.CompareTo(vo1.isChoose);
            }
            else
            {
                if (vo1.totalValue != vo2.totalValue)
                {
                    result = vo2.totalValue.CompareTo(vo1.totalValue);
                }
                else
                {
                    if (vo1.star != vo2.star)
                    {
                        result = vo2.star.CompareTo(vo1.star);
                    }
                    else
                    {
                        if (vo1.color != vo2.color)
                        {
                            result = vo1.color.CompareTo(vo2.color);
                        }
                        else
                        {
                            if (vo1.weaponType != vo2.weaponType)
                            {
                                result = vo1.weaponType.CompareTo(vo2.weaponType);
                            }
                            else
                            {
                                if (vo1.attackType != vo2.attackType)
                                {
                                    bool vo1SortsLast = vo1.attackType == 1 || vo1.attackType == 3;
                                    bool vo2SortsLast = vo2.attackType == 1 || vo2.attackType == 3;
                                    if (vo1SortsLast != vo2SortsLast)
                                    {
                                        result = vo1SortsLast ? 1 : -1;
                                        return result;
                                    }

                                    result = vo1.attackType.CompareTo(vo2.attackType);
                                    return result;
                                }
                                else
                                {
                                    if (vo1.armType != vo2.armType)
                                    {
                                        result = vo2.armType.CompareTo(vo1.armType);
                                    }
                                    else
                                    {
                                        if (vo1.prototypeId != vo2.prototypeId)
                                        {
                                            result = vo1.prototypeId.CompareTo(vo2.prototypeId);
                                        }
                                        else
                                        {
                                            if (vo1.level != vo2.level)
                                            {
                                                result = vo2.level.CompareTo(vo1.level);
                                            }
                                            else
                                            {
                                                if (vo1.grade != vo2.grade)
                                                {
                                                    result = vo2.grade.CompareTo(vo1.grade);
                                                }
                                                else
                                                {
                                                    result = vo2.instanceId.CompareTo(vo1.instanceId);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Leads with hp.value, high to low, then follows the chain described for SortHeroByTotalValue.
    /// </summary>
    public int SortHeroByHPValue(HeroHeadVO vo1, HeroHeadVO vo2)
    {
        int result;
        if (vo1.isCross != vo2.isCross)
        {
            result = vo1.isCross.CompareTo(vo2.isCross);
        }
        else
        {
            if (vo1.isChoose != vo2.isChoose)
            {
                result = vo2.isChoose.CompareTo(vo1.isChoose);
            }
            else
            {
                // The test uses hp.value itself, so two heroes with equal values tie and move on
                // to star.
                if (vo1.hp.value != vo2.hp.value)
                {
                    result = vo2.hp.value.CompareTo(vo1.hp.value);
                }
                else
                {

                    if (vo1.star != vo2.star)
                    {
                        result = vo2.star.CompareTo(vo1.star);
                    }
                    else
                    {
                        if (vo1.color != vo2.color)
                        {
                            result = vo1.color.CompareTo(vo2.color);
                        }
                        else
                        {
                            if (vo1.weaponType != vo2.weaponType)
                            {
                                result = vo1.weaponType.CompareTo(vo2.weaponType);
                            }
                            else
                            {
                                if (vo1.attackType != vo2.attackType)
                                {
                                    bool vo1SortsLast = vo1.attackType == 1 || vo1.attackType == 3;
                                    bool vo2SortsLast = vo2.attackType == 1 || vo2.attackType == 3;
                                    if (vo1SortsLast != vo2SortsLast)
                                    {
                                        result = vo1SortsLast ? 1 : -1;
                                        return result;
                                    }

                                    result = vo1.attackType.CompareTo(vo2.attackType);
                                    return result;
                                }
                                else
                                {
                                    if (vo1.armType != vo2.armType)
                                    {
                                        result = vo2.armType.CompareTo(vo1.armType);
                                    }
                                    else
                                    {
                                        if (vo1.prototypeId != vo2.prototypeId)
                                        {
                                            result = vo1.prototypeId.CompareTo(vo2.prototypeId);
                                        }
                                        else
                                        {
                                            if (vo1.level != vo2.level)
                                            {
                                                result = vo2.level.CompareTo(vo1.level);
                                            }
                                            else
                                            {
                                                if (vo1.grade != vo2.grade)
                                                {
                                                    result = vo2.grade.CompareTo(vo1.grade);
                                                }
                                                else
                                                {
                                                    result = vo2.instanceId.CompareTo(vo1.instanceId);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Leads with dmg.value, high to low; SortHeroList selects this comparator for
    /// HERO_SORT_TYPE_ATK.
    /// </summary>
    public int SortHeroByAtkValue(HeroHeadVO vo1, HeroHeadVO vo2)
    {
        int result;
        if (vo1.isCross != vo2.isCross)
        {
            result = vo1.isCross.CompareTo(vo2.isCross);
        }
        else
        {
            if (vo1.isChoose != vo2.isChoose)
            {
                result = vo2.isChoose.CompareTo(vo1.isChoose);
            }
            else
            {
                if (vo1.dmg.value != vo2.dmg.value)
                {
                    result = vo2.dmg.value.CompareTo(vo1.dmg.value);
                }
                else
                {
                    if (vo1.star != vo2.star)
                    {
                        result = vo2.star.CompareTo(vo1.star);
                    }
                    else
                    {
                        if (vo1.color != vo2.color)
                        {
                            result = vo1.color.CompareTo(vo2.color);
                        }
                        else
                        {
                            if (vo1.weaponType != vo2.weaponType)
                            {
                                result = vo1.weaponType.CompareTo(vo2.weaponType);
                            }
                            else
                            {
                                if (vo1.attackType != vo2.attackType)
                                {
                                    bool vo1SortsLast = vo1.attackType == 1 || vo1.attackType == 3;
                                    bool vo2SortsLast = vo2.attackType == 1 || vo2.attackType == 3;
                                    if (vo1SortsLast != vo2SortsLast)
                                    {
                                        result = vo1SortsLast ? 1 : -1;
                                        return result;
                                    }

                                    result = vo1.attackType.CompareTo(vo2.attackType);
                                    return result;
                                }
                                else
                                {
                                    if (vo1.armType != vo2.armType)
                                    {
                                        result = vo2.armType.CompareTo(vo1.armType);
                                    }
                                    else
                                    {
                                        if (vo1.prototypeId != vo2.prototypeId)
                                        {
                                            result = vo1.prototypeId.CompareTo(vo2.prototypeId);
                                        }
                                        else
                                        {
                                            if (vo1.level != vo2.level)
                                            {
                                                result = vo2.level.CompareTo(vo1.level);
                                            }
                                            else
                                            {
                                                if (vo1.grade != vo2.grade)
                                                {
                                                    result = vo2.grade.CompareTo(vo1.grade);
                                                }
                                                else
                                                {
                                                    result = vo2.instanceId.CompareTo(vo1.instanceId);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Leads with speed.value, high to low, then follows the shared chain from star onward.
    /// </summary>
    public int SortHeroBySpeedValue(HeroHeadVO vo1, HeroHeadVO vo2)
    {
        int result;
        if (vo1.isCross != vo2.isCross)
        {
            result = vo1.isCross.CompareTo(vo2.isCross);
        }
        else
        {
            if (vo1.isChoose != vo2.isChoose)
            {
                result = vo2.isChoose.CompareTo(vo1.isChoose);
            }
            else
            {
                if (vo1.speed.value != vo2.speed.value)
                {
                    result = vo2.speed.value.CompareTo(vo1.speed.value);
                }
                else
                {
                    if (vo1.star != vo2.star)
                    {
                        result = vo2.star.CompareTo(vo1.star);
                    }
                    else
                    {
                        if (vo1.color != vo2.color)
                        {
                            result = vo1.color.CompareTo(vo2.color);
                        }
                        else
                        {
                            if (vo1.weaponType != vo2.weaponType)
                            {
                                result = vo1.weaponType.CompareTo(vo2.weaponType);
                            }
                            else
                            {
                                if (vo1.attackType != vo2.attackType)
                                {
                                    bool vo1SortsLast = vo1.attackType == 1 || vo1.attackType == 3;
                                    bool vo2SortsLast = vo2.attackType == 1 || vo2.attackType == 3;
                                    if (vo1SortsLast != vo2SortsLast)
                                    {
                                        result = vo1SortsLast ? 1 : -1;
                                        return result;
                                    }

                                    result = vo1.attackType.CompareTo(vo2.attackType);
                                    return result;
                                }
                                else
                                {
                                    if (vo1.armType != vo2.armType)
                                    {
                                        result = vo2.armType.CompareTo(vo1.armType);
                                    }
                                    else
                                    {
                                        if (vo1.prototypeId != vo2.prototypeId)
                                        {
                                            result = vo1.prototypeId.CompareTo(vo2.prototypeId);
                                        }
                                        else
                                        {
                                            if (vo1.level != vo2.level)
                                            {
                                                result = vo2.level.CompareTo(vo1.level);
                                            }
                                            else
                                            {
                                                if (vo1.grade != vo2.grade)
                                                {
                                                    result = vo2.grade.CompareTo(vo1.grade);
                                                }
                                                else
                                                {
                                                    result = vo2.instanceId.CompareTo(vo1.instanceId);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Leads with defPhy.value, high to low. The DEF sort type uses physical defense, while RES
    /// uses defMag in SortHeroByResValue.
    /// </summary>
    public int SortHeroByDefValue(HeroHeadVO vo1, HeroHeadVO vo2)
    {
        int result;
        if (vo1.isCross != vo2.isCross)
        {
            result = vo1.isCross.CompareTo(vo2.isCross);
        }
        else
        {
            if (vo1.isChoose != vo2.isChoose)
            {
                result = vo2.isChoose.CompareTo(vo1.isChoose);
            }
            else
            {
                if (vo1.defPhy.value != vo2.defPhy.value)
                {
                    result = vo2.defPhy.value.CompareTo(vo1.defPhy.value);
                }
                else
                {
                    if (vo1.star != vo2.star)
                    {
                        result = vo2.star.CompareTo(vo1.star);
                    }
                    else
                    {
                        if (vo1.color != vo2.color)
                        {
                            result = vo1.color.CompareTo(vo2.color);
                        }
                        else
                        {
                            if (vo1.weaponType != vo2.weaponType)
                            {
                                result = vo1.weaponType.CompareTo(vo2.weaponType);
                            }
                            else
                            {
                                if (vo1.attackType != vo2.attackType)
                                {
                                    bool vo1SortsLast = vo1.attackType == 1 || vo1.attackType == 3;
                                    bool vo2SortsLast = vo2.attackType == 1 || vo2.attackType == 3;
                                    if (vo1SortsLast != vo2SortsLast)
                                    {
                                        result = vo1SortsLast ? 1 : -1;
                                        return result;
                                    }

                                    result = vo1.attackType.CompareTo(vo2.attackType);
                                    return result;
                                }
                                else
                                {
                                    if (vo1.armType != vo2.armType)
                                    {
                                        result = vo2.armType.CompareTo(vo1.armType);
                                    }
                                    else
                                    {
                                        if (vo1.prototypeId != vo2.prototypeId)
                                        {
                                            result = vo1.prototypeId.CompareTo(vo2.prototypeId);
                                        }
                                        else
                                        {
                                            if (vo1.level != vo2.level)
                                            {
                                                result = vo2.level.CompareTo(vo1.level);
                                            }
                                            else
                                            {
                                                if (vo1.grade != vo2.grade)
                                                {
                                                    result = vo2.grade.CompareTo(vo1.grade);
                                                }
                                                else
                                                {
                                                    result = vo2.instanceId.CompareTo(vo1.instanceId);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Leads with defMag.value, high to low, the same field the upgrade methods take the defMag
    /// delta from.
    /// </summary>
    public int SortHeroByResValue(HeroHeadVO vo1, HeroHeadVO vo2)
    {
        int result;
        if (vo1.isCross != vo2.isCross)
        {
            result = vo1.isCross.CompareTo(vo2.isCross);
        }
        else
        {
            if (vo1.isChoose != vo2.isChoose)
            {
                result = vo2.isChoose.CompareTo(vo1.isChoose);
            }
            else
            {
                if (vo1.defMag.value != vo2.defMag.value)
                {
                    result = vo2.defMag.value.CompareTo(vo1.defMag.value);
                }
                else
                {
                    if (vo1.star != vo2.star)
                    {
                        result = vo2.star.CompareTo(vo1.star);
                    }
                    else
                    {
                        if (vo1.color != vo2.color)
                        {
                            result = vo1.color.CompareTo(vo2.color);
                        }
                        else
                        {
                            if (vo1.weaponType != vo2.weaponType)
                            {
                                result = vo1.weaponType.CompareTo(vo2.weaponType);
                            }
                            else
                            {
                                if (vo1.attackType != vo2.attackType)
                                {
                                    bool vo1SortsLast = vo1.attackType == 1 || vo1.attackType == 3;
                                    bool vo2SortsLast = vo2.attackType == 1 || vo2.attackType == 3;
                                    if (vo1SortsLast != vo2SortsLast)
                                    {
                                        result = vo1SortsLast ? 1 : -1;
                                        return result;
                                    }

                                    result = vo1.attackType.CompareTo(vo2.attackType);
                                    return result;
                                }
                                else
                                {
                                    if (vo1.armType != vo2.armType)
                                    {
                                        result = vo2.armType.CompareTo(vo1.armType);
                                    }
                                    else
                                    {
                                        if (vo1.prototypeId != vo2.prototypeId)
                                        {
                                            result = vo1.prototypeId.CompareTo(vo2.prototypeId);
                                        }
                                        else
                                        {
                                            if (vo1.level != vo2.level)
                                            {
                                                result = vo2.level.CompareTo(vo1.level);
                                            }
                                            else
                                            {
                                                if (vo1.grade != vo2.grade)
                                                {
                                                    result = vo2.grade.CompareTo(vo1.grade);
                                                }
                                                else
                                                {
                                                    result = vo2.instanceId.CompareTo(vo1.instanceId);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return result;
    }
}

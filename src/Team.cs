/*
 * Shows a team as a row of hero head slots, one per child of this object. InitComponent attaches a
 * click handler to each child. UpdateMembers maps child index i to member key i + 1, adds and
 * initializes a HeroHeadSlot the first time it is needed, and empties slots that have no member.
 * Clicking a filled slot opens the hero detail view for that actor hero.
 */
using DG.Tweening;
using SRF;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Team : CustomComponent
{

    protected override void InitComponent()
    {
        base.InitComponent();
        IEnumerable<Transform> slots = gameObject.transform.GetChildren();
        foreach (Transform slotEve in slots)
        {
            UIEventTrigger trigger = UIEventTrigger.Get(slotEve.gameObject);
            trigger.onClick = OnSlotBeClick;
        }
    }

    public void UpdateMembers(HeroTeamVO teamVo)
    {
        int teamMaxLength = gameObject.transform.childCount;
        int i = 0;
        Dictionary<int, long> members = teamVo.members;
        for (; i < teamMaxLength; i++)
        {
            GameObject slotEve = gameObject.transform.GetChild(i).gameObject;
            HeroHeadSlot headSlot = slotEve.GetComponent<HeroHeadSlot>();
            // Member keys are 1-based, so a team with keys 1 and 3 fills children 0 and 2 and
            // empties child 1.
            int key = i + 1;
            if (headSlot == null)
            {
                headSlot = slotEve.AddComponent<HeroHeadSlot>();
                headSlot.Initialize();
            }

            if (members.ContainsKey(key))
            {
                HeroHeadVO heroVO = HeroHeadVO.TransformActorHero(members[key]);
                headSlot.RefreshHeroHeadItem(heroVO);
            }
            else
            {
                headSlot.Empty();
            }
        }
    }

    private static void OnSlotBeClick(GameObject go)
    {
        HeroHeadSlot headSlot = go.GetComponent<HeroHeadSlot>();
        // Clicks are ignored for slots with no HeroHeadSlot, empty slots, and heroes that the
        // actor lookup does not find.
        if (headSlot == null || headSlot.isEmpty)
            return;
        var ah = GameData.actor.GetActorHero(headSlot.heroHeadItem.heroHeadVO.instanceId);
        if (ah == null)
            return;
        FigureVO heroVo = FigureVO.TransformActorHero(ah);
        Tuple<FigureVO, int> params_ = new Tuple<FigureVO, int>(heroVo, 1);
        Game.ViewManager.OpenHeroDetailView(params_);
    }
}

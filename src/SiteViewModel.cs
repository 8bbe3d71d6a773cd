/*
 * Prepares a site's detail data and starts a site combat after checking that a local team exists
 * and that there is enough stamina. StartCombat is the entry point. With no team it shows an
 * alert. With too little stamina it opens the stamina purchase view with the same arguments.
 * Otherwise it calls StartSiteCombat. That method shows the HUD around two asynchronous steps, the
 * server request and then the loading of combat resources, and hands the server result to the
 * combat manager only after both succeed. SiteViewModel only forwards to its base class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SiteDetailViewModel : ViewModel
{
    public SiteDetailViewModel()
    {
    }

    public SiteDetailVO GetSiteDetailVo(int siteId)
    {
        return SiteDetailVO.Initialize(siteId);
    }

    /// <summary>
    /// enemyForm is optional and is passed on unchanged, either to the purchase view or to
    /// StartSiteCombat.
    /// </summary>
    public void StartCombat(SiteDetailVO vo, CombatEnemyForm enemyForm = null)
    {
        Site site = DataHelper.GetSite(vo.siteId);
        CombatForm form = LocalTeams.GetLocalTeams().GetCombatActorHeroFormBySiteId(vo.siteId);
        // A missing form and an empty form are treated the same way: both show the alert, and no
        // combat starts.
        if (form == null || form.form.Count <= 0)
        {
            AlertView view = Game.ViewManager.ShowView<AlertView>();
            view.SetTile(Game.LOC_TEXT_N("SITE_TEXT_05")).SetBlueLabel(Game.LOC_TEXT_N("BTN_01"));
        }
        else
        {
            int stamina = GameData.actor.stamina.value;
            // Equal stamina is enough. For example, 6 stamina against a cost of 6 goes straight to
            // combat, while 5 against 6 opens the purchase view.
            if (stamina < site.consumeStamina)
            {
                ObjectValue<Article> obj = ConfigValue.GetExchangeStaminaCost();
                ActorArticle actorArticle = GameData.actor.GetActorArticle(obj.obj.id);
                // The "article" mode is chosen only when the actor holds the exchange article in
                // at least the configured amount. A missing article record or a smaller amount
                // falls back to "money".
                if ((actorArticle != null) && (actorArticle.amount >= obj.value))
                {
                    // The view receives the mode string, followed by vo, form and enemyForm, in
                    // that order.
                    Game.ViewManager.ShowView<BuyStaminaConsumeView>(new object[] { "article", vo, form, enemyForm });
                }
                else
                {
                    Game.ViewManager.ShowView<BuyStaminaConsumeView>(new object[] { "money", vo, form, enemyForm });
                }
            }
            else
            {
                this.StartSiteCombat(vo, form, enemyForm);
            }
        }
    }

    public void StartSiteCombat(SiteDetailVO vo, CombatForm form, CombatEnemyForm enemyForm = null)
    {
        HUDView.Show();
        GameService.StartSiteCombat(vo.chapterId, vo.sn, form, enemyForm, delegate (ServiceResponse response) {
            // The HUD is removed before the response is checked, so it is also hidden when the
            // request fails.
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                Result<CombatStartResult> res = response.message as Result<CombatStartResult>;
                // A message of any other type makes the cast null, and nothing further happens.
                if (res != null)
                {
                    HUDView.Show();
                    Game.ViewManager.LoadCombatResources(delegate {
                        HUDView.Remove();
                        // The existing views are removed and the view manager is disposed before
                        // the prelude view is shown.
                        Game.ViewManager.RemoveAllView();
                        Game.ViewManager.Dispose();
                        Game.ViewManager.ShowView<SitePreludeView>(vo);
                        // Stamina from the server result is applied to the actor only here, after
                        // the combat start has succeeded.
                        GameData.actor.UpdateTimeAttribute(res.result.stamina);
                        CombatManager.GetInstance().Initialize(res.result);
                        int siteId = res.result.initData.initMap.siteId;
                        Game.DDNAManager.SendGameFlow("start_site_combat", string.Empty, siteId.ToString(), string.Empty, string.Empty);
                    });
                }
            }
        });
    }

    public CombatEnemyForm GetTrainingTowerEnemyForm(List<CombatEnemyUnit> utils)
    {
        return new CombatEnemyForm().TransformFromCombatEnemies(utils);
    }
}

public class SiteViewModel : ViewModel
{
    public SiteViewModel()
    {
    }

    protected override void DispatchChange()
    {
        base.DispatchChange();
    }

    public override string[] InterestedNotifications()
    {
        return base.InterestedNotifications();
    }

    public override void HandleNotification(Notice notice)
    {
        base.HandleNotification(notice);
    }
}

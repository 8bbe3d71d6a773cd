/*
 * Asks the player to confirm levelling a hero to a target level and shows how much the cost takes
 * from two held articles. OnEnter reads an object array holding the hero id and the target level.
 * RefreshContent works out the experience still needed and splits it between the article named by
 * the level-up entry for the hero's colour and article 45. Confirming calls the view model's
 * LevelUpHero and closes the dialog only from its completion callback.
 */
using RO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 英雄升级确认界面
/// </summary>
public class HeroLevelUpConfirmView : Dialog
{
    public const string UI_RES_NAME = "HeroLevelUpConfirmPanel";

    private UIText _titleText;
    private UIText _article_1_amount;
    private UIText _article_2_amount;
    private UIButton _returnButton;
    private UIButton _confirmButton;
    private Image _article_1_icon;
    private Image _article_2_icon;

    private MainHeroViewModel _viewModel;
    private long _actorHeroId;
    private int _targetLevel;

    public override void Init()
    {
        base.Init();
        this.dispose = true;
        _viewModel = Game.ViewModelManager.mainHeroViewModel;
        InitComponent();
    }

    private void InitComponent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _article_1_amount = uiComponents.texts[1] as UIText;
        _article_2_amount = uiComponents.texts[2] as UIText;

        _confirmButton = uiComponents.buttons[0] as UIButton;
        _confirmButton.buttonText.text = Game.LOC_TEXT("BTN_35");
        _returnButton = uiComponents.buttons[1] as UIButton;
        _returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");

        _article_1_icon = uiComponents.images[0];
        _article_2_icon = uiComponents.images[1];
    }

    public override void OnEnter()
    {
        base.OnEnter();
        var tempData = (object[])this.data;
        _actorHeroId = (long)tempData[0];
        _targetLevel = (int)tempData[1];

        var actorHero = GameData.actor.GetActorHero(_actorHeroId);
        RefreshContent(actorHero, _targetLevel);
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_confirmButton).onClick = this.OnClickConfirm;
        UIEventTrigger.Get(_returnButton).onClick = (go) => { this.Close(null); };
        Game.SoundManager.Binder.BindGameObjectClickSound(_returnButton.gameObject, "audio_button_cancel");
    }

    private void OnClickConfirm(GameObject go)
    {
        // The dialog stays open until LevelUpHero runs the callback.
        _viewModel.LevelUpHero(_actorHeroId, _targetLevel, () =>
        {
            this.Close(null);
        });
    }

    private void RefreshContent(ActorHero actorHero, int targetLevel)
    {
        // The level-up entry is looked up by the hero's colour and supplies the first article to
        // be consumed.
        var heroLevelUp = DataHelper.GetHeroLevelUp(actorHero.GetHero().color);
        var actorArticle_1 = GameData.actor.GetActorArticle(heroLevelUp.consumeArticle);
        var actorArticle_2 = GameData.actor.GetActorArticle(45);
        var article_2 = DataHelper.GetArticle(45);
        UIUtils.SetSprite(_article_2_icon, article_2.resource.icon1, false, null);

        _titleText.text = Game.LOC_TEXT("HERO_LEVEL_UP_01", targetLevel);
        // The cost is the target level's cumulative experience minus the experience already
        // earned, which is the current level's cumulative requirement plus exp. Example: 1,000
        // plus 200 against a target of 1,500 gives 300; with no entry for the target level the
        // cost is 0.
        var hero_1_require = actorHero.GetHeroExpRequire();
        var hero_1_total_require = hero_1_require.cumulativeExpRequired + actorHero.exp;
        var hero_1_target = DataHelper.GetHeroExpRequire(targetLevel);

        int hero_upgrade_cost;
        if (hero_1_target != null)
        {
            hero_upgrade_cost = hero_1_target.cumulativeExpRequired - hero_1_total_require;
        }
        else
        {
            hero_upgrade_cost = 0;
        }

        if (actorArticle_1 != null)
        {
            UIUtils.SetSprite(_article_1_icon, actorArticle_1.article.resource.icon1, false, null);
            // When the first article covers the whole cost, only it decreases: 500 held and a cost
            // of 300 shows 500 → 200, with article 45 unchanged.
            if (actorArticle_1.amount >= hero_upgrade_cost)
            {
                _article_1_amount.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFC51DFF> → {1}</color>", actorArticle_1.amount.ToString("N0"), (actorArticle_1.amount - hero_upgrade_cost).ToString("N0"));

                string hero_2_exp;
                if (actorArticle_2 != null)
                {
                    hero_2_exp = actorArticle_2.amount.ToString("N0");
                }
                else
                {
                    hero_2_exp = "0";
                }
                _article_2_amount.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFC51DFF> → {1}</color>", hero_2_exp, hero_2_exp);
            }
            else
            {
                // Otherwise the first article is used up and article 45 pays the rest: with 100
                // and 800 held and a cost of 300, the texts show 100 → 0 and 800 → 600.
                _article_1_amount.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFC51DFF> → {1}</color>", actorArticle_1.amount.ToString("N0"), "0");

                // As in the branch above, a missing item 45 counts as an amount of 0 here and in
                // the next branch.
                int hero_2_exp = actorArticle_2 != null ? actorArticle_2.amount : 0;
                _article_2_amount.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFC51DFF> → {1}</color>", hero_2_exp.ToString("N0"), (hero_2_exp - hero_upgrade_cost + actorArticle_1.amount).ToString("N0"));
            }
        }
        else
        {
            // With no record of the first article held, the text shows 0 → 0 and the icon still
            // comes from the article data, while article 45 pays the whole cost.
            var article_1 = DataHelper.GetArticle(heroLevelUp.consumeArticle);
            UIUtils.SetSprite(_article_1_icon, article_1.resource.icon1, false, null);
            _article_1_amount.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFC51DFF> → {1}</color>", 0, 0);
            int hero_2_amount = actorArticle_2 != null ? actorArticle_2.amount : 0;
            _article_2_amount.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFC51DFF> → {1}</color>", hero_2_amount.ToString("N0"), (hero_2_amount - hero_upgrade_cost).ToString("N0"));
        }
    }

    public override void Stop()
    {
        base.Stop();
    }
}

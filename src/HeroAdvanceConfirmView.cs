/*
 * Shows a confirmation dialog for advancing one hero by a star, with its current stats beside a
 * preview computed for the next star. OnEnter reads the hero id from the dialog's data, builds a
 * current view object and an edited-copy target view object, and fills both stat columns, the two
 * article counts and the description. Init must run first, because OnEnter and the click handlers
 * use the widgets it binds. Confirming hands the id to the view model; this dialog and
 * HeroGrowUpView close only in its callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroAdvanceConfirmView : Dialog
{
    public const string UI_RES_NAME = "HeroAdvanceConfirmPanel";

    private UIButton _backButton;
    private UIButton _confirmButton;

    private UIText _lvValueText;
    private UIText _lvAfterValueText;

    private UIText _hpValueText;
    private UIText _hpAfterValueText;

    private UIText _atkValueText;
    private UIText _atkAfterValueText;

    private UIText _spdValueText;
    private UIText _spdAfterValueText;

    private UIText _defValueText;
    private UIText _defAfterValueText;

    private UIText _resValueText;
    private UIText _resAfterValueText;

    private UIText _describeText;

    private UIText _articleAmount_1;
    private UIText _articleAmount_2;

    private Image _articleImage_1;
    private Image _articleImage_2;    

    private Image _heroHeadImage;
    private Image _starImage;

    private HeroHeadVO _currentVO;
    private HeroHeadVO _targetVO;

    MainHeroViewModel _viewModel;

    public override void Init()
    {
        base.Init();
        dispose = true;

        _viewModel = Game.ViewModelManager.mainHeroViewModel;

        // Widgets are taken by position from the prefab's component lists, so reordering the
        // prefab silently rebinds these fields. Texts 0–11 come in before/after pairs in the order
        // level, hp, attack, speed, physical defense, magic defense.
        _backButton = uiComponents.buttons[0] as UIButton;
        _backButton.buttonText.text = Game.LOC_TEXT("BTN_04");

        _confirmButton = uiComponents.buttons[1] as UIButton;
        _confirmButton.buttonText.text = Game.LOC_TEXT("BTN_29");

        _lvValueText = uiComponents.texts[0] as UIText;
        _lvAfterValueText = uiComponents.texts[1] as UIText;

        _hpValueText = uiComponents.texts[2] as UIText;
        _hpAfterValueText = uiComponents.texts[3] as UIText;

        _atkValueText = uiComponents.texts[4] as UIText;
        _atkAfterValueText = uiComponents.texts[5] as UIText;

        _spdValueText = uiComponents.texts[6] as UIText;
        _spdAfterValueText = uiComponents.texts[7] as UIText;

        _defValueText = uiComponents.texts[8] as UIText;
        _defAfterValueText = uiComponents.texts[9] as UIText;

        _resValueText = uiComponents.texts[10] as UIText;
        _resAfterValueText = uiComponents.texts[11] as UIText;

        _describeText = uiComponents.texts[12] as UIText;

        _articleAmount_1 = uiComponents.texts[13] as UIText;
        _articleAmount_2 = uiComponents.texts[14] as UIText;

        _articleImage_1 = uiComponents.images[0];
        _articleImage_2 = uiComponents.images[1];

        _heroHeadImage = uiComponents.images[2];
        _starImage = uiComponents.images[3];
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // data must hold a boxed long; a boxed int or any other type makes this unboxing cast
        // throw InvalidCastException.
        long actorHeroId = (long)data;
        ActorHero currentActorHero = GameData.actor.GetActorHero(actorHeroId);

        // Star, level and grade are written to the object Clone returns, not to currentActorHero,
        // and the preview is built from those edited values. For example, a star-3, level-40 hero
        // previews as star 4 at level 1 and grade 0.
        ActorHero targetActorHero = currentActorHero.Clone() as ActorHero;
        targetActorHero.star = currentActorHero.star + 1;

        targetActorHero.level = 1;
        targetActorHero.grade = 0;

        // The current side uses a plain transform, while the target side goes through
        // TransActorHeroAndChangeAttributes, so only the target's stats reflect the edited star,
        // level and grade.
        _currentVO = HeroHeadVO.TransformActorHeroToHeroHeadVO(currentActorHero);
        _targetVO = HeroHeadVO.TransActorHeroAndChangeAttributes(targetActorHero);

        RefreshCurrentAttribute(_currentVO);
        RefreshTargetAttribute(_targetVO);

        // The article costs come from the current hero's HeroAdvance, i.e. the cost of going from
        // its present star to the next.
        HeroAdvance currentHeroAdvance = currentActorHero.GetHeroAdvance();

        RefreshArticle(currentHeroAdvance);

        // The description is formatted with the new star count, which is the current star plus
        // one.
        _describeText.text = Game.LOC_TEXT("HERO_ADVANCE_CONFIRM_VIEW_01", targetActorHero.star);

    }

    public override void AddListener()
    {
        base.AddListener();

        UIEventTrigger.Get(_backButton).onClick = OnClickBack;
        UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirmBtn;

        // A click sound is bound only to the back button.
        Game.SoundManager.Binder.BindGameObjectClickSound(_backButton.gameObject, "audio_button_cancel");
    }

    #region [Remove Event Listener]
    public override void RemoveListener()
    {
        base.RemoveListener();

    }
    #endregion

    public override void OnExit()
    {
        base.OnExit();
    }

    private void OnClickBack(GameObject go)
    {
        Close(null);
    }

    private void OnClickConfirmBtn(GameObject go)
    {
        // The dialog stays open until AdvanceHero invokes this callback. The callback first closes
        // this dialog and then HeroGrowUpView.
        _viewModel.AdvanceHero(_currentVO.instanceId, () =>
        {
            Close(null);

            Game.ViewManager.CloseView<HeroGrowUpView>();
        });
    }

    private void RefreshCurrentAttribute(HeroHeadVO currentVo)
    {
        _lvValueText.text = currentVo.level.ToString();
        _hpValueText.text = currentVo.hp.value.ToString();
        _atkValueText.text = currentVo.dmg.value.ToString();
        _spdValueText.text = currentVo.speed.value.ToString();
        _defValueText.text = currentVo.defPhy.value.ToString();
        _resValueText.text = currentVo.defMag.value.ToString();
    }

    private void RefreshTargetAttribute(HeroHeadVO targetVo)
    {
        _lvAfterValueText.text = targetVo.level.ToString();
        _hpAfterValueText.text = targetVo.hp.value.ToString();
        _atkAfterValueText.text = targetVo.dmg.value.ToString();
        _spdAfterValueText.text = targetVo.speed.value.ToString();
        _defAfterValueText.text = targetVo.defPhy.value.ToString();
        _resAfterValueText.text = targetVo.defMag.value.ToString();

        // The head icon and star sprite come from the target view object, so the dialog shows the
        // hero as it will look after advancing. The star sprite name is built from the star
        // number; star 4 gives "star_level_4".
        UIUtils.SetSprite(_heroHeadImage, targetVo.headIcon, true, null);
        UIUtils.SetSprite(_starImage, "star_level_" + targetVo.star, false, null);
    }

    private void RefreshArticle(HeroAdvance currentHeroAdvance)
    {
        // Slot 1 shows cost entry [1] and slot 2 shows entry [0], so consumeArticles needs at
        // least two entries. Each text pairs the owned amount with the amount left after paying.
        // Owning 10 and paying 4 gives "10 → 6".
        int articleId1 = currentHeroAdvance.consumeArticles[1].obj;
        int articleAmount1 = currentHeroAdvance.consumeArticles[1].value;

        int articleId2 = currentHeroAdvance.consumeArticles[0].obj;
        int articleAmount2 = currentHeroAdvance.consumeArticles[0].value;

        ActorArticle actorArticle1 = GameData.actor.GetActorArticle(articleId1);
        ActorArticle actorArticle2 = GameData.actor.GetActorArticle(articleId2);

        UIUtils.SetSprite(_articleImage_1, actorArticle1.article.resource.icon1, false, null);
        _articleAmount_1.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFC51DFF> → {1}</color>",actorArticle1.amount, actorArticle1.amount - articleAmount1);

        UIUtils.SetSprite(_articleImage_2, actorArticle2.article.resource.icon1, false, null);
        _articleAmount_2.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFC51DFF> → {1}</color>", actorArticle2.amount, actorArticle2.amount - articleAmount2);
    }
}

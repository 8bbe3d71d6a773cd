/*
 * Drives the hero evolution panel. It shows the selected hero's image and up to two evolution
 * material slots, and lights or greys each slot by whether the player holds enough of that slot's
 * first consumed article. RefresnEvolutionView stores actorHeroId and picks leftEvolution and
 * rightEvolution from the hero's evolutions list. It then calls RefreshConsumeArticle, whose
 * per-side refreshes set _leftEvolution and _rightEvolution. Those flags, plus actorHeroId, then
 * choose the glow and the title style and text. Show opens the panel with id 0, the no-hero state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class HeroEvolutionView : HeroBaseView
{
    UIComponents _uiComponents;

    /// <summary>
    /// A value of 0 means no hero is selected; any other value is looked up through
    /// GameData.actor.GetActorHero.
    /// </summary>
    public long actorHeroId;//当前进化的角色ID

    public GameObject evolutionGlowImage;

    public Image targetHeroImage;
    public GameObject notSelectMaterialObj;

    UIButton _helpButton;
    UIText _evolutionTitleText;

    public GameObject leftObj;//左侧素材
    public GameObject rightObj;

    public GameObject leftSelect;//选中框
    public GameObject rightSelect;

    public GameObject evolutionConfirmObj;

    public Image leftMaterialImage;
    public Image rightMaterialImage;
    /// <summary>
    /// Holds the hero's first evolution entry. It is null when no hero is selected or when the
    /// evolutions list has neither 1 nor 2 entries.
    /// </summary>
    public HeroEvolution leftEvolution;//高级进化素材
    public HeroEvolution rightEvolution;
    /// <summary>
    /// True only when the held amount of the side's first consume article is at least the required
    /// value. RefreshLeftArticle and RefreshRightArticle recompute these flags on every refresh.
    /// </summary>
    private bool _leftEvolution;//是否可以进化
    private bool _rightEvolution;

    public HeroEvolutionView(UIComponents uiComponents) : base(uiComponents)
    {

        _uiComponents = uiComponents;


        // The view type is set before InitComponent runs.
        heroViewType = HeroViewType.evolution;//界面类型

        InitComponent();

    }
    //初始化组件
    void InitComponent()
    {
        // These indices must match the order of the prefab's lists: objs 0 to 5, images 0 to 2,
        // texts 0 and buttons 0.
        leftObj = uiComponents.objs[0];//左侧素材
        rightObj = uiComponents.objs[1];

        leftSelect = uiComponents.objs[2];//选中框
        rightSelect = uiComponents.objs[3];

        evolutionGlowImage = uiComponents.objs[4];

        evolutionConfirmObj = uiComponents.objs[5];

        leftMaterialImage = uiComponents.images[0];
        rightMaterialImage = uiComponents.images[1];
        targetHeroImage = uiComponents.images[2];

        _evolutionTitleText = uiComponents.texts[0] as UIText;
        // RefreshConsumeArticle later replaces this title text and sets its style.
        _evolutionTitleText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_26");


        _helpButton = uiComponents.buttons[0] as UIButton;
    }


    /* 显示 */
    public override void Show()
    {
        base.Show();
        // Passing 0 opens the panel with the target image, glow and both material slots hidden,
        // and the title set to key MAIN_HERO_VIEW_28.
        RefresnEvolutionView(0);
    }

    public override void Hide()
    {
        base.Hide();
    }

    /* 刷新进化界面 */
    public void RefresnEvolutionView(long actorHeroId)
    {
        // The id is stored before branching because RefreshConsumeArticle reads this field to
        // choose the title.
        this.actorHeroId = actorHeroId;

        //当actorHeroId不为0时代表当前选择了英雄   表现将与未选择英雄时不一致
        if (actorHeroId != 0)
        {
            ActorHero actorHero = GameData.actor.GetActorHero(actorHeroId);
            //主图片赋值
            UIUtils.SetOnceSprite(targetHeroImage, actorHero.GetHero().resource.icon1, () =>
            {
                targetHeroImage.GetComponent<TextureMask>().SetImage(targetHeroImage);
                targetHeroImage.SetNativeSize();
                targetHeroImage.gameObject.SetActive(true);
            });

            // One entry fills only the left slot and two fill both. Zero entries, or three or
            // more, leave both null, so both slots hide; for example, a list of 3 shows no
            // material.
            List<HeroEvolution> heroEvolutionList = actorHero.GetHero().evolutions;
            //刷新进化条件
            if (heroEvolutionList.Count == 1)
            {
                leftEvolution = heroEvolutionList[0];
                rightEvolution = null;
            }
            else if (heroEvolutionList.Count == 2)
            {
                leftEvolution = heroEvolutionList[0];
                rightEvolution = heroEvolutionList[1];
            }
            else
            {
                leftEvolution = null;
                rightEvolution = null;
            }
        }
        else//当actorHeroId=0时代表当前未选择任何英雄
        {
            // This is the no-hero state. Flags are cleared here, and the per-side refreshes also
            // clear them because both evolutions are null.
            targetHeroImage.gameObject.SetActive(false);
            evolutionGlowImage.SetActive(false);
            leftObj.gameObject.SetActive(false);
            rightObj.gameObject.SetActive(false);
            leftEvolution = null;
            rightEvolution = null;
            _leftEvolution = false;
            _rightEvolution = false;
        }

        //刷新消耗物品
        RefreshConsumeArticle();
    }

    /* 刷新消耗物品 */
    void RefreshConsumeArticle()
    {
        // Both side refreshes must run first, because the check below reads the flags they set.
        RefreshLeftArticle();
        RefreshRightArticle();
        // If either side is affordable, the glow shows with title key 26; if neither is, the glow
        // hides and key 27 gets the other style.
        if (_leftEvolution || _rightEvolution)
        {
            evolutionGlowImage.SetActive(true);
            _evolutionTitleText.StyleName = "1_36_C001_4_C005";
            _evolutionTitleText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_26");
        }
        else
        {
            evolutionGlowImage.SetActive(false);
            _evolutionTitleText.StyleName = "1_36_C020_4_C005";
            _evolutionTitleText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_27");
        }
        // With no hero, this override replaces whatever title the branch above chose and shows key
        // 28.
        if (actorHeroId == 0)
        {
            _evolutionTitleText.StyleName = "1_36_C001_4_C005";
            _evolutionTitleText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_28");
        }
    }

    //刷新左侧进化材料信息
    void RefreshLeftArticle()
    {
        // Only consumeArticles[0] is checked. For example, a value of 5 with an amount of 3 is not
        // affordable, while an amount of 5 is, because the test is <=.
        if (leftEvolution != null)
        {
            ActorArticle act = GameData.actor.GetActorArticle(leftEvolution.consumeArticles[0].obj);
            int consumeValue = leftEvolution.consumeArticles[0].value;
            if (act != null)
            {
                UIUtils.SetSprite(leftMaterialImage, act.article.resource.icon1);
                if (consumeValue <= act.amount)
                {
                    _leftEvolution = true;
                }
                else
                {
                    _leftEvolution = false;
                }
            }
            else
            {
                // When the player holds none of the article, its icon comes from
                // DataHelper.GetArticle and the side is marked not affordable.
                Article article = DataHelper.GetArticle(leftEvolution.consumeArticles[0].obj);
                UIUtils.SetSprite(leftMaterialImage, article.resource.icon1);
                _leftEvolution = false;
            }

            // An affordable side shows its selection frame and an un-greyed icon; otherwise the
            // frame hides and the icon is greyed.
            if (_leftEvolution)
            {
                leftSelect.gameObject.SetActive(true);
                UIUtils.UnGreyImage(leftMaterialImage);
            }
            else
            {
                leftSelect.gameObject.SetActive(false);
                UIUtils.GreyImage(leftMaterialImage);
            }
            // The slot is shown whenever an evolution entry exists, even when it is not
            // affordable.
            leftObj.gameObject.SetActive(true);
        }
        else
        {
            // The flag is cleared so RefreshConsumeArticle never sees a stale true.
            leftObj.gameObject.SetActive(false);
            _leftEvolution = false;
        }
    }

    //刷新右侧进化材料信息
    void RefreshRightArticle()
    {
        // Mirrors RefreshLeftArticle for rightEvolution, rightMaterialImage and rightSelect.
        if (rightEvolution != null)
        {
            ActorArticle act = GameData.actor.GetActorArticle(rightEvolution.consumeArticles[0].obj);
            int consumeValue = rightEvolution.consumeArticles[0].value;
            if (act != null)
            {
                UIUtils.SetSprite(rightMaterialImage, act.article.resource.icon1);
                if (consumeValue <= act.amount)
                {
                    _rightEvolution = true;
                }
                else
                {
                    _rightEvolution = false;
                }
            }
            else
            {
                Article article = DataHelper.GetArticle(rightEvolution.consumeArticles[0].obj);
                UIUtils.SetSprite(rightMaterialImage, article.resource.icon1);
                _rightEvolution = false;
            }

            if (_rightEvolution)
            {
                rightSelect.gameObject.SetActive(true);
                UIUtils.UnGreyImage(rightMaterialImage);
            }
            else
            {
                rightSelect.gameObject.SetActive(false);
                UIUtils.GreyImage(rightMaterialImage);
            }
            rightObj.gameObject.SetActive(true);
        }
        else
        {
            rightObj.gameObject.SetActive(false);
            _rightEvolution = false;
        }
    }

    void OnClickEvolutionSlot(GameObject go)
    {
        HeroHeadSlot slot = go.GetComponent<HeroHeadSlot>();

        // The click ends in RefreshConsumer.
        RefreshConsumer();
    }

    //刷新消耗者
    void RefreshConsumer()
    {
        // This stays false, so RefreshConfirmButton is always called with false from here.
        var canEvolution = false;//升级按钮置灰状态

        // The target hero image is shown whatever the slot state is.
        targetHeroImage.gameObject.SetActive(true);
        RefreshConfirmButton(canEvolution);
    }

    //进化按钮刷新状态
    void RefreshConfirmButton(bool isCanEvolution)
    {
    }

    public void EvolutionCallBack()
    {
    }
}

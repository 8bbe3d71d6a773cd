/*
 * Shows the heroes that can be merged into a given target and forwards the chosen one to a second
 * confirmation view. OnEnter takes the target's instance id from data, asks the main hero view
 * model for the matching hero list, fills a pooled list of rows, and selects the first row by
 * default. Clicking a row moves the highlight and refreshes the info group, while long-clicking
 * opens the hero detail view. Confirm works only while the selected hero is not locked; it opens
 * MergeConfirmView with the selected row's data and the target id, then closes this dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroMergeConfirmView : Dialog
{
    public const string UI_RES_NAME = "HeroMergeConfirmPanel";

    /// <summary>
    /// Row pool under the scroll content. It only grows and surplus rows are hidden, so index 0 is
    /// the first bound row whenever the list is non-empty.
    /// </summary>
    private readonly List<HeroHeadItem> _heroHeadItemList = new List<HeroHeadItem>();

    private UIButton _returnBtn; //返回按钮
    private UIButton _confirmBtn; //确定按钮
    private UIText _titleText;
    private UIText _describeText;
    private ScrollRect _scrollView;

    private BattleRoleHeadInfoGroup _heroInfoGroup;

    /// <summary>
    /// Highlighted row. SetClickHeroHeadBG, RefreshHeroInfoPanel and the confirm handler
    /// dereference it, so OnEnter sets it before any of them can run.
    /// </summary>
    private HeroHeadItem _currentSelectHeroHeadItem;
    private MainHeroViewModel _viewModel;

    private long _targetHeroId;
    private List<HeroHeadVO> _currentHeroList;

    public HeroMergeConfirmView()
    {
    }

    public override void Init()
    {
        base.Init();
        dispose = true;

        InitComponent();
        InitStaticalLabels();

        _viewModel = Game.ViewModelManager.mainHeroViewModel;
    }

    private void InitComponent()
    {
        _returnBtn = uiComponents.buttons[0] as UIButton;
        _confirmBtn = uiComponents.buttons[1] as UIButton;
        _titleText = uiComponents.texts[0] as UIText;
        _describeText = uiComponents.texts[1] as UIText;
        _scrollView = uiComponents.scrollRects[0];

        _heroInfoGroup = uiComponents.objs[0].AddComponent<BattleRoleHeadInfoGroup>();
        _heroInfoGroup.Initialize();
    }

    private void InitStaticalLabels()
    {
        _returnBtn.buttonText.text = Game.LOC_TEXT("BTN_04");
        _confirmBtn.buttonText.text = Game.LOC_TEXT("BTN_01");
        // The title and description are fixed here; RefreshHeroInfoPanel does not change them.
        _titleText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_24");
        // Literal backslash-n pairs in the localized string are turned into real line breaks.
        _describeText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_25").Replace("\\n", "\n");
    }

    public override void OnEnter()
    {
        base.OnEnter();

        if (data != null)
        {
            // data is unboxed straight to long, so callers must pass the target instance id boxed
            // as a long.
            _targetHeroId = (long) data;
            _currentHeroList = _viewModel.FilterMergeHeroDataById(_targetHeroId);
            if (_currentHeroList != null)
            {
                // This also clears any previous selection, so the default selection below has to
                // come after it.
                RefreshHeroListView(_currentHeroList);
            }

            // The first pooled row is selected by default, so this is done only when at least one
            // row exists.
            if (_currentHeroList != null && _currentHeroList.Count > 0)
            {
                _currentSelectHeroHeadItem = _heroHeadItemList[0];
                _currentSelectHeroHeadItem.isClick = true;
                RefreshHeroInfoPanel();
            }

            // With an empty or missing list no row is selected, so this greys out confirm.
            RefreshButton();
        }
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_returnBtn).onClick = OnClickReturnButton;
        UIEventTrigger.Get(_confirmBtn).onClick = OnClickConfirmButton;
        //绑定界面点击音效
        Game.SoundManager.Binder.BindGameObjectClickSound(_returnBtn.gameObject, "audio_button_cancel");
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_returnBtn).onClick = null;
        UIEventTrigger.Get(_confirmBtn).onClick = null;
    }

    private void OnClickReturnButton(GameObject go)
    {
        Close();
    }

    private void OnClickConfirmButton(GameObject go)
    {
        // The payload is an object array with the selected row's HeroHeadVO first and the target
        // id second.
        Game.ViewManager.ShowView<MergeConfirmView>(new object[] { _currentSelectHeroHeadItem.heroHeadVO, _targetHeroId });
        Close();
    }

    public override void OnExit()
    {
        base.OnExit();
        _heroInfoGroup.Clean();
        GameUtil.CleanHeroHeadWeaponSprites(gameObject);
    }

    public void RefreshHeroListView(List<HeroHeadVO> datas)
    {
        // Setting 1 scrolls the list to the top before rows are rebound.
        _scrollView.verticalNormalizedPosition = 1;
        RefreshHeroList(datas);

        // The old highlight is dropped after rebinding because the same pooled row may now show a
        // different hero.
        if (_currentSelectHeroHeadItem != null)
        {
            _currentSelectHeroHeadItem.isClick = false;
            _currentSelectHeroHeadItem = null;
        }
    }

    public void RefreshHeroList(List<HeroHeadVO> datas)
    {
        // 实例化列表数量
        while (_heroHeadItemList.Count < datas.Count)
        {
            // Only the shortfall is created, so the enclosing while runs once; for example, 4
            // items with 1 pooled row create 3.
            var generateNum = datas.Count - _heroHeadItemList.Count;
            for (var j = 0; j < generateNum; j++)
            {
                var heroHeadItem = PrefabUtils.Instantial<HeroHeadItem>("HeroHead");
                heroHeadItem.Initialize();
                heroHeadItem.transform.SetParent(_scrollView.content, false);
                // New rows start hidden at 90% scale, with tap and long-press routed through the
                // scroll-aware trigger.
                heroHeadItem.transform.localScale = Vector3.one * 0.9f;
                UIEventTriggerInScrollRect.Get(heroHeadItem).onClick = OnClickHeroHeadItem;
                UIEventTriggerInScrollRect.Get(heroHeadItem).onLongClick = OnLongClickHeroHeadItem;
                heroHeadItem.gameObject.SetActive(false);

                _heroHeadItemList.Add(heroHeadItem);

                if (heroHeadItem.GetComponent<UIButton>() == null)
                {
                    heroHeadItem.gameObject.AddComponent<UIButton>();
                }
            }
        }

        // 将数据设置至列表
        for (int i = 0; i < _heroHeadItemList.Count; i++)
        {
            // Unlike the choose dialog, no row is highlighted here; selection is handled by
            // OnEnter and by clicks. Surplus rows are hidden with their heroHeadVO cleared, for
            // example rows 4 and 5 when 4 items fill 6 rows.
            if (i < datas.Count)
            {
                _heroHeadItemList[i].UpdateHeroHead(datas[i], 1);
                _heroHeadItemList[i].gameObject.SetActive(true);

                if (_heroHeadItemList[i].GetComponent<UIButton>() != null)
                {
                    UIButton btn = _heroHeadItemList[i].GetComponent<UIButton>();
                    btn.touchedScale = 1.03f;
                }
            }
            else
            {
                _heroHeadItemList[i].heroHeadVO = null;
                _heroHeadItemList[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnLongClickHeroHeadItem(GameObject go)
    {
        var heroHeadItem = go.GetComponent<HeroHeadItem>();

        // Opens the detail view for the long-pressed hero without changing the selection.
        var actorHero = GameData.actor.GetActorHero(heroHeadItem.heroHeadVO.instanceId);
        var figureVO = FigureVO.TransformActorHero(actorHero);

        var param = new Tuple<FigureVO, int>(figureVO, 1);

        Game.ViewManager.ShowView<HeroDetailView>(param);
    }

    private void OnClickHeroHeadItem(GameObject go)
    {
        var heroHeadItem = go.GetComponent<HeroHeadItem>();
        SetClickHeroHeadBG(heroHeadItem);
        // Re-evaluates confirm after the selection moves to the tapped row.
        RefreshButton();
    }

    /// <summary>
    /// 刷新按钮显示
    /// </summary>
    private void RefreshButton()
    {
        // Confirm is enabled only for a selected, unlocked hero. Otherwise the trigger is disabled
        // and every graphic on the button, inactive children included, is darkened.
        if (_currentSelectHeroHeadItem != null && !_currentSelectHeroHeadItem.heroHeadVO.locked)
        {
            if (_confirmBtn.GetComponent<UIEventTrigger>() != null)
                _confirmBtn.GetComponent<UIEventTrigger>().enabled = true;

            foreach (MaskableGraphic graphic in _confirmBtn.GetComponentsInChildren<MaskableGraphic>(true))
            {
                UIUtils.UnGreyImage(graphic);
            }
        }
        else
        {
            if (_confirmBtn.GetComponent<UIEventTrigger>() != null)
                _confirmBtn.GetComponent<UIEventTrigger>().enabled = false;

            foreach (MaskableGraphic graphic in _confirmBtn.GetComponentsInChildren<MaskableGraphic>(true))
            {
                UIUtils.DarkImage(graphic);
            }
        }
    }

    /// <summary>
    /// 设置点击Hero项
    /// </summary>
    private void SetClickHeroHeadBG(HeroHeadItem heroHeadItem)
    {
        // 判断相同项，不刷新
        if (_currentSelectHeroHeadItem == heroHeadItem)
        {
            return;
        }

        // 重置当前选择项
        _currentSelectHeroHeadItem.isClick = false;

        // 需要选中的项
        heroHeadItem.isClick = true;

        // 更新当前选择项
        _currentSelectHeroHeadItem = heroHeadItem;

        RefreshHeroInfoPanel();
    }

    public void RefreshHeroInfoPanel()
    {
        // Builds a RoleVO from the selected hero's actor data and shows it in the info group; the
        // title stays fixed.
        var heroId = _currentSelectHeroHeadItem.heroHeadVO.instanceId;
        var hero = GameData.actor.GetActorHero(heroId);
        var vo = RoleVO.Initialize(hero);
        _heroInfoGroup.ShowRoleInfoInUI(vo);
    }
}

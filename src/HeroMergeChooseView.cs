/*
 * Lets the player pick one hero to be consumed in a merge and hands that hero's instance id back
 * to the caller. The caller passes a four-part tuple through data. OnEnter unpacks it, fills a
 * pooled list of hero head rows, and preselects the row whose instance id equals the passed
 * selection. Clicking a row moves the highlight, records the consumed id and shows the hero's info
 * and name, while long-clicking opens the hero detail view. Confirm works only while the selected
 * row's hero is not locked, and it passes the consumed id to the callback before closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroMergeChooseView : Dialog
{
    public const string UI_RES_NAME = "HeroMergeChoosePanel";

    /// <summary>
    /// Pool of row items parented under the scroll content. It only grows, and rows beyond the
    /// current data are hidden rather than destroyed.
    /// </summary>
    private readonly List<HeroHeadItem> _heroHeadItemList = new List<HeroHeadItem>();

    private UIButton _returnBtn;

    private UIButton _confirmBtn;

    private UIText _titleText;

    private UIText _describeText;

    private ScrollRect _scrollView;

    private BattleRoleHeadInfoGroup _heroInfoGroup;

    /// <summary>
    /// Row currently highlighted. RefreshButton and RefreshHeroInfoPanel read its heroHeadVO, so it
    /// must point at a row that has data bound.
    /// </summary>
    private HeroHeadItem _currentSelectHeroHeadItem;

    private MainHeroViewModel _viewModel;

    //选中的将领instanceId
    private long _selectId;

    //目标将领instanceId
    private long _targetHeroId;

    //被消耗掉的将领instanceid
    private long _consumeHeroId;

    private List<HeroHeadVO> _currentHeroList;

    /// <summary>
    /// Receives the consumed hero's instance id when confirm is pressed.
    /// </summary>
    private Action<long> _chooseCallback;

    public HeroMergeChooseView()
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

    /// <summary>
    /// The index slots must match how the panel's uiComponents lists are ordered: button 0 is
    /// return, button 1 is confirm, text 0 is the title, text 1 is the description, and obj 0 hosts
    /// the hero info group.
    /// </summary>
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
        // The title starts empty and is filled with the selected hero's name by
        // RefreshHeroInfoPanel.
        _titleText.text = string.Empty;
        _describeText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_24");
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Without data nothing is unpacked or refreshed, so the list and the button keep their
        // previous state.
        if (data != null)
        {
            // Tuple fields: First is the target hero, Second is the hero to preselect, Third is
            // the callback, and Fourth is the rows to show.
            var tuple = data as Tuple<long, long, Action<long>, List<HeroHeadVO>>;
            _targetHeroId = tuple.First;
            _selectId = tuple.Second;
            _chooseCallback = tuple.Third;
            _currentHeroList = tuple.Fourth;

            if (_currentHeroList != null)
            {
                // This must run before the visibility check below, because RefreshHeroList sets
                // the current selection from _selectId.
                RefreshHeroListView(_currentHeroList);
            }

            // 如果存在当前选中项 则显示，否则隐藏
            if (_currentSelectHeroHeadItem != null)
            {
                RefreshHeroInfoPanel();
                _heroInfoGroup.gameObject.SetActive(true);
                _describeText.gameObject.SetActive(false);
            }
            else
            {
                _heroInfoGroup.gameObject.SetActive(false);
                _describeText.gameObject.SetActive(true);
            }

            // Greys out or enables confirm according to the selection just resolved.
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
        // _consumeHeroId is assigned by a click in SetClickHeroHeadBG or by a row preselected
        // through _selectId in RefreshHeroList.
        _chooseCallback.SafeInvoke(_consumeHeroId);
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
        // Scrolls to the top before repopulating; in a ScrollRect, 1 is the top edge.
        _scrollView.verticalNormalizedPosition = 1;
        RefreshHeroList(datas);
    }

    public void RefreshHeroList(List<HeroHeadVO> datas)
    {
        // 实例化列表数量
        while (_heroHeadItemList.Count < datas.Count)
        {
            var generateNum = datas.Count - _heroHeadItemList.Count;
            for (var j = 0; j < generateNum; j++)
            {
                var heroHeadItem = PrefabUtils.Instantial<HeroHeadItem>("HeroHead");
                heroHeadItem.Initialize();
                heroHeadItem.transform.SetParent(_scrollView.content, false);
                // New rows start inactive at 90% scale, with click and long-click routed through
                // the scroll-aware trigger. They are shown only when data is bound below.
                heroHeadItem.transform.localScale = Vector3.one * 0.9f;
                UIEventTriggerInScrollRect.Get(heroHeadItem).onClick = OnClickHeroHeadItem;
                UIEventTriggerInScrollRect.Get(heroHeadItem).onLongClick = OnLongClickHeroHeadItem;
                heroHeadItem.gameObject.SetActive(false);

                _heroHeadItemList.Add(heroHeadItem);

                // A UIButton is added if missing so the binding loop can set its touch scale.
                if (heroHeadItem.GetComponent<UIButton>() == null)
                {
                    heroHeadItem.gameObject.AddComponent<UIButton>();
                }
            }
        }

        // 将数据设置至列表
        for (int i = 0; i < _heroHeadItemList.Count; i++)
        {
            // Rows 0 to datas.Count-1 get data. With 7 pooled rows and 5 items, rows 5 and 6 are
            // hidden and their heroHeadVO is cleared.
            if (i < datas.Count)
            {
                _heroHeadItemList[i].UpdateHeroHead(datas[i], 1);
                _heroHeadItemList[i].gameObject.SetActive(true);

                // Matching the preselected instance id highlights this row, makes it current and
                // records it as the consumed hero, so confirm works without a click. Every other
                // row is unhighlighted.
                if (_heroHeadItemList[i].heroHeadVO.instanceId == _selectId)
                {
                    _heroHeadItemList[i].isClick = true;
                    _currentSelectHeroHeadItem = _heroHeadItemList[i];
                    _consumeHeroId = _selectId;
                }
                else
                {
                    _heroHeadItemList[i].isClick = false;
                }
                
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

    /// <summary>
    /// Looks up the actor hero behind the row and opens HeroDetailView with it. The selection is
    /// not changed.
    /// </summary>
    private void OnLongClickHeroHeadItem(GameObject go)
    {
        var heroHeadItem = go.GetComponent<HeroHeadItem>();

        var actorHero = GameData.actor.GetActorHero(heroHeadItem.heroHeadVO.instanceId);
        var figureVO = FigureVO.TransformActorHero(actorHero);

        var param = new Tuple<FigureVO, int>(figureVO, 1);

        Game.ViewManager.ShowView<HeroDetailView>(param);
    }

    /// <summary>
    /// A tap changes the selection and then re-evaluates the confirm button.
    /// </summary>
    private void OnClickHeroHeadItem(GameObject go)
    {
        var heroHeadItem = go.GetComponent<HeroHeadItem>();
        SetClickHeroHeadBG(heroHeadItem);
        RefreshButton();
    }

    /// <summary>
    /// 刷新按钮显示
    /// </summary>
    private void RefreshButton()
    {
        // Confirm is enabled only for a selected, unlocked hero. Otherwise its trigger is disabled
        // and every graphic on it, inactive children included, is darkened.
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
        if (_currentSelectHeroHeadItem != null)
        {
            // 取消选中
            _currentSelectHeroHeadItem.isClick = false;
        }

        // 需要选中的项
        heroHeadItem.isClick = true;

        // 更新当前选择项
        _currentSelectHeroHeadItem = heroHeadItem;

        // This is the id the callback receives on confirm.
        _consumeHeroId = _currentSelectHeroHeadItem.heroHeadVO.instanceId;

        RefreshHeroInfoPanel();
    }

    /// <summary>
    /// Reveals the info group in place of the description, then builds a RoleVO from the selected
    /// hero's actor data to fill the group and the title.
    /// </summary>
    public void RefreshHeroInfoPanel()
    {
        if (_currentSelectHeroHeadItem != null)
        {
            _heroInfoGroup.gameObject.SetActive(true);
            _describeText.gameObject.SetActive(false);
        }

        var heroId = _currentSelectHeroHeadItem.heroHeadVO.instanceId;
        var hero = GameData.actor.GetActorHero(heroId);
        var vo = RoleVO.Initialize(hero);
        _heroInfoGroup.ShowRoleInfoInUI(vo);
        _titleText.text = vo.name;
    }
}

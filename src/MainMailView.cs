/*
 * Shows the player's mail as paged lists. The view model supplies mail groups, the left and right
 * buttons cycle through them with a slide animation, and the current page fills a table view built
 * from a cloned item template. OnEnter builds one indicator dot per group and starts at page 0.
 * RefreshMailView then makes the page at _currentIndex current and updates the claim button, the
 * dots, the title, the empty notice and the table's row source. The view model's RefreshMailView
 * event re-runs that refresh while listeners are attached.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainMailView : Dialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "MainMailPanel";

    private UIText _titleText;
    private UIText _notHaveMailText;
    private UIButton _backBtn;
    private UIButton _claimAllBtn;
    private UIButton _leftButton;
    private UIButton _rightButton;

    private TableView _tableView;
    private ScrollRect _scrollView;

    /// <summary>
    /// Hidden template cell: it is reparented under the view itself and cloned into the scroll
    /// content for each new row.
    /// </summary>
    private MailItem _mailItem;

    private GameObject _pointLayout;
    private GameObject _pointObj;
    private GameObject _bg;
    private GameObject _notHaveMail;
    /// <summary>
    /// Page indicator dots keyed by page index. CreateTeamPoint sets key 0 to _pointObj itself and
    /// later keys to its clones, added in order, so keys stay contiguous from 0.
    /// </summary>
    private Dictionary<int, GameObject> _pointDic = new Dictionary<int, GameObject>();

    private MainMailViewModel _viewModel;
    
    /// <summary>
    /// Per-page mail lists taken from the view model on entry; _currentIndex selects one and
    /// _currentActorMails holds it.
    /// </summary>
    private List<List<ActorMail>> _actorMailGroups;
    private List<ActorMail> _currentActorMails; 
    private int _currentIndex;
    /// <summary>
    /// Row count given to the table. It is captured in RefreshMailView together with
    /// _currentActorMails, so both describe the same page.
    /// </summary>
    private int _count;
    public override void Init()
    {
        base.Init();
        InitComponent();
        _viewModel = Game.ViewModelManager.mainMailViewModel;
    }

    private void InitComponent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _notHaveMailText = uiComponents.texts[1] as UIText;
        _notHaveMailText.text = Game.LOC_TEXT("MAIL_VIEW_03");
        _backBtn = uiComponents.buttons[0] as UIButton;
        _claimAllBtn = uiComponents.buttons[1] as UIButton;
        _leftButton = uiComponents.buttons[2] as UIButton;
        _rightButton = uiComponents.buttons[3] as UIButton;
        _scrollView = uiComponents.scrollRects[0];
        _tableView = _scrollView.GetComponent<TableView>();
        
        _pointLayout = uiComponents.objs[0];
        _pointObj = uiComponents.objs[1];
        // Adds the MailItem behaviour to the template object at runtime, so clones made from it
        // carry the component too.
        _mailItem = uiComponents.objs[2].AddComponent<MailItem>();
        _mailItem.InitComponent();
        _bg = uiComponents.objs[3];
        _notHaveMail = uiComponents.objs[4];
        
        // Hides the template and moves it out of its layout so it never shows as a row; only its
        // clones are activated.
        _mailItem.gameObject.SetActive(false);
        _mailItem.transform.SetParent(transform,false);
        _backBtn.buttonText.text = Game.LOC_TEXT("BTN_04");
        _claimAllBtn.buttonText.text = Game.LOC_TEXT("BTN_56");
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Game.DDNAManager.SendGameFlow("open_mail", string.Empty, string.Empty, string.Empty, string.Empty);
        _actorMailGroups = _viewModel.actorMailGroups;
        // Dots are built before the index is reset, so that RefreshMailView can highlight dot 0.
        CreateTeamPoint(_actorMailGroups.Count);
        _currentIndex = 0;   
        
        RefreshMailView();
    }

    /// <summary>
    /// Reuses existing dots and clones _pointObj only for indices not present yet. For example, 3
    /// groups on first entry clone dots 1 and 2; re-entering with 2 groups clones none, hides every
    /// dot, then shows 0 and 1, so dot 2 stays hidden.
    /// </summary>
    private void CreateTeamPoint(int taskTypeCount)
    {
        _pointDic[0] = _pointObj;
        if (taskTypeCount == 0)
        {
            _pointDic[0].gameObject.SetActive(false);
            return;
        }
        for (int i = 1; i < taskTypeCount; i++)
        {
            // Because keys are contiguous from 0, Count is the first missing index.
            if (i >= _pointDic.Count)
            {
                GameObject go = Instantiate(_pointObj, _pointLayout.transform, false);
                _pointDic.Add(i, go);
            }
        }

        foreach (var keyPair in _pointDic)
        {
            // Only dots that have a child are touched; that child is the highlight marker
            // RefreshPoint switches on.
            if (keyPair.Value.transform.childCount != 0)
            {
                keyPair.Value.gameObject.SetActive(false);
                keyPair.Value.transform.GetChild(0).gameObject.SetActive(false);   
            }
        }

        for (int i = 0; i < taskTypeCount; i++)
        {
            GameObject go;
            if (_pointDic.TryGetValue(i, out go))
            {
                go.SetActive(true);
            }
        }
    }

    private void RefreshMailView()
    {
        // _currentIndex must already lie inside _actorMailGroups; the left and right handlers wrap
        // it before the refresh runs.
        _currentActorMails = _actorMailGroups[_currentIndex];
        RefreshClaimButton();
        RefreshPoint(_currentIndex);
        RefreshTitle();
        
        Log.Debug("showMailData:", JSON.Encode(_currentActorMails));
        
        if (_currentActorMails.Count == 0)
        {
            _notHaveMail.SetActive(true);
        }
        else
        {
            _notHaveMail.SetActive(false);
        }

        _count = _currentActorMails.Count;
        // Assigned last, so when the table asks this data source for rows, _count and
        // _currentActorMails already describe the new page.
        _tableView.dataSource = this;
    }
    
    /// <summary>
    /// Scans every mail in the view model, not only the current page. One mail with
    /// attachmentStatus 1 enables the trigger and un-greys every graphic under the button, inactive
    /// ones included; otherwise the trigger is disabled and the graphics are darkened.
    /// </summary>
    private void RefreshClaimButton()
    {
        bool active = false;

        for (int i = 0; i < _viewModel.actorMails.Count; i++)
        {
            ActorMail mail = _viewModel.actorMails[i];
            if (mail.attachmentStatus == 1)
            {
                active = true;
                break;
            }
        }

        if (active)
        {
            if (_claimAllBtn.GetComponent<UIEventTrigger>() != null)
            {
                _claimAllBtn.GetComponent<UIEventTrigger>().enabled = true;
            }
   
            MaskableGraphic[] mgArr = _claimAllBtn.GetComponentsInChildren<MaskableGraphic>(true);
            foreach (MaskableGraphic mg in mgArr)
            {
                UIUtils.UnGreyImage(mg);
            }
        }
        else
        {
            if (_claimAllBtn.GetComponent<UIEventTrigger>() != null)
            {
                _claimAllBtn.GetComponent<UIEventTrigger>().enabled = false;
            }
            
            MaskableGraphic[] mgArr = _claimAllBtn.GetComponentsInChildren<MaskableGraphic>(true);
            foreach (MaskableGraphic mg in mgArr)
            {
                UIUtils.DarkImage(mg);
            }
        }
    }

    /// <summary>
    /// Titles exist only for pages 0 and 1; any other index leaves the previous title text in
    /// place.
    /// </summary>
    private void RefreshTitle()
    {
        if (_currentIndex == 0)
        {
            _titleText.text = Game.LOC_TEXT("MAIL_VIEW_01");
        }
        else if (_currentIndex == 1)
        {
            _titleText.text = Game.LOC_TEXT("MAIL_VIEW_02");
        }
    }
    
    /// <summary>
    /// The first child of each dot is its highlight, and only the dot whose key equals index gets
    /// it turned on.
    /// </summary>
    private void RefreshPoint(int index)
    {
        foreach (var keyPair in _pointDic)
        {
            if (keyPair.Key == index)
            {
                keyPair.Value.transform.GetChild(0).gameObject.SetActive(true);   
            }
            else
            {
                keyPair.Value.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_backBtn).onClick = OnClickBack;
        Game.SoundManager.Binder.BindGameObjectClickSound(_backBtn.gameObject, "audio_button_cancel");
        UIEventTrigger.Get(_claimAllBtn).onClick = OnClickClaim;
        UIEventTrigger.Get(_leftButton).onClick = OnClickLeft;
        UIEventTrigger.Get(_rightButton).onClick = OnClickRight;
        // RefreshMailView is subscribed here and removed in RemoveListener. The left and
        // right handlers stay assigned.
        _viewModel.RefreshMailView += RefreshMailView;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_backBtn).onClick = null;
        UIEventTrigger.Get(_claimAllBtn).onClick = null;
        _viewModel.RefreshMailView -= RefreshMailView;
    }
    
    private void OnClickBack(GameObject go)
    {
        Close(null);
    }

    /// <summary>
    /// Shows the awards as a confirmation first. Only the dialog's blue button calls
    /// PickAllAttachments, whose completion closes that dialog and opens the success view.
    /// </summary>
    private void OnClickClaim(GameObject go)
    {
        List<MailAwardVO> awardVos = _viewModel.GetAllAttachmentAwards();
        Game.ViewManager.ShowView<ClaimAllRewardView>(awardVos).SetBlueBtnHandler(() =>
        {
            _viewModel.PickAllAttachments(delegate
            {
                Game.ViewManager.CloseView<ClaimAllRewardView>();
                Game.ViewManager.ShowView<ClaimSuccessView>();
            });
        });
    }
    
    /// <summary>
    /// Wraps around: with 3 groups, index 0 becomes 2.
    /// </summary>
    private void OnClickLeft(GameObject go)
    {
        if (_currentIndex <= 0)
        {
            _currentIndex = _actorMailGroups.Count - 1;
        }
        else
        {
            _currentIndex--;
        }
        // Direction 1 slides the content out to the right, and the refresh waits until the
        // slide-out finishes.
        MoveAnimation(1, RefreshMailView);
    }
    
    private void OnClickRight(GameObject go)
    {
        // Wraps from the last page back to 0, mirroring OnClickLeft.
        if (_currentIndex >= _actorMailGroups.Count - 1)
        {
            _currentIndex = 0;
        }
        else
        {
            _currentIndex++;
        }
        MoveAnimation(-1, RefreshMailView);
    }

    /// <summary>
    /// Slides the background off screen by Screen.width plus 350 over 0.2 s. Its completion
    /// callback swaps the content and jumps it to the opposite side, and it then slides back to 0
    /// over another 0.2 s. With a 1080-pixel screen and direction 1, it goes to x 1430, reappears
    /// at -1430 and returns to 0. The title follows the same path 0.04 s later without running the
    /// callback.
    /// </summary>
    private void MoveAnimation(int direction, System.Action callBack)
    {
        RectTransform bgRect = _bg.GetComponent<RectTransform>();
        RectTransform titleRect = _titleText.GetComponent<RectTransform>();
        float moveDistance = Screen.width + 350;
        Sequence mainMailSequence = DOTween.Sequence();
        var moveTime = 0.2f;
        mainMailSequence
            .Insert(0, bgRect.DOAnchorPosX(direction * moveDistance, moveTime).OnComplete(() =>
            {
                // The page refresh happens here, while the background is off screen, so the old
                // rows are swapped out of view.
                callBack();
                bgRect.gameObject.SetActive(false);
                bgRect.anchoredPosition = new Vector2(-direction * moveDistance, bgRect.anchoredPosition.y);
                bgRect.gameObject.SetActive(true);
            }))
            .Insert(moveTime, bgRect.DOAnchorPosX(0, moveTime));
        
        mainMailSequence
            .Insert(0.04f, titleRect.DOAnchorPosX(direction * moveDistance, moveTime).OnComplete(() =>
            {
                titleRect.gameObject.SetActive(false);
                titleRect.anchoredPosition = new Vector2(-direction * moveDistance, titleRect.anchoredPosition.y);
                titleRect.gameObject.SetActive(true);
            }))
            .Insert(0.04f + moveTime, titleRect.DOAnchorPosX(0, 0.2f));
    }
    
    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Fixed row height for every mail item.
        return 240f;
    }

    public  TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Reuses a cell the table offers under the template's identifier; otherwise it makes a new
        // clone and sets it up once.
        MailItem item = tableView.GetReusableCell(_mailItem.reuseIdentifier) as MailItem;
            
        if (item == null)
        {
            item = Instantiate(_mailItem);
                
            item.transform.SetParent(_scrollView.content, false);
            item.transform.localScale = Vector3.one;
            // Clones of the hidden template start inactive, so they must be activated here.
            item.gameObject.SetActive(true);
            
            item.InitComponent();
        }
        item.name = "mailItem" + row;
        // Here row runs from 0 to _count - 1, which fits _currentActorMails because both were set
        // in the same refresh.
        item.UpdateMailItem(_currentActorMails[row]);
        return item;
    }
}

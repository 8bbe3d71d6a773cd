/*
 * Dialog listing a batch of rewards, passed in as data as either AwardVO or MailAwardVO entries.
 * OnEnter first merges entries with equal ids into copies held in the grouped lists. The refresh
 * step then picks a compact or tall layout, hides every pooled item, and reuses or creates
 * ArticleItem widgets for ordinary rewards and HeroHeadItem widgets for heroes. Both pools and the
 * _isHeight flag persist across openings and are shared by the two data paths. The claim buttons
 * run a callback supplied through SetBlueBtnHandler, and the back buttons close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnicLegend;
using System.Collections.Generic;
using System;

public class ClaimAllRewardView : Dialog
{
    public const string UI_RES_NAME = "TaskClaimAllRewardPanel";
    
    private UIText _titleText;
    private UIText _titleText_2;
    protected UIButton _backButton;
    protected UIButton _claimButton;
    protected UIButton _backButton_2;
    protected UIButton _claimButton_2;
    private GameObject _layout;
    /// <summary>
    /// _bgObj_1 is shown for the compact layout and _bgObj_2 for the tall, scrolling one.
    /// </summary>
    private GameObject _bgObj_1;
    private GameObject _bgObj_2;
    private ScrollRect _scroll;

    /// <summary>
    /// Widget pools grow on demand and never shrink; each refresh hides every entry and reactivates
    /// only as many as it needs.
    /// </summary>
    private List<ArticleItem> _articleItemList = new List<ArticleItem>();
    private List<HeroHeadItem> _heroHeadItemList = new List<HeroHeadItem>();

    /// <summary>
    /// Merged copies of the incoming rewards, rebuilt on every OnEnter; the source lists are not
    /// modified.
    /// </summary>
    private List<AwardVO> _groupedAwardVO = new List<AwardVO>();

    private List<MailAwardVO> _groupedMailAwardVO = new List<MailAwardVO>();

    private Action _blueBtnCallback;
    /// <summary>
    /// True when the grouped list needs more than five rows of four, that is, more than 20 entries.
    /// </summary>
    private bool _isHeight = false;

    public override void Init()
    {
        base.Init();
        InitComponent();
    }

    private void InitComponent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _titleText.text = Game.LOC_TEXT("TASK_VIEW_10");
        _titleText_2 = uiComponents.texts[1] as UIText;
        _titleText_2.text = Game.LOC_TEXT("TASK_VIEW_10");
		_backButton = uiComponents.buttons[0] as UIButton;
        _backButton.buttonText.text = Game.LOC_TEXT("BTN_04");
        _claimButton = uiComponents.buttons[1] as UIButton;
        _claimButton.buttonText.text = Game.LOC_TEXT("BTN_45");
        _backButton_2 = uiComponents.buttons[2] as UIButton;
        _backButton_2.buttonText.text = Game.LOC_TEXT("BTN_04");
        _claimButton_2 = uiComponents.buttons[3] as UIButton;
        _claimButton_2.buttonText.text = Game.LOC_TEXT("BTN_45");
        _layout = uiComponents.objs[0];
        _bgObj_1 = uiComponents.objs[1];
        _bgObj_2 = uiComponents.objs[2];
        _scroll = uiComponents.scrollRects[0];
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // The scroll position is reset to the top on each opening.
        _scroll.verticalNormalizedPosition = 1f;

        // Mail lists take the mail path; any other data is read as a List<AwardVO> through an
        // as-cast.
        if (data is List<MailAwardVO>)
        {
            var awardVOs = new List<MailAwardVO>();
            awardVOs = data as List<MailAwardVO>;
            GroupedMailAwards(awardVOs);
            RefreshMailAwards();
        } else
        {
            var awardVos = new List<AwardVO>();
            awardVos = data as List<AwardVO>;
            GroupedAwards(awardVos);
            RefreshAwards();
        }        
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_claimButton).onClick = OnClickClaim;
        UIEventTrigger.Get(_claimButton_2).onClick = OnClickClaim;
        // The back buttons only close the dialog; their cancel click sound is bound here as well.
        UIEventTrigger.Get(_backButton).onClick = go =>
        {
            Close();
        };
        UIEventTrigger.Get(_backButton_2).onClick = go =>
        {
            Close();
        };
        Game.SoundManager.Binder.BindGameObjectClickSound(_backButton.gameObject, "audio_button_cancel");
        Game.SoundManager.Binder.BindGameObjectClickSound(_backButton_2.gameObject, "audio_button_cancel");
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_claimButton).onClick = null;
        UIEventTrigger.Get(_claimButton_2).onClick = null;
        UIEventTrigger.Get(_backButton).onClick = null;
        UIEventTrigger.Get(_backButton_2).onClick = null;
    }

    /// <summary>
    /// Runs the callback last stored by SetBlueBtnHandler; this class never sets one itself.
    /// </summary>
    private void OnClickClaim(GameObject go)
    {
        Utils.SafeInvoke(_blueBtnCallback);
    }

    public void SetBlueBtnHandler(Action blueBtnCallback)
    {
        _blueBtnCallback = blueBtnCallback;
    }


    /// <summary>
    /// Hero head widgets are cleaned on exit but kept in the pool for the next opening.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        _heroHeadItemList.ForEach(heroHeadItem =>
        {
            heroHeadItem.Clean();
        });
    }

    /// <summary>
    /// Merges rewards by id into new AwardVO copies and sums their amounts, except that an incoming
    /// entry with awardType 3 never merges and always gets its own copy. Example: id 1 ×100, id 1
    /// ×50, then two type-3 entries with id 7, give id 1 ×150 plus two separate id 7 entries. The
    /// check looks only at the incoming entry's type, so a match is found by id against the first
    /// earlier copy with that id.
    /// </summary>
    protected void GroupedAwards(List<AwardVO> awardVos)
    {
        _groupedAwardVO.Clear();

        if (Utils.IsEmpty(awardVos))
        {
            return;
        }

        for (int k = 0; k < awardVos.Count; k++)
        {
            AwardVO canGroupedVO = null;
            // Linear search of the copies built so far, so grouping time grows with the square of
            // the input size.
            for (var j = 0; j < _groupedAwardVO.Count; j++)
            {
                if(awardVos[k].id == _groupedAwardVO[j].id && awardVos[k].awardType != 3)
                {
                    canGroupedVO = _groupedAwardVO[j];
                    break;
                }
                else
                {
                    canGroupedVO = null;
                }
            }

            // New copies keep icon, id, name, amount, awardType and description.
            if (canGroupedVO == null)
            {
                var Vo = new AwardVO();
                Vo.icon = awardVos[k].icon;
                Vo.id = awardVos[k].id;
                Vo.name = awardVos[k].name;
                Vo.amount = awardVos[k].amount;
                Vo.awardType = awardVos[k].awardType;
                Vo.description = awardVos[k].description;
                _groupedAwardVO.Add(Vo);
            }
            else
            {
                canGroupedVO.amount += awardVos[k].amount;
            }
        }
    }

    /// <summary>
    /// Rows are counted as groups of four: 20 entries give 5 rows and stay compact, while 21 give 6
    /// and switch to the tall layout. In the tall layout, widgets go under the scroll content
    /// instead of the fixed layout.
    /// </summary>
    protected void RefreshAwards()
    {
        if (Math.Ceiling(_groupedAwardVO.Count / 4d) > 5)
        {
            _isHeight = true;
        }
        else
        {
            _isHeight = false;
        }

        if (_isHeight)
        {
            _bgObj_1.SetActive(false);
            _bgObj_2.SetActive(true);
        } else
        {
            _bgObj_1.SetActive(true);
            _bgObj_2.SetActive(false);
        }
            

        // Type 3 entries are heroes shown as hero heads; all others are shown as articles.
        List<AwardVO> tempGift = new List<AwardVO>();
        List<AwardVO> tempHero = new List<AwardVO>();
        for (int i = 0; i < _groupedAwardVO.Count; i++)
        {
            if (_groupedAwardVO[i].awardType != 3)
            {
                tempGift.Add(_groupedAwardVO[i]);
            } else
            {
                tempHero.Add(_groupedAwardVO[i]);
            }
        }

        // Every pooled widget is hidden first, so leftovers from a larger earlier list stay
        // hidden.
        for (var m = 0; m < _articleItemList.Count; m++)
        {
            _articleItemList[m].gameObject.SetActive(false);
        }

        for (var n = 0; n < _heroHeadItemList.Count; n++)
        {
            _heroHeadItemList[n].gameObject.SetActive(false);
        }

        for (var j = 0; j < tempGift.Count; j++)
        {
            if (tempGift[j].awardType != 3)
            {
                // The pool is indexed by position in tempGift; when the pool is shorter, a new
                // ArticleItem is made from the prefab and added.
                if (j >= _articleItemList.Count)
                {
                    var articleItem = PrefabUtils.GetGameObject("ArticleItem").AddComponent<ArticleItem>();
                    articleItem.Initialize();
                    articleItem.transform.SetParent(_layout.transform, false);
                    _articleItemList.Add(articleItem);
                }

                // The parent is reassigned on every refresh because a pooled widget may still sit
                // under the other container from a previous opening.
                if (_isHeight)
                {
                    _articleItemList[j].transform.SetParent(_scroll.content, false);
                } else
                {
                    _articleItemList[j].transform.SetParent(_layout.transform, false);
                }

                _articleItemList[j].RefreshArticleItem(tempGift[j]);
                // Each widget is moved to first sibling in turn, so each group ends up in reverse
                // order, and the heroes, placed afterwards, come before all articles.
                _articleItemList[j].transform.SetAsFirstSibling();
                _articleItemList[j].gameObject.SetActive(true);
            }
        }

        for (var k = 0; k < tempHero.Count; k++)
        {
            // The hero pool grows like the article pool; new heads are scaled to 0.8.
            if (k >= _heroHeadItemList.Count)
            {
                var heroItem = PrefabUtils.GetGameObject("HeroHead").AddComponent<HeroHeadItem>();
                heroItem.Initialize();
                heroItem.transform.SetParent(_layout.transform, false);
                heroItem.transform.localScale = Vector3.one * 0.8f;
                _heroHeadItemList.Add(heroItem);
            }

            if (_isHeight)
            {
                _heroHeadItemList[k].transform.SetParent(_scroll.content, false);
            } else
            {
                _heroHeadItemList[k].transform.SetParent(_layout.transform, false);
            }

            _heroHeadItemList[k].UpdateAwardHero(tempHero[k]);
            _heroHeadItemList[k].transform.SetAsFirstSibling();
            _heroHeadItemList[k].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same merge as GroupedAwards, keyed on id, but an incoming entry with a heroHeadVO never
    /// merges. Copies carry icon, id, name and amount, plus the heroHeadVO for heroes.
    /// </summary>
    protected void GroupedMailAwards(List<MailAwardVO> awardVOs)
    {
        _groupedMailAwardVO.Clear();

        if (Utils.IsEmpty(awardVOs))
        {
            return;
        }

        for (int k = 0; k < awardVOs.Count; k++)
        {
            MailAwardVO canGroupedVO = null;
            for (var j = 0; j < _groupedMailAwardVO.Count; j++)
            {
                if (awardVOs[k].id == _groupedMailAwardVO[j].id && awardVOs[k].heroHeadVO == null)
                {
                    canGroupedVO = _groupedMailAwardVO[j];
                    break;
                }
                else
                {
                    canGroupedVO = null;
                }
            }

            if (canGroupedVO == null)
            {
                var Vo = new MailAwardVO();
                Vo.icon = awardVOs[k].icon;
                Vo.id = awardVOs[k].id;
                Vo.name = awardVOs[k].name;
                Vo.amount = awardVOs[k].amount;
                if(awardVOs[k].heroHeadVO != null)
                {
                    Vo.heroHeadVO = awardVOs[k].heroHeadVO;
                }
                _groupedMailAwardVO.Add(Vo);
            }
            else
            {
                canGroupedVO.amount += awardVOs[k].amount;
            }
        }
    }

    /// <summary>
    /// Mirrors RefreshAwards for mail entries: the same 20-entry threshold and the same pools, with
    /// heroes recognized by a non-null heroHeadVO.
    /// </summary>
    private void RefreshMailAwards()
    {
        
        if (Math.Ceiling(_groupedMailAwardVO.Count / 4d) > 5)
        {
            _isHeight = true;
        }
        else
        {
            _isHeight = false;
        }

        if (_isHeight)
        {
            _bgObj_1.SetActive(false);
            _bgObj_2.SetActive(true);
        }
        else
        {
            _bgObj_1.SetActive(true);
            _bgObj_2.SetActive(false);
        }


        List<MailAwardVO> tempGift = new List<MailAwardVO>();
        List<MailAwardVO> tempHero = new List<MailAwardVO>();
        for (int i = 0; i < _groupedMailAwardVO.Count; i++)
        {
            if (_groupedMailAwardVO[i].heroHeadVO == null)
            {
                tempGift.Add(_groupedMailAwardVO[i]);
            }
            else
            {
                tempHero.Add(_groupedMailAwardVO[i]);
            }
        }

        for (var m = 0; m < _articleItemList.Count; m++)
        {
            _articleItemList[m].gameObject.SetActive(false);
        }

        for (var n = 0; n < _heroHeadItemList.Count; n++)
        {
            _heroHeadItemList[n].gameObject.SetActive(false);
        }

        for (var j = 0; j < tempGift.Count; j++)
        {
            if (tempGift[j].heroHeadVO == null)
            {
                if (j >= _articleItemList.Count)
                {
                    var articleItem = PrefabUtils.GetGameObject("ArticleItem").AddComponent<ArticleItem>();
                    articleItem.Initialize();
                    articleItem.transform.SetParent(_layout.transform, false);
                    _articleItemList.Add(articleItem);
                }

                if (_isHeight)
                {
                    _articleItemList[j].transform.SetParent(_scroll.content, false);
                }
                else
                {
                    _articleItemList[j].transform.SetParent(_layout.transform, false);
                }

                _articleItemList[j].RefreshArticleItem(tempGift[j]);
                _articleItemList[j].transform.SetAsFirstSibling();
                _articleItemList[j].gameObject.SetActive(true);
            }
        }

        for (var k = 0; k < tempHero.Count; k++)
        {
            if (k >= _heroHeadItemList.Count)
            {
                var heroItem = PrefabUtils.GetGameObject("HeroHead").AddComponent<HeroHeadItem>();
                heroItem.Initialize();
                heroItem.transform.SetParent(_layout.transform, false);
                heroItem.transform.localScale = Vector3.one * 0.8f;
                _heroHeadItemList.Add(heroItem);
            }

            if (_isHeight)
            {
                _heroHeadItemList[k].transform.SetParent(_scroll.content, false);
            }
            else
            {
                _heroHeadItemList[k].transform.SetParent(_layout.transform, false);
            }

            _heroHeadItemList[k].UpdateHeroHeadInMail(tempHero[k], -1);
            _heroHeadItemList[k].transform.SetAsFirstSibling();
            _heroHeadItemList[k].gameObject.SetActive(true);
        }
    }
}

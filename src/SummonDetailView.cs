/*
 * Shows a summon's rates and featured heroes in a dialog. Init runs once: it caches the UI
 * components, wraps the template hero slot in a SummonDetailFocusHero, and puts the template star
 * and rate texts into their lists. Each OnEnter reads an object[] holding a List<SummonRate> and a
 * SummonFocusVO. It sorts the rates, then fills the hero slots, the title, the star labels and the
 * rate labels, and fades the dialog in. The three fill methods reuse slots that already exist and
 * clone a template only when the data outnumbers them, so the pools grow across openings and
 * unused entries stay hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class SummonDetailView : Dialog
{
    public const string UI_RES_NAME = "SummonDetailPanel";

    //summonDetailLayout
    private UIButton _returnButton;
    private UIText _titleText;
    private UIText _descriableText;
    private UIText _starText;
    private UIText _rateText;
    private Image _titleBG;
    private Image _background;
    private GameObject _starTextLayout;
    private GameObject _rateLayout;
    private GameObject _heroLayout;
    private GameObject _summonDetailFocusHeroObj;

    private SummonFocus _summonFocus;
    private SummonFocusVO _summonFocusVO;
    private SummonDetailFocusHero _summonDetailHero;
    /// <summary>
    /// Pool of hero slots. Index 0 is the template slot from the layout; later entries are clones
    /// kept for reuse on later openings.
    /// </summary>
    private List<SummonDetailFocusHero> _summonDetailHeroes = new List<SummonDetailFocusHero>();
    /// <summary>
    /// Star and rate label pools, index-aligned with the sorted _summonRates; index 0 of each is
    /// the template text.
    /// </summary>
    private List<UIText> _starTexts = new List<UIText>();
    private List<UIText> _rateTexts = new List<UIText>();
    private List<SummonRate> _summonRates;

    public override void Init()
    {
        base.Init();
        InitComponent();
        // The description and return-button text are localized once here, not on every opening.
        _descriableText.text = Game.LOC_TEXT("SUMMON_DETAIL_VIEW_01");
        _returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");
    }

    private void InitComponent()
    {
        _background = uiComponents.images[1];
        _returnButton = uiComponents.buttons[0] as UIButton;
        _titleText = uiComponents.texts[0] as UIText;
        _descriableText = uiComponents.texts[1] as UIText;
        _starText = uiComponents.texts[2] as UIText;
        _rateText = uiComponents.texts[3] as UIText;

        _titleBG = uiComponents.images[0];
        _starTextLayout = uiComponents.objs[0];
        _rateLayout = uiComponents.objs[1];
        _heroLayout = uiComponents.objs[2];
        _summonDetailFocusHeroObj = uiComponents.objs[3];

        // The template object serves as the first slot, and CreateSummonHeroImage clones this
        // component for any further slots.
        _summonDetailHero = _summonDetailFocusHeroObj.AddComponent<SummonDetailFocusHero>();
        _summonDetailHero.Initialize();
        _summonDetailHeroes.Add(_summonDetailHero);

        _starTexts.Add(_starText);
        _rateTexts.Add(_rateText);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // Starts transparent so the content built below appears only as Fade raises alpha to 1
        // over 0.5 seconds.
        SetCanvasGroupAlpha(0);
        // data must be an object[] with the rate list at index 0 and the focus VO at index 1. A
        // wrong type leaves the field null, and Sort or the focusId read below then throws.
        var wrapper = data as object[];
        _summonRates = wrapper[0] as List<SummonRate>;
        _summonFocusVO = wrapper[1] as SummonFocusVO;
        _summonFocus = DataHelper.GetSummonFocus(_summonFocusVO.focusId);

        SetBackground();
        // Sorting must come before CreateStarText and CreateRateText so that both label columns
        // list the entries in the same order.
        SortSummonRate();
		CreateSummonHeroImage();
        RefreshTitle();
		CreateStarText();
        CreateRateText();
        Fade(1, 0.5f);
    }

    private void SetBackground()
    {
        UIUtils.SetOnceSprite(_background, "bg_11");
    }

    private void SortSummonRate()
    {
        // Sorts descending: focus entries come before non-focus ones (true ranks above false),
        // then higher stars come first. For example (focus,4),(normal,5),(focus,5) becomes
        // (focus,5),(focus,4),(normal,5).
        _summonRates.Sort(delegate (SummonRate vo1, SummonRate vo2)
        {
            var f = vo2.focus;
            if (f.CompareTo(vo1.focus) != 0) return vo2.focus.CompareTo(vo1.focus);
            else
            {
                return vo2.star.CompareTo(vo1.star);
            }
        });
    }

    private void RefreshTitle()
    {
        // A gold title gets the second background sprite and a matching text style; any other
        // title gets the first pair.
        if (_summonFocusVO.isGoldTitle)
        {
            UIUtils.SetSprite(_titleBG, "summon_title_bg_02");
            _titleText.StyleName = "1_40_C014_4_C013";
        }
        else
        {
            UIUtils.SetSprite(_titleBG, "summon_title_bg_01");
            _titleText.StyleName = "1_40_C014_4_C005";
        }
        _titleText.text = _summonFocusVO.titleName;
    }

    private void CreateSummonHeroImage()
    {
        // Hide every slot first, so slots left over from an earlier opening with more heroes stay
        // hidden.
        for (int i = 0; i < _summonDetailHeroes.Count; i++)
        {
            _summonDetailHeroes[i].gameObject.SetActive(false);
        }

        var i2 = 0;
        // Only the keys of _summonFocus.hero are used, as hero ids. i2 assigns one slot to each
        // key in enumeration order.
        foreach (var pair in _summonFocus.hero)
        {
            // Once i2 passes the last pooled slot, the template is cloned under _heroLayout,
            // filled and added to the pool; otherwise the slot at i2 is refilled.
            if (i2 > _summonDetailHeroes.Count - 1)
            {
                var summonDetailFocusHero = GameObject.Instantiate(_summonDetailHero, _heroLayout.transform, false);
                summonDetailFocusHero.Initialize();
                var hero = DataHelper.GetHero(pair.Key);
                summonDetailFocusHero.UpdatePrefab(hero);
                summonDetailFocusHero.gameObject.SetActive(true);
                _summonDetailHeroes.Add(summonDetailFocusHero);
            }
            else
            {
                var hero = DataHelper.GetHero(pair.Key);
                _summonDetailHeroes[i2].UpdatePrefab(hero);
                _summonDetailHeroes[i2].gameObject.SetActive(true);
            }
            i2++;
        }
    }

    private void CreateStarText()
    {
        // Same pooling as the hero slots: hide all labels, then refill or clone one label for each
        // sorted rate entry.
        for (int i = 0; i < _starTexts.Count; i++)
        {
            _starTexts[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < _summonRates.Count; i++)
        {
            if (i > _starTexts.Count - 1)
            {
                var text = GameObject.Instantiate(_starText, _starTextLayout.transform, false);
                // Focus entries pass the star to the SUMMON_DETAIL_VIEW_02 format; other entries
                // put the star number in front of the SUMMON_DETAIL_VIEW_03 text.
                if (_summonRates[i].focus)
                {
                    text.text = Game.LOC_TEXT("SUMMON_DETAIL_VIEW_02", _summonRates[i].star);
                }
                else
                {
                    text.text = _summonRates[i].star + Game.LOC_TEXT("SUMMON_DETAIL_VIEW_03");
                }
                text.gameObject.SetActive(true);
                _starTexts.Add(text);
            }
            else
            {
                if (_summonRates[i].focus)
                {
                    _starTexts[i].text = Game.LOC_TEXT("SUMMON_DETAIL_VIEW_02", _summonRates[i].star);
                }
                else
                {
                    _starTexts[i].text = _summonRates[i].star + Game.LOC_TEXT("SUMMON_DETAIL_VIEW_03");
                }
                _starTexts[i].gameObject.SetActive(true);
            }
        }
    }

    private void CreateRateText()
    {
        for (int i = 0; i < _rateTexts.Count; i++)
        {
            _rateTexts[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < _summonRates.Count; i++)
        {
            if (i > _rateTexts.Count - 1)
            {
                var text = GameObject.Instantiate(_rateText, _rateLayout.transform, false);
                // rate is read as parts per 10000. For example, 1234 / 10000 = 0.1234, which the
                // 0.00% format shows as 12.34%.
                var percentage = (float)_summonRates[i].rate / 10000;
                text.text = percentage.ToString("0.00%");
                text.gameObject.SetActive(true);
                _rateTexts.Add(text);
            }
            else
            {
                var percentage = (float)_summonRates[i].rate / 10000;
                _rateTexts[i].text = percentage.ToString("0.00%");
                _rateTexts[i].gameObject.SetActive(true);
            }
        }
    }

    public override void AddListener()
    {
        base.AddListener();
        // Only the return button is wired, and it gets the cancel click sound.
        UIEventTrigger.Get(_returnButton).onClick = OnClickReturnButton;
        Game.SoundManager.Binder.BindGameObjectClickSound(_returnButton.gameObject, "audio_button_cancel");
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_returnButton).onClick = null;
    }

    public override void OnExit()
    {
        base.OnExit();
        // Swaps out the background sprite set in SetBackground; the next OnEnter sets it again.
        UIUtils.SetLucidSprite(_background);
    }

    private void OnClickReturnButton(GameObject go)
    {
        Close();
    }

    private void OnClickHelpButton(GameObject go)
    {

    }

    /// <summary>
    /// A hero slot that remembers the hero it shows and opens that hero's detail view when tapped.
    /// </summary>
    private class SummonDetailFocusHero : CustomComponent
    {
        public Image heroImage;
        public Image weaponImage;
        public Hero hero;

        protected override void InitComponent()
        {
            base.InitComponent();
            heroImage = uiComponents.images[0];
            weaponImage = uiComponents.images[1];
            // The tap handler sits on the slot's own object, so the whole slot is clickable.
            UIEventTrigger.Get(gameObject).onClick = OnClickSummonDetailFocusHero;
        }

        public void UpdatePrefab(Hero hero)
        {
            this.hero = hero;
            // The portrait sprite name is the hero's resource image plus "_summon", and the weapon
            // icon comes from roleWeapon, so hero and its roleWeapon must be non-null.
            UIUtils.SetSprite(heroImage, hero.resource.image + "_summon");
            UIUtils.SetSprite(weaponImage, hero.roleWeapon.resource.icon1);
        }

        private void OnClickSummonDetailFocusHero(GameObject go)
        {
            // Uses whatever hero the last UpdatePrefab call stored, converts it to a FigureVO and
            // passes it as a tuple with 1 to the hero detail view.
            var figure = FigureVO.TransformHero(hero);
            var data = new Tuple<FigureVO, int>(figure, 1);
            Game.ViewManager.OpenHeroDetailView(data);
        }
    }
}

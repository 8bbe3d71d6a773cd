/*
 * Shows one hero's details in a dialog. OnEnter takes a tuple of the hero record and an int, and
 * RefreshHeroData fills the level, name, sprites, experience bar, six attribute rows and seven
 * skill slots from the record. Init must run first, because it binds the widgets from the panel's
 * component arrays and creates the attribute and skill items that the refresh methods index into.
 * Clicking the type icons, evolution image, level, experience or name opens a tip anchored to the
 * clicked object. The check button plays a tween that moves the detail panel aside to show the
 * full artwork, and the return button either closes the dialog or plays that tween back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnicLegend;
using System.Collections.Generic;

public class HeroDetailView : Dialog {
	public const string UI_RES_NAME = "HeroDetailPanel";
	private UIButton _returnButton;
	private UIButton _checkButton;
	private UIButton _loveButton;
	private Image _heroImage;
	private Image _heroFontImage;
	private GameObject _detailObjContainer;


	private UIComponents _detailComponent;
	private UIText _levelText;
	private UIText _expText;
	private UIText _tittleText;
	private UIText _nameText;
	private Image _moveType;
	private Image _weaponType;
	private Image _starLevelImage;
	private Image _evolutionImage;
    private Slider _expSlider;
    private GameObject _attributeLayout;
    private GameObject _skillLayout;
	private GameObject _nameClick;


	private HeroDetailViewModel _viewModel;

	/// <summary>
	/// Filled once by CreateHeroAttributeItems; RefreshHeroAttribute relies on its first six
	/// entries in the fixed order hp, dmg, speed, defPhy, defMag, sp.
	/// </summary>
	private List<FigureAttributeItem> _attributeItemList = new List<FigureAttributeItem>();
    private long _actorHeroId;
    private FigureVO _currentFigureDetailVo;
    private const int HERO_ATTRIBUTE_AMOUNT = 6;

    private const int HERO_SKILL_TYPE_AMOUNT = 7;
	/// <summary>
	/// Keyed by skill type from 1 to HERO_SKILL_TYPE_AMOUNT; RefreshSkillItems matches each key
	/// against SkillVO.type.
	/// </summary>
	private Dictionary<int, SkillItem> _skillItemDic = new Dictionary<int, SkillItem>();
	private List<SkillDetailItem> _skillDetailItemList = new List<SkillDetailItem>();

    private List<SkillDetailVO> _allSkillDetailVO;

	private string _filterType = "SKILL_FILTER_TYPE_ALL";

	private bool _isEquipSkillChanged;

	/// <summary>
	/// JudgeEuqipSkillDataChanged compares this list by skill id against _newEquipSkillList, which
	/// AddOrChangeHeroEquipSkillData edits.
	/// </summary>
	private List<SkillDetailVO> _originalEquipSkillList = new List<SkillDetailVO>();
	private List<SkillDetailVO> _newEquipSkillList = new List<SkillDetailVO>();

	public const int UNABLE_TO_VIEW = 0;
	public const int UNABLE_TO_LEARN_SKILL = 1;
	public const int ABILITY_TO_LEARN_SKILLS = 2;

	/// <summary>
	/// Holds the second element of the tuple passed to OnEnter.
	/// </summary>
	private int _showType;

	/// <summary>
	/// True while the check or return tween plays; both click handlers return early while it is
	/// set, so the two tweens cannot overlap.
	/// </summary>
	private bool _isPlayLookAnimation;
	private float _lookAnimationTime = 0.3f;

    /// <summary>
    /// InitComponent must bind _attributeLayout and _skillLayout before the item creators parent
    /// their prefabs under them.
    /// </summary>
    public override void Init() {
		base.Init();
		dispose = true;
		InitComponent();
		CreateHeroAttributeItems();
        CreateSkillItems();
		_viewModel = Game.ViewModelManager.heroDetailViewModel;
    }

	/// <summary>
	/// Indices must match the order of the arrays on the panel's UIComponents; _detailRect is
	/// captured here so OnExit can reset its x position.
	/// </summary>
	private void InitComponent() {
		_returnButton = uiComponents.buttons[0] as UIButton;
		_checkButton = uiComponents.buttons[1] as UIButton;
		_loveButton = uiComponents.buttons[2] as UIButton;
		_heroImage = uiComponents.images[0];
		_evolutionImage = uiComponents.images[1];
		_heroFontImage = uiComponents.images[2];
		_detailComponent = uiComponents.objs[0].GetComponent<UIComponents>();
		_detailObjContainer = uiComponents.objs[2];
		InitDetailCompontne();

		_detailRect = _detailComponent.GetComponent<RectTransform>();
	}

	private void InitDetailCompontne() {
		_levelText = _detailComponent.texts[0] as UIText;
		_expText = _detailComponent.texts[1] as UIText;
		_tittleText = _detailComponent.texts[2] as UIText;
		_nameText = _detailComponent.texts[3] as UIText;
		_weaponType = _detailComponent.images[0];
		_moveType = _detailComponent.images[1];
		_starLevelImage = _detailComponent.images[2];
        _expSlider = _detailComponent.sliders[0];
        _attributeLayout = _detailComponent.objs[0];
        _skillLayout = _detailComponent.objs[1];
		_nameClick = _detailComponent.objs[2];
	}

    /// <summary>
    /// data must be a Tuple&lt;FigureVO, int&gt;; for any other value the as cast gives null and
    /// reading argv.First throws.
    /// </summary>
    public override void OnEnter() {
		base.OnEnter();
		Tuple<FigureVO, int> argv = data as Tuple<FigureVO, int>;
		_currentFigureDetailVo = argv.First;
		_showType = argv.Second;
		RefreshHeroData(_currentFigureDetailVo);
        _actorHeroId = _currentFigureDetailVo.instanceId;
    }

    /// <summary>
    /// Handlers are assigned rather than added, so each assignment replaces the previous one; the
    /// return button ends up with OnClickReturnButton, which is set after the closing lambda.
    /// </summary>
    public override void AddListener() {
	    base.AddListener();
	    UIEventTrigger.Get (_returnButton).onClick = (go) => {
			Close ();
	    };
		UIEventTrigger.Get (_loveButton).onClick = OnClickDetailButton;
		UIEventTrigger.Get (_checkButton).onClick = OnClickCheckInfoButton;
		UIEventTrigger.Get(_returnButton).onClick = OnClickReturnButton;

		Game.SoundManager.Binder.BindGameObjectClickSound (_returnButton.gameObject, "audio_button_cancel");

		UIEventTrigger.Get (_weaponType).onClick = OnClickWeaponType;
		UIEventTrigger.Get (_moveType).onClick = OnClickArmType;
		UIEventTrigger.Get (_evolutionImage).onClick = OnClickEvolution;
		UIEventTrigger.Get (_levelText).onClick = OnClickLevelText;
		UIEventTrigger.Get (_expText).onClick = OnClickExpText;
		UIEventTrigger.Get (_nameClick).onClick = OnClickNameBG;
    }

    public override void RemoveListener() {
	    base.RemoveListener();
	    UIEventTrigger.Get (_returnButton).onClick = null;
		UIEventTrigger.Get (_loveButton).onClick = null;
		UIEventTrigger.Get (_checkButton).onClick = null;
    }

	/// <summary>
	/// Clears the artwork and weapon sprites and puts the detail panel back at x = 0 and active, so
	/// the next OnEnter starts from the normal layout.
	/// </summary>
	public override void OnExit () {
		base.OnExit ();
        _heroImage.SetLucidSprite();
		_weaponType.SetLucidSprite ();
		_detailComponent.gameObject.SetActive (true);
		_detailRect.anchoredPosition = new Vector2 (0f, _detailRect.anchoredPosition.y);
	}

	/// <summary>
	/// The tip payload is the weapon record looked up by the hero's weapon type and color.
	/// </summary>
	private void OnClickWeaponType(GameObject go) {
		TipsManager.TipsData tipsData = new TipsManager.TipsData();
		tipsData.trigger = go;
		tipsData.clickBGName = "bg_click_tip_circle";
		tipsData.direction = TipsDirection.VERTICAL;
		tipsData.isShowClickObjBG = true;
		RoleWeapon roleWeapon = DataHelper.GetRoleWeapon (_currentFigureDetailVo.weaponType, _currentFigureDetailVo.color);
		tipsData.data = roleWeapon;
		Game.TipsManager.ShowTips<TipsClickView> (tipsData);
	}

	private void OnClickArmType(GameObject go) {
		TipsManager.TipsData tipsData = new TipsManager.TipsData();
		tipsData.trigger = go;
		tipsData.direction = TipsDirection.VERTICAL;
		tipsData.isShowClickObjBG = true;
		RoleArm roleArm = DataHelper.GetRoleArm (_currentFigureDetailVo.armType);
		tipsData.data = roleArm;
		Game.TipsManager.ShowTips<TipsClickView> (tipsData);
	}

	/// <summary>
	/// The tip payload here is a (title, detail) string pair, with the title wrapped in a white
	/// rich-text color tag.
	/// </summary>
	private void OnClickEvolution(GameObject go) {
		TipsManager.TipsData tipsData = new TipsManager.TipsData();
		tipsData.trigger = go;
		tipsData.direction = TipsDirection.VERTICAL;
		tipsData.isShowClickObjBG = true;

		RoleEvolution roleEvolution = DataHelper.GetRoleEvolution (_currentFigureDetailVo.evolution);
		string tittle = string.Format ("<color=#FFFFFFFF>{0}</color>", roleEvolution.name);
		string detail = roleEvolution.description;
		Tuple<string, string> tuple = new Tuple<string, string> (tittle, detail);
		tipsData.data = tuple;
		Game.TipsManager.ShowTips<TipsClickView> (tipsData);
	}

	/// <summary>
	/// Same tip shape as OnClickEvolution, with the text taken from a fixed attribute table entry.
	/// </summary>
	private void OnClickExpText(GameObject go) {
		TipsManager.TipsData tipsData = new TipsManager.TipsData();
		tipsData.trigger = go;
		tipsData.direction = TipsDirection.VERTICAL;
		tipsData.isShowClickObjBG = true;
		RoleAttribute roleAttribute = DataHelper.GetRoleAttribute(17);
		string tittle = string.Format ("<color=#FFFFFFFF>{0}</color>", roleAttribute.name);
		string detail = roleAttribute.description;
		Tuple<string, string> tuple = new Tuple<string, string> (tittle, detail);
		tipsData.data = tuple;
		Game.TipsManager.ShowTips<TipsClickView> (tipsData);
	}

	private void OnClickLevelText(GameObject go) {
		TipsManager.TipsData tipsData = new TipsManager.TipsData();
		tipsData.trigger = go;
		tipsData.direction = TipsDirection.VERTICAL;
		tipsData.isShowClickObjBG = true;
		RoleAttribute roleAttribute = DataHelper.GetRoleAttribute(18);
		string tittle = string.Format ("<color=#FFFFFFFF>{0}</color>", roleAttribute.name);
		string detail = roleAttribute.description;
		Tuple<string, string> tuple = new Tuple<string, string> (tittle, detail);
		tipsData.data = tuple;
		Game.TipsManager.ShowTips<TipsClickView> (tipsData);
	}

	/// <summary>
	/// Falls back to the localized TIPS_CLICK_VIEW_07 text when the hero has no description; the
	/// payload is a single string rather than a pair.
	/// </summary>
	private void OnClickNameBG(GameObject go) {
		TipsManager.TipsData tipsData = new TipsManager.TipsData();
		tipsData.trigger = go;
		tipsData.direction = TipsDirection.VERTICAL;
		tipsData.isShowClickObjBG = true;
		string tittle = _currentFigureDetailVo.description;
		if (string.IsNullOrEmpty(tittle)) {
			tittle = Game.LOC_TEXT ("TIPS_CLICK_VIEW_07");
		}

		tipsData.data = tittle;
		Game.TipsManager.ShowTips<TipsClickView>(tipsData);
	}

	private void OnClickDetailButton(GameObject go) {

    }

	private void OnClickCheckInfoButton(GameObject go) {
		if (_isPlayLookAnimation) 
		{
			return;
		}

		_isPlayLookAnimation = true;
		// Each fade deactivates its object when it finishes; OnClickReturnButton later reads
		// _checkButton.activeSelf to tell which layout is showing.
		_checkButton.GetComponent<Image> ().DOFade (0f, _lookAnimationTime).OnComplete (() => 
		{
			_checkButton.gameObject.SetActive(false);
		});
		_loveButton.GetComponent<Image>().DOFade(0f, _lookAnimationTime).OnComplete (() => 
			{
				_loveButton.gameObject.SetActive(false);
			});
		_evolutionImage.DOFade (0f, _lookAnimationTime).OnComplete (() => 
			{
				_evolutionImage.gameObject.SetActive(false);
			});

		// The artwork returns to scale 1 and y 0 while the container slides 1600 units left; the
		// lock is released only when that slide ends after _lookAnimationTime (0.3 s).
		_heroImage.transform.DOScale (1f, _lookAnimationTime);
		_heroImage.GetComponent<RectTransform> ().DOAnchorPosY (-0f, _lookAnimationTime);

		// The container's children fade to alpha 0.3 over 0.2 s, which is 0.1 s shorter than the
		// slide.
		DoFadeDetailObj (0.3f, _lookAnimationTime - 0.1f);
		_detailObjContainer.GetComponent<RectTransform> ().DOAnchorPosX (-1600f, _lookAnimationTime).OnComplete (() => 
		{
			_isPlayLookAnimation = false;
		});

		_heroFontImage.transform.DOScale (1.4f, _lookAnimationTime);
		_heroFontImage.DOFade (0f, _lookAnimationTime);
		_heroFontImage.GetComponent<RectTransform> ().DOAnchorPosY (-100f, _lookAnimationTime);
    }


	
	private void OnClickFilterButton(GameObject go) {
        Game.ViewManager.ShowView<HeroSkillSortOrderView>(_filterType, false, true);
	}

	/// <summary>
	/// An active check button means the normal layout is showing, so the click closes the view;
	/// otherwise the handler reverses OnClickCheckInfoButton.
	/// </summary>
	private void OnClickReturnButton(GameObject go) {
		if (_isPlayLookAnimation) 
		{
			return;
		}

		if (_checkButton.gameObject.activeSelf) {
			Game.ViewManager.CloseView<HeroDetailView>();
			return;
		}

		_isPlayLookAnimation = true;
		_checkButton.gameObject.SetActive (true);
        _loveButton.gameObject.SetActive(true);
		_evolutionImage.gameObject.SetActive(true);

        RectTransform detailObjRect = _detailObjContainer.GetComponent<RectTransform>();
        // The container jumps to x = 1600 and slides back to 0 from the right, the side opposite
        // to the one it left by.
        detailObjRect.anchoredPosition = new Vector2(1600f, detailObjRect.anchoredPosition.y);
        // Artwork and title image tweens start at 0 s and the panel and button tweens at 0.18 s,
        // so the sequence ends at 0.18 + 0.3 = 0.48 s.
        Sequence sequence = DOTween.Sequence();
        sequence.Insert(0f, _heroImage.transform.DOScale(1.4f, _lookAnimationTime));
        sequence.Insert(0f, _heroImage.GetComponent<RectTransform>().DOAnchorPosY(-250, _lookAnimationTime));

        sequence.Insert(0f, _heroFontImage.transform.DOScale(1f, _lookAnimationTime));
        sequence.Insert(0f, _heroFontImage.GetComponent<RectTransform>().DOAnchorPosY(0, _lookAnimationTime));
		sequence.Insert(0f, _heroFontImage.DOFade(1f, _lookAnimationTime));

		sequence.Insert(0.18f, detailObjRect.DOAnchorPosX(0, _lookAnimationTime - 0.15f));
		sequence.InsertCallback (0.18f, () => 
		{
			DoFadeDetailObj(1f, _lookAnimationTime - 0.06f);
		});
		sequence.Insert(0.18f, _checkButton.GetComponent<Image>().DOFade(1f, _lookAnimationTime));
        sequence.Insert(0.18f, _loveButton.GetComponent<Image>().DOFade(1f, _lookAnimationTime));
		// Insert returns the sequence, so this OnComplete belongs to the whole sequence and the
		// lock is released only at the 0.48 s mark.
		sequence.Insert(0.18f, _evolutionImage.DOFade(1f, _lookAnimationTime)).OnComplete (() => 
		{
			_isPlayLookAnimation = false;
		});
    }

	/// <summary>
	/// CrossFadeAlpha changes the rendered alpha of each Graphic without touching its color, and
	/// passing false makes the fade follow Time.timeScale; GetComponentsInChildren with no argument
	/// skips inactive children.
	/// </summary>
	private void DoFadeDetailObj(float alpha, float time) {
		Graphic[] graphicArray = _detailObjContainer.GetComponentsInChildren<Graphic> ();
		foreach (Graphic graphic in graphicArray) {
			graphic.CrossFadeAlpha (alpha, time, false);
		}
	}

	/// <summary>
	/// On the first call the list is empty, so i &lt;= Count holds at every step and six items are
	/// added; the second loop then activates each index below HERO_ATTRIBUTE_AMOUNT.
	/// </summary>
	private void CreateHeroAttributeItems() {
        for (int i = 0; i < HERO_ATTRIBUTE_AMOUNT; i++) {
            if (i <= _attributeItemList.Count) {
                FigureAttributeItem item = PrefabUtils.Instantial<FigureAttributeItem>("AttributeItem");
                item.transform.SetParent(_attributeLayout.transform, false);
                item.Initialize();
                _attributeItemList.Add(item);
            }
        }

        for (int i = 0; i < _attributeItemList.Count; i++) {
            if (i < HERO_ATTRIBUTE_AMOUNT) {
                _attributeItemList[i].gameObject.SetActive(true);
            }
            else {
                _attributeItemList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Keys run from 1 to 7 (i + 1), and SetSkillItemType receives the same value as the key; the
    /// activation loop maps index i back to key i + 1.
    /// </summary>
    private void CreateSkillItems() {
        for (int i = 0; i < HERO_SKILL_TYPE_AMOUNT; i++) {
            if (i <= _skillItemDic.Count) {
                SkillItem item = PrefabUtils.Instantial<SkillItem>("SkillItem");
                item.transform.SetParent(_skillLayout.transform, false);
                item.Initialize();
                item.SetSkillItemType(i + 1);
                _skillItemDic.Add(i + 1, item);
            }
        }

        for (int i = 0; i < _skillItemDic.Count; i++) {
            if (i < HERO_SKILL_TYPE_AMOUNT) {
                _skillItemDic [i + 1].gameObject.SetActive(true);
            }
            else {
                _skillItemDic [i + 1].gameObject.SetActive(false);
            }
        }
    }

	/// <summary>
	/// A roleType 1 hero above level 40 shows a plus sign; for example, level 45 gives "45+" inside
	/// the MAIN_HERO_VIEW_07 text.
	/// </summary>
	private void RefreshHeroData(FigureVO vo) {
		if (vo.roleType == 1 && vo.level > 40) {
			_levelText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_07", vo.level + "+");
		} else {
			_levelText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_07", vo.level);
		}
		
		_tittleText.text = vo.title;
		_nameText.text = vo.name;
		UIUtils.SetSprite (_moveType, "move_type_" + vo.armType);
		UIUtils.SetOnceSprite (_weaponType, vo.weaponIcon);

		// The artwork stays hidden until its sprite loads; the callback then sizes it natively,
		// sets its alpha to zero, shows it and fades it in over 0.2 s after a 0.1 s delay.
		_heroImage.gameObject.SetActive(false);

        UIUtils.SetSprite (_evolutionImage, "evolution_0" + vo.evolution);
       UIUtils.SetOnceSprite(_heroImage, vo.tachie, () => 
        {
            _heroImage.SetNativeSize();
		    _heroImage.DOFade(0f, 0f);
			_heroImage.gameObject.SetActive(true);

		    Utils.SetTimeout(() => {
			    _heroImage.DOFade(1f, 0.2f);
		    }, 0.1f);
        });

		// Reads the star from _currentFigureDetailVo instead of vo; OnEnter sets that field before
		// this call, so both name the same record.
		UIUtils.SetSprite (_starLevelImage, "star_level_2_" + _currentFigureDetailVo.star, false, () => {
			_starLevelImage.SetNativeSize ();
		});

        // With exp 30 and nextExp 100 the bar reads 30 of 100 and the text shows 70 remaining;
        // nextExp 0 fills the bar by using exp as both max and value and shows HERO_DETAIL_003.
        if (vo.nextExp != 0) {
            _expSlider.maxValue = vo.nextExp;
            _expSlider.value = vo.exp;
            _expText.text = Game.LOC_TEXT("HERO_DETAIL_002", vo.nextExp - vo.exp) ;
        }
        else {
            _expSlider.maxValue = vo.exp;
            _expSlider.value = vo.exp;
            _expText.text = Game.LOC_TEXT("HERO_DETAIL_003");
        }
        
		RefreshHeroAttribute (vo);
		RefreshSkillItems (vo);
	}

	/// <summary>
	/// Both branches fill the same six rows in the same order; the RoleVO branch reads the values
	/// through the RoleVO type.
	/// </summary>
	private void RefreshHeroAttribute(FigureVO vo) {
		if (vo is RoleVO) {
			RoleVO roleVo = vo as RoleVO;
            _attributeItemList[0].UpdateAttributeItemWithType(roleVo.hp);
            _attributeItemList[1].UpdateAttributeItemWithType(roleVo.dmg);
            _attributeItemList[2].UpdateAttributeItemWithType(roleVo.speed);
            _attributeItemList[3].UpdateAttributeItemWithType(roleVo.defPhy);
            _attributeItemList[4].UpdateAttributeItemWithType(roleVo.defMag);
            _attributeItemList[5].UpdateAttributeItemWithType(roleVo.sp);
		} else {
			_attributeItemList[0].UpdateAttributeItemWithType(vo.hp);
			_attributeItemList[1].UpdateAttributeItemWithType(vo.dmg);
			_attributeItemList[2].UpdateAttributeItemWithType(vo.speed);
			_attributeItemList[3].UpdateAttributeItemWithType(vo.defPhy);
			_attributeItemList[4].UpdateAttributeItemWithType(vo.defMag);
			_attributeItemList[5].UpdateAttributeItemWithType(vo.sp);
		}
	}

	/// <summary>
	/// For each slot, Find returns the first skill whose type equals the slot key, or null when the
	/// hero has none of that type; UpdateSkillItem receives that result either way.
	/// </summary>
	private void RefreshSkillItems(FigureVO vo) {
		List<SkillVO> skillVOList = vo.SkillVos;
        foreach (KeyValuePair<int, SkillItem> item in _skillItemDic) {
			SkillVO skillVO = skillVOList.Find(p => p.type == item.Key);
			item.Value.UpdateSkillItem(skillVO);
		}
	}

	private RectTransform _detailRect;
    private RectTransform _skillRect;
	/// <summary>
	/// Slides _skillRect 1600 units left over 0.2 s, then shows the detail panel at x = 1600 and
	/// slides it to 0 from 0.22 s; the detail container's children fade to 0.2 and then back up to
	/// 1.
	/// </summary>
	private void ReturnDetailAnimation() {
		Sequence sequence = DOTween.Sequence ();
		float moveTime = 0.2f;
		sequence.Insert(0f, _skillRect.DOAnchorPosX(-1600f, moveTime).OnComplete(() => 
        {
			_skillRect.gameObject.SetActive (false);
			_detailRect.anchoredPosition = new Vector2 (1600f, _detailRect.anchoredPosition.y);
			_detailRect.gameObject.SetActive (true);

			DoFadeDetailObj (0.2f, 0f);
		}));
		sequence.InsertCallback (0f, () => 
		{
			DoFadeDetailObj(0.2f, moveTime);
		});
		sequence.Insert (moveTime + 0.02f, _detailRect.DOAnchorPosX(0, moveTime));
		sequence.InsertCallback (moveTime + 0.02f, () => 
		{
			DoFadeDetailObj(1f, moveTime);
		});
	}
		
    /// <summary>
    /// Sends the working list built by AddOrChangeHeroEquipSkillData, with no completion callback.
    /// </summary>
    private void OnClickConfirmChangeButton(GameObject go) {
		_viewModel.EquipSkillChanged (_actorHeroId, _newEquipSkillList, null);
    }

    /// <summary>
    /// The clicked object sits inside a SkillDetailItem; that item's record and the hero id go to
    /// HeroLearnSkillView as an object array.
    /// </summary>
    private void OnClickLearnSkillButton(GameObject go) {
		SkillDetailItem item = go.GetComponentInParent<SkillDetailItem>();
		SkillDetailVO vo = item.skillDetailVO;
        Game.ViewManager.ShowView<HeroLearnSkillView>(new object[] { _actorHeroId, vo });
    }

	/// <summary>
	/// Only rows with status 2 or 3 and the given type change: rows whose id matches skillId become
	/// 3 and are added to _newEquipSkillList, and the other rows become 2 and are removed from it.
	/// </summary>
	private void AddOrChangeHeroEquipSkillData(int type, int skillId) {
		for (int i = 0; i < _skillDetailItemList.Count; i++) {
			SkillDetailVO vo = _skillDetailItemList [i].skillDetailVO;
			if (vo.status == 3 || vo.status == 2) {
				if (vo.type == type) {
					if (vo.id == skillId) {
						_skillDetailItemList [i].status = 3;
						_newEquipSkillList.Add (vo);
					} else {
						_skillDetailItemList [i].status = 2;
						_newEquipSkillList.Remove(vo);
					}
				}
			}
		}
	}

	/// <summary>
	/// Different counts mean a change; with equal counts, any new id missing from the original also
	/// means a change. For example, original {4, 9} with new {4, 7} gives true, and new {9, 4}
	/// gives false.
	/// </summary>
	private bool JudgeEuqipSkillDataChanged() {
		bool result = false;
		if (_originalEquipSkillList.Count != _newEquipSkillList.Count) {
			result = true;
		} else {
			for (int i = 0; i < _newEquipSkillList.Count; i++) {
				SkillDetailVO vo = _originalEquipSkillList.Find (delegate(SkillDetailVO obj) {
					return obj.id == _newEquipSkillList [i].id;
				});

				if (vo == null) {
					result = true;
				}
			}
		}

		return result;
	}
}

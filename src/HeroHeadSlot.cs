/*
 * A team slot that holds at most one hero head under heroPos. On first use it creates that head
 * from the "HeroHead" prefab, and after that it reuses child 0. An empty slot shows localized
 * placeholder text. The slot's own click overlay is shown only while it is empty; once a head is
 * present, that head shows its own overlay instead.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class HeroHeadSlot : CustomComponent
{
	public UIText emptyText;
	public GameObject heroPos;
	public Image clickImage;
	private GameObject _heroHeadObj;
	private bool _isClick;
	private int _slotSn;
	private HeroHeadItem _heroHeadItem;
	private bool _isEmpty = true;
	public int slotSn
	{
		get
		{
			return this._slotSn;
		}
		set
		{
			this._slotSn = value;
		}
	}
	/// <summary>
	/// The setter hides the head item when the slot is empty and shows it when occupied.
	/// </summary>
	public bool isEmpty
	{
		get
		{
			return this._isEmpty;
		}
		set
		{
			this._isEmpty = value;
			if (this._heroHeadItem != null)
			{
				this._heroHeadItem.gameObject.SetActive(!this._isEmpty);
			}
		}
	}
	/// <summary>
	/// Also rebinds the click sound on the slot, using the same cancel and normal pair as the head
	/// item.
	/// </summary>
	public bool isClick
	{
		get
		{
			return this._isClick;
		}
		set
		{
			this._isClick = value;
			if (!this.isEmpty)
			{
				this.heroHeadItem.isClick = this._isClick;
				this.clickImage.gameObject.SetActive(false);
			}
			else
			{
				this.clickImage.gameObject.SetActive(this._isClick);
			}
			bool isClick = this._isClick;
			if (isClick)
			{
				Game.SoundManager.Binder.BindGameObjectClickSound(base.gameObject, "audio_button_cancel");
			}
			else
			{
				Game.SoundManager.Binder.BindGameObjectClickSound(base.gameObject, "ui_click");
			}
		}
	}
	/// <summary>
	/// The setter does not keep the item it is given. It copies that item's VO into the slot's own
	/// head through RefreshHeroHeadItem, and null empties the slot.
	/// </summary>
	public HeroHeadItem heroHeadItem
	{
		get
		{
			return this._heroHeadItem;
		}
		set
		{
			if (value != null)
			{
				HeroHeadVO vo = value.heroHeadVO;
				this.RefreshHeroHeadItem(vo, 1, 0);
			}
			else
			{
				this.RefreshHeroHeadItem(null, 1, 0);
			}
		}
	}
	protected override void InitComponent()
	{
		base.InitComponent();
		this.emptyText = (this.uiComponents.texts[0] as UIText);
		this.emptyText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_11", new object[0]);
		this.heroPos = this.uiComponents.objs[0];
		this.clickImage = this.uiComponents.images[0];
		this.clickImage.gameObject.SetActive(false);
		if (base.GetComponent<UIButton>() != null)
		{
			base.GetComponent<UIButton>().touchedScale = 1.03f;
		}
	}
	/// <summary>
	/// The prefab is parented with worldPositionStays false, so it keeps its local layout under
	/// heroPos. Initialize runs on every refresh. isClick is reset before isEmpty is recomputed, so
	/// it checks the previous emptiness, but either branch ends with the slot overlay hidden.
	/// </summary>
	public void RefreshHeroHeadItem(HeroHeadVO vo, int showType = 1, int value = 0)
	{
		if (this.heroPos.transform.childCount == 0)
		{
			this._heroHeadItem = PrefabUtils.Instantial<HeroHeadItem>("HeroHead");
			this._heroHeadObj = this._heroHeadItem.gameObject;
			this._heroHeadObj.transform.SetParent(this.heroPos.transform, false);
		}
		else
		{
			this._heroHeadObj = this.heroPos.transform.GetChild(0).gameObject;
			if (this._heroHeadItem == null)
			{
				this._heroHeadItem = this._heroHeadObj.AddComponent<HeroHeadItem>();
			}
		}
		this._heroHeadItem.Initialize();
		if (this._heroHeadItem != null)
		{
			if (vo != null)
			{
				this._heroHeadItem.gameObject.SetActive(true);
				this._heroHeadItem.UpdateHeroHead(vo, showType, value);
			}
			else
			{
				this._heroHeadItem.gameObject.SetActive(false);
				// UpdateHeroHead with null only clears the stored VO; the hidden item keeps its
				// old sprites.
				this._heroHeadItem.UpdateHeroHead(null, 1, 0);
			}
			this.isClick = false;
			this.isEmpty = !this._heroHeadItem.gameObject.activeSelf;
		}
	}
	/// <summary>
	/// Does nothing before the first refresh has created the head item.
	/// </summary>
	public void SetHeroHeadItemBySortTypeInSlot(string sortType)
	{
		if (this._heroHeadItem != null)
		{
			this._heroHeadItem.SetShowTypeBySortType(sortType);
		}
	}
	/// <summary>
	/// Only acts once a head object exists. It goes through the setter with null, which hides the
	/// item and marks the slot empty.
	/// </summary>
	public void Empty()
	{
		if (this.heroPos.transform.childCount > 0)
		{
			this.heroHeadItem = null;
		}
	}
}

/*
 * Lets the player pick one of ten hero sort orders from buttons cloned from a template at Init.
 * OnEnter receives the current key as a string and highlights its button. Tapping a button closes
 * the dialog and sends MAIN_HERO_SORT_CHANGE with that key through GameData.actor.Notify. Click
 * binding and highlighting are virtual so a subclass can change them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroChooseSortOrderView : Dialog {
    /// <summary>
    /// Wraps one cloned sort button with its key and swaps its sprite between a selected and an
    /// unselected image.
    /// </summary>
    public class SortOrderHeroItem {
        public UIButton sortItemButton;
        private Image buttonImage;
        public string sortType;
        private bool _isSelect;

        public SortOrderHeroItem(GameObject obj) {
            this.sortItemButton = obj.GetComponent<UIButton> ();
            this.buttonImage = obj.GetComponent<Image> ();
        }

        public void SetSelectStatus(bool isSelect) {
            // Skips work when the state is unchanged; since the flag starts false, a first call
            // with false keeps the template's sprite.
            if (this._isSelect == isSelect) {
                return;
            }
            this._isSelect = isSelect;
            if (this._isSelect) {
                UIUtils.SetSprite (this.buttonImage, "button_07", false);
            } else {
                UIUtils.SetSprite (this.buttonImage, "button_06", false);
            }
        }
    }

    public const string UI_RES_NAME = "HeroChooseSortOrderPanel";
    public UIText _titleText;
    public UIButton _closeButton;
    protected GameObject _layout;
    protected GameObject _sortObj;
    protected string _currentSortType;
    /// <summary>
    /// Each string is both the localization key for a button label and the sort key sent on
    /// selection and matched in RefreshCurrentSortType.
    /// </summary>
    protected string[] _sortStrings = new string[] {
        "HERO_SORT_TYPE_STAR", "HERO_SORT_TYPE_ATTR", "HERO_SORT_TYPE_WEAPON_TYPE",
        "HERO_SORT_TYPE_MOVE_TYPE", "HERO_SORT_TYPE_LEVEL", "HERO_SORT_TYPE_TOTAL_VALUE",
        "HERO_SORT_TYPE_HP", "HERO_SORT_TYPE_ATK", "HERO_SORT_TYPE_SPEED", "HERO_SORT_TYPE_RES"
    };
    protected List<SortOrderHeroItem> _sortItemList = new List<SortOrderHeroItem>();

    public override void Init() {
        base.Init();
        this.dispose = true;
        this.InitComponent();
        this.CreateSortItemButton();
    }

    private void InitComponent() {
        _layout = uiComponents.objs[0];
        _sortObj = uiComponents.objs[1];
        _titleText = (UIText)uiComponents.texts[0];
        _closeButton = (UIButton)uiComponents.buttons[0];
        _closeButton.buttonText.text = Game.LOC_TEXT("BTN_04");
        _titleText.text = Game.LOC_TEXT("HERO_SORT_TYPE_VIEW_01");
    }

    public override void OnEnter() {
        base.OnEnter();
        // data must be the key string of the sort order now in use.
        this._currentSortType = (string)data;
        this.RefreshCurrentSortType();
    }

    public override void OnExit() {
        base.OnExit();
    }

    public override void AddListener() {
        base.AddListener();
        UIEventTrigger.Get(this._closeButton).onClick = delegate(GameObject p) {
            Game.ViewManager.CloseView(this);
        };
        Game.SoundManager.Binder.BindGameObjectClickSound(this._closeButton.gameObject, "audio_button_cancel");
    }

    public override void RemoveListener() {
        base.RemoveListener();
    }

    private void CreateSortItemButton() {
        for (int i = 0; i < _sortStrings.Length; i++) {
            // Each clone is parented under the layout object without keeping world position; the
            // template is hidden after the loop so only clones show.
            SortOrderHeroItem sortItem = new SortOrderHeroItem (GameObject.Instantiate (this._sortObj, this._layout.transform, false));
            sortItem.sortItemButton.buttonText.text = Game.LOC_TEXT (this._sortStrings [i]);
            sortItem.sortType = this._sortStrings [i];
            this._sortItemList.Add (sortItem);
            this.OnClickSortItemCallBack (sortItem);
        }
        this._sortObj.gameObject.SetActive (false);
    }

    protected virtual void OnClickSortItemCallBack(SortOrderHeroItem sortItem) {
        UIEventTrigger.Get (sortItem.sortItemButton).onClick = delegate(GameObject p) {
            // The chosen key goes out after closing, to whatever listens for
            // MAIN_HERO_SORT_CHANGE.
            Game.ViewManager.CloseView<HeroChooseSortOrderView> ();
            GameData.actor.Notify ("MAIN_HERO_SORT_CHANGE", sortItem.sortType);
        };
    }

    protected virtual void RefreshCurrentSortType() {
        foreach (SortOrderHeroItem tmpSortItem in this._sortItemList) {
            if (tmpSortItem.sortType == this._currentSortType) {
                tmpSortItem.SetSelectStatus (true);
            } else {
                tmpSortItem.SetSelectStatus (false);
            }
        }
    }

}

/*
 * Monthly card purchase dialog that binds its buttons and texts by fixed index from uiComponents
 * and sets its static localized labels once in Init. Each OnEnter rewrites the title, amount and
 * buy button texts with literal strings. Apart from the Dialog base behavior, it attaches no
 * listeners and makes no purchase call.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using jsonDic = System.Collections.Generic.Dictionary<string, object>;

public class ShopBuyMonthlyCardView : Dialog
{
    private UIButton _returnButton;
    private UIButton _buyButton;
    private UIText _titleText;
    private UIText _endTimeText;
    private UIText _des_1_text;
    private UIText _currencyAmountText;
    private UIText _des_2_text;
    private UIText _contentText;
    private UnityEngine.UI.Image _currencyImage;
    private GameObject _layout;

    public override void Init()
    {
        base.Init();
        InitComponent();
    }

    /// <summary>
    /// Indexes follow the order of the panel's uiComponents lists. texts[1] is not bound.
    /// </summary>
    private void InitComponent()
    {
        _returnButton = this.uiComponents.buttons[0] as UIButton;
        this._returnButton.buttonText.text = Game.LOC_TEXT("BTN_38");

        _buyButton = this.uiComponents.buttons[1] as UIButton;
        _titleText = this.uiComponents.texts[0] as UIText;

        _endTimeText = this.uiComponents.texts[2] as UIText;

        _des_1_text = this.uiComponents.texts[3] as UIText;
        this._des_1_text.text = Game.LOC_TEXT("SHOP_VIEW_08");

        _currencyAmountText = this.uiComponents.texts[4] as UIText;

        _des_2_text = this.uiComponents.texts[5] as UIText;
        this._des_2_text.text = Game.LOC_TEXT("SHOP_VIEW_09");

        _contentText = this.uiComponents.texts[6] as UIText;

        // _layout is bound here but not used by this class.
        _layout = this.uiComponents.objs[0];
    }


    public override void OnEnter()
    {
        base.OnEnter();
        RefreshView();
    }

    /// <summary>
    /// Runs on every entry and overwrites these three texts with literal strings, without reading
    /// any product data.
    /// </summary>
    private void RefreshView()
    {
        this._titleText.text = "月卡名称";
        this._currencyAmountText.text = "数量";
        this._buyButton.buttonText.text = "价格";
    }

    public override void AddListener()
    {
        base.AddListener();
    }


    public override void RemoveListener()
    {
        base.RemoveListener();
    }

    public override void OnExit()
    {
        base.OnExit();
    }
}

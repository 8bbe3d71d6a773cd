/*
 * A confirmation dialog for restoring stamina either by spending an article or by paying a
 * currency, chosen by a type string passed as view data. OnEnter reads that data, looks up the
 * player's holding and the configured cost, and shows the amount before and after. The use button
 * hands the request to the main top view model. After it completes, the dialog closes and shows an
 * alert whose button can start a site combat passed in with the data.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyStaminaConsumeView : Dialog
{
    public const string UI_RES_NAME = "BuyStaminaConsumePanel";
    
    UIText _contentText;
    UIText _amountText;
    UIButton _returnButton;
    UIButton _useButton;
    Image _comsumeImage;

    private int _currentAmount;

    private ObjectValue<Article> _exChangeArticle;
    private Money _buyStaminaMoney;
    private int _consumeAmount;
    private string _exchangeType;
    public const string EXCHANGE_BY_ARTICLE = "article";
    public const string EXCHANGE_BY_MONEY = "money";

    MainTopViewModel _viewModel;
    SiteDetailVO _siteDetailVO;
    CombatForm _form;
    CombatEnemyForm _enemyForm;
    bool _openCombat;

    public BuyStaminaConsumeView()
    {
    }

    public override void Init()
    {
        base.Init();

        this.InitComponent();
        _viewModel = Game.ViewModelManager.mainTopViewModel;
    }

    void InitComponent()
    {
        _contentText = uiComponents.texts[0] as UIText;

        // Both costs are read once here in Init; OnEnter uses these stored values.
        _exChangeArticle = ConfigValue.GetExchangeStaminaCost();
        _buyStaminaMoney = ConfigValue.GetStaminaCost();

        _amountText = uiComponents.texts[1] as UIText;
        _returnButton = uiComponents.buttons[0] as UIButton;
        _useButton = uiComponents.buttons[1] as UIButton;

        _returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");
        _useButton.buttonText.text = Game.LOC_TEXT("BTN_39");

        _comsumeImage = uiComponents.images[0];
    }

    public override void OnEnter()
    {
        base.OnEnter();
        object[] args;
        // An object[] carries the type at index 0 plus the site, form and enemy form used to start
        // combat afterwards. Any other data is cast as the bare type string and turns combat start
        // off.
        if (data is object[])
        {
            args = (object[])data;
            _exchangeType = args[0] as string;
            _siteDetailVO = args[1] as SiteDetailVO;
            _form = args[2] as CombatForm;
            _enemyForm = args[3] as CombatEnemyForm;
            _openCombat = true;
        }
        else
        {
            _exchangeType = (string)data;
            _openCombat = false;
        }

        // The article is looked up even for money, because its name appears in both localized
        // messages.
        var actorArticle = GameData.actor.GetActorArticle(_exChangeArticle.obj.id);
        var article = DataHelper.GetArticle(_exChangeArticle.obj.id);
        if (_exchangeType == EXCHANGE_BY_ARTICLE)
        {
            _contentText.text = Game.LOC_TEXT("TIPS_STAMINA_VIEW_04", article.name, _viewModel.GetMaxStamina());
            // A player holding none of the article has no entry, which counts as zero.
            if (actorArticle == null)
            {
                _currentAmount = 0;
            }
            else
            {
                _currentAmount = actorArticle.amount;
            }
            _consumeAmount = _exChangeArticle.value;
            UIUtils.SetSprite(_comsumeImage, article.resource.icon1);
        }
        else if (_exchangeType == EXCHANGE_BY_MONEY)
        {
            var money = GameData.actor.money[_buyStaminaMoney.currency.id];
            _contentText.text = Game.LOC_TEXT("TIPS_STAMINA_VIEW_05", article.name, money.currency.name, _viewModel.GetMaxStamina());
            _currentAmount = (int)money.amount;
            _consumeAmount = (int)_buyStaminaMoney.amount;
            UIUtils.SetSprite(_comsumeImage, money.currency.resource.icon1);
        }
        // Shows the holding and what remains after the cost; for example, holding 5 with a cost of
        // 2 shows 5 → 3. If the type matches neither constant, the amounts from the previous
        // opening are kept.
        _amountText.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFC51DFF> → {1}</color>", _currentAmount, (_currentAmount - _consumeAmount));
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_returnButton).onClick = OnClickReturnButton;
        UIEventTrigger.Get(_useButton).onClick = OnClickUseButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_returnButton).onClick = null;
        UIEventTrigger.Get(_useButton).onClick = null;
    }

    void OnClickReturnButton(GameObject go)
    {
        this.Close();
    }

    void OnClickUseButton(GameObject go)
    {
        if (_exchangeType == EXCHANGE_BY_ARTICLE)
        {
            // The view model performs the exchange, and the callback closes this dialog and shows
            // the result alert.
            _viewModel.ExchangeStaminByArticle(() =>
            {
                this.ExchangeOrBuyStaminaCallback();
            });
        }
        else if (_exchangeType == EXCHANGE_BY_MONEY)
        {
            // Funds are checked again when the button is pressed, with the cost read anew from
            // config. If the player is short, this dialog closes and an alert opens whose blue
            // button leads to the shop.
            var staminaCost = ConfigValue.GetStaminaCost();
            var hasMoney = GameData.actor.GetMoney(staminaCost.currency.id);
            if (staminaCost.amount > hasMoney)
            {
                this.Close();
                var view = Game.ViewManager.ShowView<AlertView>();
                view.SetContent(Game.LOC_TEXT_N("TIPS_STAMINA_VIEW_06", staminaCost.currency.name))
                .SetRedLabel(Game.LOC_TEXT("BTN_02"))
                .SetBlueLabel(Game.LOC_TEXT_N("BTN_55"))
                .SetBlueBtnHandler(()=> {
                    Game.ViewManager.OpenShopView();
                });
            }
            else
            {
                _viewModel.BuyStamina(() =>
                {
                    this.ExchangeOrBuyStaminaCallback();
                });
            }
        }
    }

    void ExchangeOrBuyStaminaCallback()
    {
        // The dialog closes before the alert is shown, and the alert's handler still reads the
        // fields kept on this instance.
        this.Close();
        var alertView = Game.ViewManager.ShowView<AlertView>();
        alertView.SetContent(Game.LOC_TEXT("TIPS_STAMINA_VIEW_07"))
        .SetBlueLabel(Game.LOC_TEXT("BTN_01"))
        .SetBlueBtnHandler(()=> {
            // Combat starts only when the dialog was opened with the array form. Sites of type 101
            // start through the chain challenge view model by chapter, and other sites start with
            // the saved forms.
            if (_siteDetailVO != null && _openCombat)
            {
                if (_siteDetailVO.type != 101)
                {
                    Game.ViewModelManager.siteDetailViewModel.StartSiteCombat(_siteDetailVO, _form, _enemyForm);
                }
                else
                {
                    Game.ViewModelManager.chainChallengeViewModel.StartChainFirstSiteCombat(_siteDetailVO.chapterId);
                }
                // Clearing the site keeps a second press of the alert button from starting the
                // combat again.
                _siteDetailVO = null;
            }

        });
    }
}

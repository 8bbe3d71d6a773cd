/*
 * Confirms buying an extra arena chance paid either with an article or with money, and the data
 * string picks which. Both costs are read once in Init from config. On enter it shows the cost
 * item's name and icon and the held amount before and after paying. Use asks the view model to
 * buy, then fetches fresh opponents, and only then closes and opens the choose view.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaConsumeArticleView : Dialog {
   public const string UI_RES_NAME = "ArenaConsumeArticlePanel";
   
   private UIText _titleText;   
   private UIText _contentText;   
   private UIText _amountText;   
   private UIButton _returnButton;   
   private UIButton _useButton;   
   private UnityEngine.UI.Image _comsumeImage;   
   
   private ArenaViewModel _viewModel;

   private int _currentAmount;

   private ObjectValue<Article> _exChangeArticle;
   private Money _buyArenaMoney;
   private int _consumeAmount;
   private string _exchangeType;
   /// <summary>
   /// The data value that selects the article payment path.
   /// </summary>
   public const string EXCHANGE_BY_ARTICLE = "article";
   /// <summary>
   /// The data value that selects the money payment path.
   /// </summary>
   public const string EXCHANGE_BY_MONEY = "money";
   
   public override void Init() {
      base.Init();
      InitComponent();
      _viewModel = Game.ViewModelManager.arenaViewModel;
   }

   private void InitComponent() {
      _titleText = uiComponents.texts[0] as UIText;
      _titleText.text = Game.LOC_TEXT("ARENA_TIPS_VIEW_03");
      _contentText = uiComponents.texts[1] as UIText;
      _exChangeArticle = ConfigValue.GetExchangeArenaCost();
      _buyArenaMoney = ConfigValue.GetBuyArenaCost();
      _amountText = uiComponents.texts[2] as UIText;
      _returnButton = uiComponents.buttons[0] as UIButton;
      _useButton = uiComponents.buttons[1] as UIButton;
      _returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");
      _useButton.buttonText.text = Game.LOC_TEXT("BTN_39");
      _comsumeImage = uiComponents.images[0];
   }

   public override void OnEnter() {
      base.OnEnter();
      // Any other string matches neither branch and leaves the previous amounts and texts shown.
      _exchangeType = (string)data;
      if (_exchangeType == EXCHANGE_BY_ARTICLE) {
         var actorArticle = GameData.actor.GetActorArticle(_exChangeArticle.obj.id);
         _contentText.text = Game.LOC_TEXT("ARENA_TIPS_VIEW_04", actorArticle.article.name);
         _currentAmount = actorArticle.amount;
         _consumeAmount = _exChangeArticle.value;
         UIUtils.SetSprite(_comsumeImage, actorArticle.article.resource.icon1);   
      }
      else if (_exchangeType == EXCHANGE_BY_MONEY) {
         var money = GameData.actor.money[_buyArenaMoney.currency.id];
         _contentText.text = Game.LOC_TEXT("ARENA_TIPS_VIEW_04", money.currency.name);
         // The money amount is truncated to int for display.
         _currentAmount = (int) money.amount;
         _consumeAmount = (int) _buyArenaMoney.amount;
         UIUtils.SetSprite(_comsumeImage, money.currency.resource.icon1);   
      }
      
      // For example, 5 held at a cost of 1 shows 5 → 4. The after value is plain subtraction, so a
      // cost above the held amount shows a negative number.
      _amountText.text = $"<color=#FFFFFFFF>{_currentAmount}</color><color=#FFC51DFF> → {_currentAmount - _consumeAmount}</color>";   
   }
   
   public override void OnExit() {
      base.OnExit();
   }

   public override void AddListener() {
      base.AddListener();
      UIEventTrigger.Get(_returnButton).onClick = OnClickReturnButton;
      UIEventTrigger.Get(_useButton).onClick = OnClickUseButton;
   }

   public override void RemoveListener() {
      base.RemoveListener();
      UIEventTrigger.Get(_returnButton).onClick = null;
      UIEventTrigger.Get(_useButton).onClick = null;
   }
   
   private void OnClickReturnButton(GameObject go) {
      Close(null);
   }

   private void OnClickUseButton(GameObject go) {
      // Closing waits for both the purchase and the opponent refresh, so the choose view opens
      // with new opponents.
      _viewModel.BuyArenaChance(_exchangeType, () => {
         _viewModel.GetArenaOpponents(() => {
            Close(null);
            Game.ViewManager.OpenArenaChooseView();
         });
      });
   }
}

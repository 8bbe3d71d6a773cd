/*
 * Runs a full-screen arena opponent picker with a fixed set of three slots. Init creates the
 * prefab slot plus two clones and wires them all to one click handler. Each enter opens the team
 * and top views, fetches opponents from the view model, fills slots in order and hides any spares.
 * Clicks are ignored for 0.2 s after entering. Picking a slot opens the challenge confirm view
 * with that opponent. Quitting by button, back key or the top view's callback opens the quit view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArenaChooseView : BaseView {
   public const string UI_RES_NAME = "ArenaChoosePanel";
   
   /// <summary>
   /// Wraps an action passed as view data; here it hands the quit handler to ArenaChooseTopView.
   /// </summary>
   public class CallbackData {
      public System.Action callback;

      public CallbackData(System.Action _callback) {
         callback = _callback;
      }
   }
   
   private UIText _titleText;
   private UIButton _quitButton;
   private GameObject _Layout;
   
   private ArenaViewModel _viewModel;
   private List<ArenaOpponentVO> _opponentVos;
   private ArenaOpponentItem _opponentItem;
   /// <summary>
   /// Total slots, counting the template.
   /// </summary>
   private const int OPPONENT_COUNT = 3;
   private List<ArenaOpponentItem> _opponentItemList;

   private bool _isCanClick;
   public override void Init() {
      base.Init();
      _viewModel = Game.ViewModelManager.arenaViewModel;
      InitComponent();
      InitStaticalLabels();
      InitOpponentItemList();
      viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
   }

   public override void OnBackKeyHandler() {
      OnClickQuitButton(null);
   }

   private void InitComponent() {
      _titleText = uiComponents.texts[0] as UIText;
      _quitButton = uiComponents.buttons[0] as UIButton;
      // The slot component is added at runtime to the template; the clones made from it carry the
      // same component type.
      _opponentItem = uiComponents.objs[0].AddComponent<ArenaOpponentItem>();
      _Layout = uiComponents.objs[1];
      _opponentItem.Initialize();
   }

   private void InitStaticalLabels() {
      _titleText.text = Game.LOC_TEXT("ARENA_CHOOSE_VIEW_01");
      _quitButton.buttonText.text = Game.LOC_TEXT("BTN_38");
   }

   private void InitOpponentItemList() {
      _opponentItemList = new List<ArenaOpponentItem>();
      _opponentItemList.Add(_opponentItem);
      // Makes OPPONENT_COUNT - 1 clones, two here, so the list holds three slots.
      for (int i = 0; i < OPPONENT_COUNT - 1; i++) {
         ArenaOpponentItem opponentItem = Instantiate(_opponentItem, _Layout.transform, false);
         opponentItem.Initialize();
         _opponentItemList.Add(opponentItem);
      }

      foreach (var item in _opponentItemList) {
         // All slots share one handler, which finds the clicked slot's data through its component.
         UIEventTrigger.Get(item).onClick = OnClickOpponentItem;
      }
   }

   /// <summary>
   /// A slot that keeps the ArenaOpponentVO it displays so the click handler can pass it on.
   /// </summary>
   class ArenaOpponentItem : CustomComponent {
      public ArenaOpponentVO arenaOpponentVO;

      private Image _heroImage;
      private UIText _stepText;
      private UIText _scoreText;

      protected override void InitComponent() {
         base.InitComponent();
         _heroImage = uiComponents.images[0];
         _stepText = uiComponents.texts[0] as UIText;
         _scoreText = uiComponents.texts[1] as UIText;
      }

      public void UpdateArenaOpponentItem(ArenaOpponentVO arenaOpponentVO) {
         this.arenaOpponentVO = arenaOpponentVO;
         UIUtils.SetSprite(_heroImage, arenaOpponentVO.imageName);
         // Difficulty picks the score text style; any other value keeps the previous style.
         if (arenaOpponentVO.diff == 0) {
            _scoreText.StyleName = "1_36_C006_4_C005";
         } else if (arenaOpponentVO.diff == 1) {
            _scoreText.StyleName = "1_36_C020_4_C005";
         } else if (arenaOpponentVO.diff == 2) {
            _scoreText.StyleName = "1_36_C018_4_C005";
         }
         
         _stepText.text = arenaOpponentVO.step.ToString();
         _scoreText.text = arenaOpponentVO.scoreRange;
      }
   }

   public override void OnEnter() {
      base.OnEnter();
      Game.ViewManager.ShowView<CombatTeamsView>(false, false, true);
      Game.ViewManager.ShowView<ArenaChooseTopView>(new CallbackData(() => {
         OnClickQuitButton(null);
      }), false, true);
      _opponentVos = _viewModel.GetArenaOpponentDatas();
      RefreshOpponentItems();
      // Clicks are locked for 0.2 s after each enter, including the quit path.
      _isCanClick = false;
      Utils.SetTimeout(() => _isCanClick = true, 0.2f);
   }

   public override void AddListener() {
      base.AddListener();
      UIEventTrigger.Get(_quitButton).onClick = OnClickQuitButton;
   }

   public override void RemoveListener() {
      base.RemoveListener();
      UIEventTrigger.Get(_quitButton).onClick = null;
   }

   private void OnClickQuitButton(GameObject go) {
      if (!_isCanClick)
         return;
      Game.ViewManager.ShowView<ArenaQuitView>(null, false, true);
   }

   public override void OnExit() {
      base.OnExit();
   }

   private void RefreshOpponentItems() {
      // For example, with 2 opponents, slots 0 and 1 are shown and filled and slot 2 is hidden. A
      // null list hides all slots.
      if (_opponentVos != null) {
         for (int i = 0; i < _opponentItemList.Count; i++) {
            if (i < _opponentVos.Count) {
               _opponentItemList[i].gameObject.SetActive(true);
               _opponentItemList[i].UpdateArenaOpponentItem(_opponentVos[i]);
            } else {
               _opponentItemList[i].gameObject.SetActive(false);
            }
         }
      } else {
         for (int i = 0; i < _opponentItemList.Count; i++) {
            _opponentItemList[i].gameObject.SetActive(false);
         }
      }
   }

   private void OnClickOpponentItem(GameObject go) {
      if (!_isCanClick)
         return;
      // Relies on the component added in Init being on the clicked object.
      ArenaOpponentItem opponentItem = go.GetComponent<ArenaOpponentItem>();
      Game.ViewManager.ShowView<ArenaChallengeConfirmView>(opponentItem.arenaOpponentVO, false, true);
   }
}

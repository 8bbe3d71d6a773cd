/// <summary>
/// Confirms a challenge against one arena opponent passed in as an ArenaOpponentVO through data. It
/// shows the opponent's first hero name, difficulty and score range. Return just closes. Attack
/// logs an event, closes, and 0.2 s later starts combat through the view model with the actor
/// looked up on enter.
/// </summary>
public class ArenaChallengeConfirmView : Dialog {
   public const string UI_RES_NAME = "ArenaChallengeConfirmPanel";
   
   private UIText _titleText;   
   private UIText _playerNameText;      
   private UIText _diffText;   
   private UIText _desText;   
   private UIText _pointText;   
   private UIButton _returnBtn;   
   private UIButton _attackBtn;   

   private ArenaOpponentVO _arenaOpponentVO;
   private ArenaViewModel _viewModel;
   private ArenaActor _arenaActor;

   public override void Init() {
      base.Init();
      InitComponent();
      _viewModel = Game.ViewModelManager.arenaViewModel;
   }

   private void InitComponent() {
      _titleText = uiComponents.texts[0] as UIText;
      _playerNameText = uiComponents.texts[1] as UIText;
      _diffText = uiComponents.texts[2] as UIText;
      _desText = uiComponents.texts[3] as UIText;
      _pointText = uiComponents.texts[4] as UIText;
      _attackBtn = uiComponents.buttons[0] as UIButton;
      _attackBtn.buttonText.text = Game.LOC_TEXT("BTN_37");
      _returnBtn = uiComponents.buttons[1] as UIButton;
      _returnBtn.buttonText.text = Game.LOC_TEXT("BTN_04");
      _titleText.text = Game.LOC_TEXT("ARENA_CHOOSE_VIEW_04");
      _desText.text = Game.LOC_TEXT("ARENA_CHOOSE_VIEW_03");
   }

   public override void OnEnter() {
      base.OnEnter();
      // Uses an as cast, so data of another type gives null and Refresh fails on it.
      _arenaOpponentVO = data as ArenaOpponentVO;
      Refresh();
      // Fetched after Refresh; only OnClickAttack uses it.
      _arenaActor = _viewModel.GetArenaActorById(_arenaOpponentVO.actorId);
   }

   private void Refresh() {
      _playerNameText.text = _arenaOpponentVO.firstHeroName;
      // Difficulty 0, 1 and 2 pick one of three words inserted into the same format text; any
      // other value leaves the previous text in place.
      if (_arenaOpponentVO.diff == 0) {
         _diffText.text = Game.LOC_TEXT("ARENA_CHOOSE_VIEW_02", Game.LOC_TEXT("ARENA_CHOOSE_VIEW_05"));
      }
      else if (_arenaOpponentVO.diff == 1) {
         _diffText.text = Game.LOC_TEXT("ARENA_CHOOSE_VIEW_02", Game.LOC_TEXT("ARENA_CHOOSE_VIEW_06"));
      }
      else if (_arenaOpponentVO.diff == 2) {
         _diffText.text = Game.LOC_TEXT("ARENA_CHOOSE_VIEW_02", Game.LOC_TEXT("ARENA_CHOOSE_VIEW_07"));
      }

      _pointText.text = _arenaOpponentVO.scoreRange;
   }

   public override void AddListener() {
      base.AddListener();
      UIEventTrigger.Get(_returnBtn).onClick = OnClickReturn;
      UIEventTrigger.Get(_attackBtn).onClick = OnClickAttack;
   }

   public override void RemoveListener() {
      base.RemoveListener();
      UIEventTrigger.Get(_returnBtn).onClick = null;
      UIEventTrigger.Get(_attackBtn).onClick = null;
   }

   public override void OnExit() {
      base.OnExit();
   }
   
   private void OnClickReturn(UnityEngine.GameObject go) {
      Close(null);
   }

   private void OnClickAttack(UnityEngine.GameObject go) {
      // Logs the current season tier, a fixed event name and the opponent's score range.
      FBUtils.LogUnlockedAchievementEvent(Game.ViewModelManager.arenaViewModel.GetCurrentSeasonTier(), "Arena_Begin", _arenaOpponentVO.scoreRange);
      Close(null);
      // Combat starts after the dialog has closed; the lambda reads _arenaActor and
      // _arenaOpponentVO when it fires.
      Utils.SetTimeout(() => {
         _viewModel.StartArenaCombat(_arenaActor, _arenaOpponentVO);
      }, 0.2f);
   }
}

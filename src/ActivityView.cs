/*
 * Runs a carousel dialog that shows one event banner at a time, with page dots, left and right
 * buttons and swipe gestures. On enter it sorts the view model's event list by sn, builds one dot
 * per event, starts downloading every banner into a sprite cache and shows page 0. Every page turn
 * goes through LeftChange or RightChange. These wrap the index, block further turns for 0.4 s and
 * swap the image and dot while the banner is off-screen mid-slide. On exit the cached textures are
 * destroyed and the actor is notified.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ActivityView : Dialog {
   public const string UI_RES_NAME = "ActivityPanel";
   private UIButton _leftButton;
   private UIButton _rightButton;
   private UIButton _confirmButton;

   private GameObject _pointLayout;
   /// <summary>
   /// Dots keyed by page index. Key 0 is the template _pointObj itself, and clones stay here across
   /// opens so later opens reuse them.
   /// </summary>
   private Dictionary<int, GameObject> _pointDic = new Dictionary<int, GameObject>();
   private GameObject _pointObj;

   private GameObject _activityGO;

   /// <summary>
   /// Downloaded sprites keyed by the raw imageUrl template, before language substitution, so there
   /// is one entry per event image. ClearTexture empties it on exit.
   /// </summary>
   private Dictionary<string, Sprite> _spriteDic = new Dictionary<string, Sprite>();

   private UIText _titleText;

   private ActivityViewModel _viewModel;
   private List<ActorEvent> _actorEvents;
   private ActorEvent _currentActorEvent;
   private int _currentPageIndex;

   private float _startTime;
   public float _startPosX;
   public float _endPosX;

   /// <summary>
   /// Longest swipe in seconds that still turns the page; a drag lasting this long or longer is
   /// ignored.
   /// </summary>
   public float delayTime = 0.5f;
   /// <summary>
   /// Minimum horizontal travel in pixels for a swipe. For example, a start of 300 and an end of
   /// 380 give 80, which is not over 100, so the drag is ignored.
   /// </summary>
   public float distance = 100f;

   /// <summary>
   /// OnClickActivityImage ignores clicks while this is set between drag begin and drag end.
   /// </summary>
   private bool _isDrag;
   
   /// <summary>
   /// Set for 0.4 s after each page turn, matching the two 0.2 s halves of MoveAnimation; any turn
   /// requested inside that window is dropped.
   /// </summary>
   private bool _isScrolling;

   public override void Init() {
      base.Init();
      InitComponent();
      _viewModel = Game.ViewModelManager.activityViewModel;
   }

   private void InitComponent() {
      _leftButton = uiComponents.buttons[0] as UIButton;
      _rightButton = uiComponents.buttons[1] as UIButton;
      _confirmButton = uiComponents.buttons[2] as UIButton;
      _pointLayout = uiComponents.objs[0];
      _pointObj = uiComponents.objs[1];
      _activityGO = uiComponents.objs[2];
      _titleText = uiComponents.texts[0] as UIText;

      _titleText.text = Game.LOC_TEXT("MAIN_CITY_VIEW_01");
      _confirmButton.buttonText.text = Game.LOC_TEXT("BTN_01");
   }

   public override void OnEnter() {
      base.OnEnter();
      _actorEvents = _viewModel.actorEvents;
      // Sorts the view model's list in place, since it is the same reference, ascending by sn, so
      // page order follows sn.
      _actorEvents.Sort((item1, item2) => item1.@event.sn.CompareTo(item2.@event.sn));
      CreatePoint();
      CreateAllActivitySprite();
      _currentPageIndex = 0;
      // Page 0 must exist, so the list needs at least one event here.
      _currentActorEvent = _actorEvents[_currentPageIndex];
      RefreshActivityImage(_currentActorEvent);
      RefreshPoint(_currentPageIndex);
   }

   public override void OnExit() {
      base.OnExit();
      ClearTexture();
      GameData.actor.Notify("ACTIVITY_VIEW_CLOSE");
   }

   public override void AddListener() {
      base.AddListener();
      UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirmButton;
      UIEventTrigger.Get(_leftButton).onClick = OnClickLeftButton;
      UIEventTrigger.Get(_rightButton).onClick = OnClickRightButton;
      UIEventTrigger.Get(_activityGO).onBeginDrag = OnBeginDarg;
      UIEventTrigger.Get(_activityGO).onEndDrag = OnEndDrag;
      UIEventTrigger.Get(_activityGO).onClick = OnClickActivityImage;
   }

   public override void RemoveListener() {
      base.RemoveListener();
      UIEventTrigger.Get(_confirmButton).onClick = null;
   }

   private void OnClickConfirmButton(GameObject go) {
      Close(null);
   }

   private void CreatePoint() {
      // The template is always dot 0, whatever the event count.
      _pointDic[0] = _pointObj;
      if (_actorEvents == null) {
         _pointDic[0].SetActive(false);
         return;
      }

      // Clones only indexes past the dots that already exist. With 3 events on the first open
      // there is only the template, so i=1 and i=2 each add a clone. A later open with 2 events
      // adds none.
      for (int i = 1; i < _actorEvents.Count; i++) {
         if (i >= _pointDic.Count) {
            GameObject newPoint = Instantiate(_pointObj, _pointLayout.transform, false);
            _pointDic[i] = newPoint;
         }
      }
      
      // Hides every dot and its highlight child first; dots without children are left as they are.
      foreach (KeyValuePair<int, GameObject> valuePair in _pointDic) {
         if (valuePair.Value.transform.childCount != 0) {
            valuePair.Value.SetActive(false);
            valuePair.Value.transform.GetChild(0).gameObject.SetActive(false);
         }
      }

      // Re-shows only the first Count dots, so extra dots left from a larger earlier list stay
      // hidden.
      for (int i = 0; i < _actorEvents.Count; i++) {
         GameObject pointObject;
         if (_pointDic.TryGetValue(i, out pointObject)) {
            pointObject.SetActive(true);
         }
      }
   }

   private void RefreshPoint(int index) {
      // Child 0 of each dot is its highlight; only the dot whose key equals index is lit.
      foreach (KeyValuePair<int, GameObject> valuePair in _pointDic) {
         if (valuePair.Key == index) {
            valuePair.Value.transform.GetChild(0).gameObject.SetActive(true);
         } else {
            valuePair.Value.transform.GetChild(0).gameObject.SetActive(false);
         }
      }
   }

   private void RefreshActivityImage(ActorEvent actorEvent) {
      UIComponents uiComponent = _activityGO.GetComponent<UIComponents>();
      GameObject loadingObj = uiComponent.objs[0];
      Image _activityImage = uiComponent.images[0];
      // The banner stays hidden behind the loading object until a sprite is available, either from
      // the cache or from a download.
      _activityImage.gameObject.SetActive(false);
      loadingObj.SetActive(true);
      Sprite sprite;
      if (_spriteDic.TryGetValue(actorEvent.@event.imageUrl, out sprite)) {
         _activityImage.sprite = sprite;
         _activityImage.gameObject.SetActive(true);
         loadingObj.gameObject.SetActive(false);
      } else {
         CreateActivitySprite(actorEvent, sprite1 => {
            // A download can finish after the user has paged on. Its result is dropped here so it
            // doesn't replace the newer page's image, though CreateActivitySprite has still cached
            // it.
            if (actorEvent != _currentActorEvent)
               return;
            _activityImage.sprite = sprite1;
            _activityImage.gameObject.SetActive(true);
            loadingObj.gameObject.SetActive(false);
         });
      }
   }

   /// <summary>
   /// Prefetches every banner without callbacks so that later page turns usually hit the cache.
   /// </summary>
   private void CreateAllActivitySprite() {
      if (_actorEvents != null)
         for (int i = 0; i < _actorEvents.Count; i++) {
            CreateActivitySprite(_actorEvents[i]);
         }
   }

   private void CreateActivitySprite(ActorEvent actorEvent, System.Action<Sprite> callBack = null) {
      Dictionary<string, string> dict = new Dictionary<string, string>();
      dict.Add("language", Game.LanguageManager.language);
      // Fills the language placeholder of the imageUrl template with the current language; the
      // cache key stays the unfilled template.
      string url = StringUtils.fmt(actorEvent.@event.imageUrl, dict);
      UIUtils.GetSpriteByURL(url, (sprite) => {
         _spriteDic[actorEvent.@event.imageUrl] = sprite;
         Utils.SafeInvoke(callBack, sprite);
      });
   }

   private void OnClickActivityImage(GameObject go) {
      if (!_isDrag) {
         string currentActivityPath = _currentActorEvent.@event.path;
         Log.Debug("currentActivityPath", currentActivityPath);
         GameUtil.GotoPath(currentActivityPath);
      }
   }

   /// <summary>
   /// A direction of 1 slides right and -1 slides left. The banner moves off-screen by screen width
   /// plus 100 in 0.2 s, runs the callback, jumps to the opposite side, then slides back to 0 in
   /// another 0.2 s.
   /// </summary>
   private void MoveAnimation(int direction, System.Action callBack) {
      RectTransform rectTrans = _activityGO.GetComponent<RectTransform>();
      float moveDistance = Screen.width + 100;
      Sequence sequence = DOTween.Sequence();
      const float time = 0.2f;
      sequence.Insert(0, rectTrans.DOAnchorPosX(direction * moveDistance, time).OnComplete(() => {
         // Content is swapped while the banner is off-screen, so the new page slides in already
         // showing.
         callBack();
         rectTrans.gameObject.SetActive(false);
         rectTrans.anchoredPosition = new Vector2(-direction * moveDistance, rectTrans.anchoredPosition.y);
         rectTrans.gameObject.SetActive(true);
      }));
      // Inserted at 0.2 s, so it starts exactly when the outgoing move ends.
      sequence.Insert(time, rectTrans.DOAnchorPosX(0, 0.2f));
   }

   private void ClearTexture() {
      // Destroys the downloaded textures behind the cached sprites before the dictionary is
      // cleared.
      foreach (KeyValuePair<string, Sprite> valuePair in _spriteDic) {
         if (valuePair.Value.texture != null)
            Destroy(valuePair.Value.texture);
      }
      _spriteDic.Clear();
   }

   private void OnBeginDarg(GameObject go, PointerEventData data) {
      _startTime = Time.time;
      _endPosX = 0;
      _startPosX = data.position.x;
      _isDrag = true;
   }

   private void OnEndDrag(GameObject go, PointerEventData data) {
      _endPosX = data.position.x;
      _isDrag = false;
      // Short drags are ignored.
      if (System.Math.Abs(_endPosX - _startPosX) <= distance)
         return;

      // Slow drags are also ignored. For example, 150 px in 0.3 s turns the page, but the same 150
      // px in 0.6 s does not.
      if (Time.time - _startTime >= delayTime)
         return;

      // A rightward swipe (positive delta) shows the previous page, like the left button.
      if (_endPosX - _startPosX > 0) {
         LeftChange();
      }
      else {
         RightChange();
      }
   }

   private void OnClickLeftButton(GameObject go) {
      LeftChange();
   }

   private void OnClickRightButton(GameObject go) {
      RightChange();
   }
   
   private void LeftChange() {
      if (_isScrolling)
         return;
      _isScrolling = true;
      Utils.SetTimeout(() => _isScrolling = false, 0.4f);
      // Wraps from the first page to the last.
      if (_currentPageIndex == 0) {
         _currentPageIndex = _actorEvents.Count - 1;
      } else {
         _currentPageIndex -= 1;
      }

      // Updated before the animation, so pending downloads for the old page are discarded by
      // RefreshActivityImage's check.
      _currentActorEvent = _actorEvents[_currentPageIndex];
      MoveAnimation(1, () => {
         RefreshActivityImage(_currentActorEvent);
         RefreshPoint(_currentPageIndex);
      });
   }

   private void RightChange() {
      if (_isScrolling)
         return;
      _isScrolling = true;
      Utils.SetTimeout(() => _isScrolling = false, 0.4f);
      // Wraps from the last page back to the first.
      if (_currentPageIndex >= _actorEvents.Count - 1) {
         _currentPageIndex = 0;
      } else {
         _currentPageIndex += 1;
      }

      _currentActorEvent = _actorEvents[_currentPageIndex];
      MoveAnimation(-1, () => {
         RefreshActivityImage(_currentActorEvent);
         RefreshPoint(_currentPageIndex);
      });
   }
}

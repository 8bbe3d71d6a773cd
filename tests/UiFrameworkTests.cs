using System.Collections.Generic;
using System.Linq;
using superFunction;
using superGraphicRaycast;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The UI framework's rules that the screens rest on: ModalLayer (the backdrop, a Container) and
// ClickMask (told of hits by SuperGraphicRaycast, it dispatches through SuperFunction), Container and
// the SuperFunction overloads that the views use, called in the order ViewManager and Guide do, and
// the game's own ViewManager as the screens use it.
public class UiFrameworkTests
{
    // A view as ViewManager handles it: it records its life cycle.
    class TestView : Container
    {
        public readonly List<string> calls = new List<string>();
        public override void Init() => calls.Add("Init");
        public override void OnEnter() => calls.Add("OnEnter");
        public override void OnExit() => calls.Add("OnExit");
        public override void Unload() => calls.Add("Unload");
    }

    // A dialog whose close effect plays until the test ends it.
    class ClosingDialog : TestView
    {
        public System.Action effectDone;
        public override void BeginExit(System.Action callBack) => effectDone = callBack;
    }

    static Container FrontContainer()
    {
        var canvas = new GameObject("TestCanvas");
        canvas.AddComponent<Canvas>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);
        return Container.InstantiateWithGameObject<Container>(canvas);
    }

    static TestView View(string name) => Container.InstantiateWithGameObject<TestView>(new GameObject(name));

    static string Order(Container front)
    {
        var names = new List<string>();
        for (int i = 0; i < front.numChildren; i++) names.Add(front.GetChildAt(i).name);
        return string.Join(",", names);
    }

    [Fact]
    public void ViewsStackInTheOrderTheyAreShownWithTheBackdropUnderTheDialog()
    {
        var front = FrontContainer();
        TestView main = View("Main"), top = View("Top"), dialog = View("Dialog"), hud = View("HUD");
        Assert.Equal(new[] { "Init" }, main.calls);

        // ShowView: each view goes on top and enters once.
        front.AddChild(main);
        front.AddChild(top);
        front.AddChild(dialog);
        Assert.Equal("Main,Top,Dialog", Order(front));
        Assert.Same(front, dialog.Parent);
        Assert.Equal(new[] { "Init", "OnEnter" }, dialog.calls);

        // UpdateModalLayer: the backdrop goes right under the last modal dialog.
        ModalLayer.Instance.RemoveFromParent();
        front.AddChild(ModalLayer.Instance, front.GetChildIndex(dialog.transform));
        Assert.Equal("Main,Top,Modal,Dialog", Order(front));
        Assert.Equal(2, front.GetChildIndex(ModalLayer.Instance));

        // HUDView: on every view added it moves itself back on top.
        MelneMex.CEventHandler onAdded = evt => front.SetChildIndex(hud, front.numChildren);
        front.AddChild(hud);
        front.AddEventListener("ADDED", onAdded);
        front.AddChild(View("Tips"));
        Assert.Equal("Main,Top,Modal,Dialog,Tips,HUD", Order(front));

        // A view shown again only moves up: it does not enter twice.
        front.AddChild(main);
        Assert.Equal("Top,Modal,Dialog,Tips,Main,HUD", Order(front));
        Assert.Equal(new[] { "Init", "OnEnter" }, main.calls);
        front.RemoveEventListener("ADDED", onAdded);
        front.AddChild(top);
        Assert.Equal("Modal,Dialog,Tips,Main,HUD,Top", Order(front));
    }

    [Fact]
    public void ClosingAViewTakesItOffTheStackAndDisposingDestroysIt()
    {
        var front = FrontContainer();
        TestView a = View("A"), b = View("B"), c = View("C");
        front.AddChild(a);
        front.AddChild(b);
        front.AddChild(c);

        // CloseView without dispose: the view exits and waits, detached and hidden, to be shown again.
        bool closed = false;
        b.RemoveFromParent(false, () => closed = true);
        Assert.True(closed);
        Assert.Equal("A,C", Order(front));
        Assert.Null(b.Parent);
        Assert.False(b.gameObject.activeSelf);
        Assert.Equal(new[] { "Init", "OnEnter", "OnExit" }, b.calls);

        // Closing it again does nothing but call back; showing it again enters it again.
        closed = false;
        b.RemoveFromParent(false, () => closed = true);
        Assert.True(closed);
        Assert.Equal(new[] { "Init", "OnEnter", "OnExit" }, b.calls);
        front.AddChild(b);
        Assert.Equal("A,C,B", Order(front));
        Assert.True(b.gameObject.activeSelf);
        Assert.Equal(new[] { "Init", "OnEnter", "OnExit", "OnEnter" }, b.calls);

        // RemoveView: disposed views are unloaded and destroyed at the end of the frame.
        a.RemoveFromParent(true);
        Assert.Equal(new[] { "Init", "OnEnter", "OnExit", "Unload" }, a.calls);
        EngineLoop.Frame(1 / 30f);
        Assert.True(a == null);
        Assert.Equal("C,B", Order(front));
        Assert.Null(front.GetChildAt(5));
        Assert.Equal(-1, front.GetChildIndex(a));

        // A dialog closing with its effect, removed again as the screen is cleared (the effect's
        // tween killed): it is taken off at once, and the late end of the effect changes nothing.
        var dialog = Container.InstantiateWithGameObject<ClosingDialog>(new GameObject("Dialog"));
        front.AddChild(dialog);
        dialog.RemoveFromParent();
        Assert.Equal("C,B,Dialog", Order(front));
        dialog.RemoveFromParent();
        Assert.Equal("C,B", Order(front));
        Assert.False(dialog.gameObject.activeSelf);
        dialog.effectDone();
        Assert.Equal(new[] { "Init", "OnEnter", "OnExit" }, dialog.calls);
    }

    // The site detail dialog cancelled while the reply that opens the next screen comes in the same
    // frames: its close effect still plays, it is out of the ViewManager's maps (it disposes), and the
    // story screen's CombatTeamsView kills every tween as it exits. The next screen takes it off.
    [Fact]
    public void ADialogClosedAsTheNextScreenOpensIsGoneAfterIt()
    {
        var session = GameSession.Current;
        session.Login();
        var views = Game.ViewManager;
        views.OpenMainCityView();
        session.Player.Run("until FrontUICanvas/MainCityPanel(Clone) 60");
        views.OpenStoryView(StoryVO.Initialize(1, (int)ChapterType.NORMAL, 1));
        session.Player.Run("until FrontUICanvas/CombatTeamsPanel(Clone) 60");
        var dialog = views.ShowView<SiteDetailView>(DataHelper.GetChapterSites(1001).Values.First().id);
        session.Player.Run("wait 0.5");

        session.Player.Run("click FrontUICanvas/SiteDetailPanel(Clone)/Back");
        views.OpenMainCityView();
        session.Player.Run("wait 0.5");
        Assert.NotNull(GameObject.Find("FrontUICanvas/MainCityPanel(Clone)"));
        Assert.Null(GameObject.Find("FrontUICanvas/SiteDetailPanel(Clone)"));
        Assert.True(dialog == null);
    }

    // A page closed under two others leaves both on the back stack, so the back key goes to the top one.
    [Fact]
    public void APageClosedUnderTwoOthersLeavesBothOnTheBackStack()
    {
        GameSession.Current.Login();
        var views = Game.ViewManager;
        views.RemoveAllView();
        views.ShowView<MainSettingView>();
        views.ShowView<GameSettingView>();
        var alert = views.ShowView<AlertView>();
        views.CloseView<MainSettingView>();
        Assert.Same(alert, views.GetStackTopView());
        views.RemoveAllView();
    }

    const string DOWN = ClickMask.GET_MOUSE_BUTTON_DOWN_EVENT, HELD = ClickMask.GET_MOUSE_BUTTON_EVENT, UP = ClickMask.GET_MOUSE_BUTTON_UP_EVENT;

    [Fact]
    public void ATouchOnTheClickMaskReachesOnlyTheListenersOfTheMask()
    {
        var canvas = new GameObject("TestCanvas");
        canvas.AddComponent<Canvas>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);
        canvas.AddComponent<SuperGraphicRaycast>();
        var maskImage = new GameObject("ClickMask").AddComponent<Image>();
        maskImage.transform.SetParent(canvas.transform, false);
        maskImage.rectTransform.sizeDelta = new Vector2(400, 400);
        var mask = maskImage.gameObject.AddComponent<ClickMask>();
        var other = new GameObject("Other");

        var heard = new List<string>();
        var bus = SuperFunction.Instance;
        // Each listener gets the id that adding it gave.
        int downId = bus.AddEventListener(mask.gameObject, DOWN, i => heard.Add("down " + i));
        bus.AddEventListener(mask.gameObject, HELD, i => heard.Add("held"));
        bus.AddEventListener(mask.gameObject, UP, i => heard.Add("up"));
        bus.AddEventListener(other, DOWN, i => heard.Add("other"));

        // A touch outside the mask's rect hits nothing.
        EngineLoop.SetPointer(new Vector2(300, 0), true);
        EngineLoop.Frame(1 / 30f);
        EngineLoop.SetPointer(new Vector2(300, 0), false);
        EngineLoop.Frame(1 / 30f);
        Assert.Empty(heard);

        // Down, held and up on the mask: each frame's state goes to the mask's listeners only.
        EngineLoop.SetPointer(new Vector2(50, -50), true);
        EngineLoop.Frame(1 / 30f);
        EngineLoop.Frame(1 / 30f);
        EngineLoop.SetPointer(new Vector2(50, -50), false);
        EngineLoop.Frame(1 / 30f);
        Assert.Equal(new[] { "down " + downId, "held", "up" }, heard);
        Assert.Equal(ClickMask.MouseState.NULL, mask.mouseState);

        // A blocking CanvasGroup above the mask keeps the touch from it.
        canvas.AddComponent<CanvasGroup>().blocksRaycasts = false;
        EngineLoop.SetPointer(new Vector2(50, -50), true);
        EngineLoop.Frame(1 / 30f);
        Assert.Equal(3, heard.Count);
    }

    [Fact]
    public void ADispatchCallsTheListenersOfThatObjectAndEventWithTheirArguments()
    {
        var bus = SuperFunction.Instance;
        GameObject guide = new GameObject("Guide"), map = new GameObject("Map");
        var heard = new List<string>();

        // Guide's combat listeners: a value, a ref flag with a tile, and one of another kind.
        bus.AddEventListener<int>(guide, "combat_start", (i, round) => heard.Add("start " + round));
        bus.AddEventListener<bool, int, int>(guide, "CheckCombatDownEvent", (int i, ref bool ok, int x, int y) => { heard.Add("first " + ok); ok = x == 2 && y == 3; });
        bus.AddEventListener<bool, int, int>(guide, "CheckCombatDownEvent", (int i, ref bool ok, int x, int y) => heard.Add("second " + ok));
        bus.AddEventListener(map, "CheckCombatDownEvent", i => heard.Add("map"));

        Assert.True(bus.DispatchEvent<int>(guide, "combat_start", 4));
        bool b = false;
        Assert.True(bus.DispatchEvent<bool, int, int>(guide, "CheckCombatDownEvent", ref b, 2, 3));
        Assert.True(b);
        Assert.Equal(new[] { "start 4", "first False", "second True" }, heard);

        // Removed listeners and destroyed objects hear nothing more.
        bus.RemoveEventListener(guide, "CheckCombatDownEvent");
        Assert.False(bus.DispatchEvent<bool, int, int>(guide, "CheckCombatDownEvent", ref b, 2, 3));
        Object.DestroyImmediate(map);
        Assert.False(bus.DispatchEvent(map, "CheckCombatDownEvent"));
        Assert.Equal(3, heard.Count);
    }
}

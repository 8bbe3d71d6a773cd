/// <summary>
/// Shows the arena tier change panel. It caches its texts, image and effect holder on Init and
/// closes itself when the panel is clicked.
/// </summary>
public class ArenaStepChangeView : BaseView
{
    public const string UI_RES_NAME = "ArenaStepChangePanel";

    //赛季段位
    private UIText _seasonStepText;
    //赛季等级
    private UIText _seasonText;

    //赛季段位图标
    private UnityEngine.UI.Image _seasonStepImage;

    //特效载体
    private UnityEngine.GameObject _effectPos;

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        InitComponent();
    }

    private void InitComponent()
    {
        _seasonStepText = this.uiComponents.texts[0] as UIText;
        _seasonText = this.uiComponents.texts[1] as UIText;
        _seasonStepImage = this.uiComponents.images[0];
        _effectPos = this.uiComponents.objs[0];
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // The handler is reassigned on every entry, and the assignment replaces any earlier one.
        UIEventTrigger.Get(this).onClick = OnClickPanel;
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void AddListener()
    {
        base.AddListener();
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
    }

    /// <summary>
    /// 点击界面
    /// </summary>
    private void OnClickPanel(UnityEngine.GameObject go)
    {
        // Closes this view through the view manager, the same way it was opened.
        Game.ViewManager.CloseView<ArenaStepChangeView>();
    }
}

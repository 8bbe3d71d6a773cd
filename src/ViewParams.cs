/*
 * Serializable settings for opening a view: its type, target container, active time and enter and
 * exit tweens.
 */
using UTween;

[System.Serializable]
public struct ViewParams
{
    [UnityEngine.SerializeField] public ViewType viewType;
    [UnityEngine.SerializeField] public ViewContainerType viewContainerType;
    public int activeTime;
    public ITweenAction enterAction;
    public ITweenAction exitAction;

    public ViewParams(ViewType viewType)
    {
        this.viewType = viewType;
        this.activeTime = 0;
        this.enterAction = null;
        this.exitAction = null;
        // Views made through this constructor default to the front UI canvas, zero active time and
        // no tweens.
        viewContainerType = ViewContainerType.FRONTUICANVAS;
    }

}

/*
 * Background panel for chain combat whose lifecycle methods only defer to BaseView, adding nothing
 * beyond its resource name.
 */
using UnityEngine;

public class ChainCombatBGView : BaseView
{

    public const string UI_RES_NAME = "ChainCombatBGPanel";

    public override void Init()
    {
        base.Init();
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnExit()
    {
        base.OnExit();
    }


}

/*
 * Opens one tip view at a time through Game.ViewManager and remembers its type so RemoveTips can
 * close it later; showing another tip overwrites the stored type.
 */
using UnityEngine;
using System;

public class TipsManager : SingleBase
{
    public class TipsData
    {
        public GameObject trigger;
        public TipsDirection direction;
        public object data;
        public bool isShowClickObjBG;
        public string clickBGName = "bg_click_tip";
    }

    private Type _typeOfTips;

    public void ShowTips<T>(TipsData tipsData) where T : TipsView
    {
        _typeOfTips = typeof(T);
        Game.ViewManager.ShowView<T>(tipsData, false, true);
    }

    public void RemoveClickTips()
    {
    }

    public void RemoveTips()
    {
        if (null != _typeOfTips)
        {
            Game.ViewManager.CloseView(_typeOfTips, false);
            // Resetting the type makes a second RemoveTips call do nothing.
            _typeOfTips = null;
        }
    }

}

/*
 * Base for view data that raises ChangeHandler one frame after DispatchChange, and lists
 * notification names its manager subscribes it to.
 */
using System;
using UnityEngine;
using System.Collections;

public class ViewModel
{
    /// <summary>
    /// 模型数据变化，通知控制器更新视图
    /// </summary>
    public event Action ChangeHandler;

    protected virtual void DispatchChange()
    {
        //放协程里，防止被Destory掉
        Game.Mono.StartCoroutine(ChangeNotify());
    }

    IEnumerator ChangeNotify()
    {
        // Each DispatchChange starts its own coroutine, so three calls in one frame fire
        // ChangeHandler three times next frame.
        yield return null;
        if (ChangeHandler != null)
            ChangeHandler();
    }

    /// <summary>
    /// 感兴趣的通知
    /// </summary>
    public virtual string[] InterestedNotifications()
    {
        return new string[0];
    }

    public virtual void HandleNotification(Notice notice)
    {
    }
}

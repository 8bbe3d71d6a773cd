/*
 * Deprecated MonoBehaviour base for screens that listen to NotificationCenter. OnRegister asks the
 * subclass for notification names, keeps that array and subscribes HandleNotification to each
 * name. OnUnregister removes the names in the stored array, so the list is read only once.
 */
using System;
using UnityEngine;

/// <summary>
/// 界面视图基类
/// </summary>
[Obsolete("View has been deprecated")]
public abstract class View : MonoBehaviour
{
    /// <summary>
    /// 持有的界面数据对象
    /// </summary>
    protected ViewModel _viewModel;

    protected string[] _interestedNotifications;

    protected View() { }

    public virtual void Init() { }

    protected virtual void InitViewMoel(ViewModel vm)
    {
        _viewModel = vm;
    }

    public virtual void OnRegister()
    {
        _interestedNotifications = ListInterestedNotifications();
        if (_interestedNotifications != null)
        {
            foreach (var name in _interestedNotifications)
            {
                NotificationCenter.GetInstance().AddObserver(name, HandleNotification);
            }
        }
    }

    public virtual void OnUnregister()
    {
        if (_interestedNotifications != null)
        {
            foreach (var name in _interestedNotifications)
            {
                // Removal works with a fresh delegate from the same method group, because
                // delegates with the same target and method compare equal.
                NotificationCenter.GetInstance().RemoveObserver(name, HandleNotification);
            }
        }
    }

    protected virtual string[] ListInterestedNotifications()
    {
        return new string[] { };
    }

    protected virtual void HandleNotification(Notice notice)
    {
    }

    protected abstract void Refresh();
}

using System;
using MelneMex;
using UnityEngine;

/// <summary>
/// The display container behind every view (Starling-like): its children are the containers on
/// its transform's children, in sibling order, the last drawn on top. Adding a child enters it
/// (OnEnter) and tells the "ADDED" listeners; removing one lets it play its exit (BeginExit), then
/// exits it (OnExit), takes it off the tree and hides it, and disposes of it if asked.
/// </summary>
public class Container : MonoBehaviour
{
    private EventDispatcher _dispatcher;
    private bool _entered;
    // Raised by every exit and by a new add, so an exit whose animation ends late is told apart.
    private int _exitVersion;
    private bool _exiting;
    private bool _disposeOnExit;

    /// <summary>
    /// Puts a T on the game object (or takes the one it has) and initializes it.
    /// </summary>
    public static T InstantiateWithGameObject<T>(GameObject go) where T : Container
    {
        T container = go.GetComponent<T>();
        if (container == null)
        {
            container = go.AddComponent<T>();
        }
        container.Init();
        return container;
    }

    public Container Parent
    {
        get
        {
            Transform parent = transform.parent;
            return parent == null ? null : parent.GetComponent<Container>();
        }
    }

    public int numChildren
    {
        get { return transform.childCount; }
    }

    public virtual void Init()
    {
    }

    public virtual void OnEnter()
    {
    }

    /// <summary>
    /// Plays whatever leads out of the view, then calls callBack; at once here.
    /// </summary>
    public virtual void BeginExit(Action callBack)
    {
        callBack();
    }

    public virtual void OnExit()
    {
    }

    public virtual void Stop()
    {
    }

    public virtual void Unload()
    {
    }

    public void AddChild(Container child)
    {
        AddChild(child, numChildren);
    }

    /// <summary>
    /// Puts child at index (on top when index is past the end). A child already here only moves;
    /// a child still leaving finishes its exit first and enters again. Either way the "ADDED"
    /// listeners are told, with the child as the event's data.
    /// </summary>
    public void AddChild(Container child, int index)
    {
        if (child == null || child == this)
        {
            return;
        }
        if (child._exiting)
        {
            child.FinishExit(false);
        }
        bool isNew = child.transform.parent != transform || !child._entered;
        if (child.transform.parent != transform)
        {
            child.transform.SetParent(transform, false);
        }
        child.transform.SetSiblingIndex(Math.Max(0, index));
        if (isNew)
        {
            child.gameObject.SetActive(true);
            child._entered = true;
            child.OnEnter();
        }
        if (_dispatcher != null)
        {
            _dispatcher.DispatchEvent(new CEvent(CEvent.ADDED, child) { target = this });
        }
    }

    /// <summary>
    /// The container on the child transform at index, or null.
    /// </summary>
    public Container GetChildAt(int index)
    {
        if (index < 0 || index >= numChildren)
        {
            return null;
        }
        return transform.GetChild(index).GetComponent<Container>();
    }

    /// <summary>
    /// -1 for a container that is not a child of this one.
    /// </summary>
    public int GetChildIndex(Container child)
    {
        return child == null ? -1 : GetChildIndex(child.transform);
    }

    public int GetChildIndex(Transform child)
    {
        return child != null && child.parent == transform ? child.GetSiblingIndex() : -1;
    }

    /// <summary>
    /// Moves a child to index; an index past the end puts it on top.
    /// </summary>
    public void SetChildIndex(Container child, int index)
    {
        if (child != null && child.transform.parent == transform)
        {
            child.transform.SetSiblingIndex(Math.Max(0, index));
        }
    }

    /// <summary>
    /// Plays the exit, then exits, detaches and hides the container; with dispose it is then
    /// unloaded and destroyed. callback runs last, also when there was nothing to remove.
    /// </summary>
    public void RemoveFromParent(bool dispose = false, Action callback = null)
    {
        if (!_entered || transform.parent == null)
        {
            // Never entered (put under a parent by other means): it is only taken off.
            if (transform.parent != null)
            {
                transform.SetParent(null, false);
                gameObject.SetActive(false);
            }
            if (dispose)
            {
                Unload();
                UnityEngine.Object.Destroy(gameObject);
            }
            if (callback != null)
            {
                callback();
            }
            return;
        }
        _disposeOnExit |= dispose;
        if (_exiting)
        {
            // Removed again while its exit plays (a whole screen cleared at once): it is taken off now.
            FinishExit(true);
            if (callback != null)
            {
                callback();
            }
            return;
        }
        int version = ++_exitVersion;
        _exiting = true;
        BeginExit(() =>
        {
            // A later exit or a new add has taken over, or the object is gone: only the caller's
            // continuation is left.
            if (this != null && version == _exitVersion && _exiting)
            {
                FinishExit(true);
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    private void FinishExit(bool detach)
    {
        _exitVersion++;
        _exiting = false;
        _entered = false;
        bool dispose = _disposeOnExit;
        _disposeOnExit = false;
        OnExit();
        if (!detach)
        {
            return;
        }
        transform.SetParent(null, false);
        gameObject.SetActive(false);
        if (dispose)
        {
            Unload();
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    public void Destroy(float delay)
    {
        UnityEngine.Object.Destroy(gameObject, delay);
    }

    public void AddEventListener(string type, CEventHandler listener)
    {
        if (_dispatcher == null)
        {
            _dispatcher = new EventDispatcher();
        }
        _dispatcher.AddEventListener(type, listener);
    }

    public void RemoveEventListener(string type, CEventHandler listener)
    {
        if (_dispatcher != null)
        {
            _dispatcher.RemoveEventListener(type, listener);
        }
    }
}

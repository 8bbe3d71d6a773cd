/*
 * Turns Unity's EventSystem callbacks for one GameObject into plain delegate fields, and adds a
 * click sound, a long press and optional separation of single and double clicks. Get finds or adds
 * the component, and callers assign the on* fields they need. The flags carry per-press state:
 * OnPointerDown clears _alreadyUseLongClick and _alreadyDrag, OnBeginDrag sets the drag flag so a
 * pending long press does nothing, and a long press that fires sets the long-click flag so the
 * click that follows is swallowed. While the attached Selectable is not interactable, every
 * handler returns before it touches state or delegates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;


public class UIEventTrigger : EventTrigger
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void TwoParamDelegate(GameObject go, PointerEventData data);

    private Selectable _selectable;

    private bool _alreadyUseLongClick;
    private bool _alreadyDrag;
    /// <summary>
    /// Delay in seconds that OnPointerDown passes to MonoBehaviour.Invoke before onLongClick fires.
    /// </summary>
    private float _longClickTime = 0.5f;

    /// <summary>
    /// Delay before a single click is delivered when onDoubleClick is set, which gives a second
    /// click time to mark the gesture as a double click.
    /// </summary>
    private float _clickIntervalTime = 0.2f;
    private bool _isDoubleClick = false;

    private bool _isPlayClickSound = true;
    public void SetSelectable(Selectable selectable)
    {
        _selectable = selectable;
    }



    /// <summary>
    /// Accepts a GameObject or any MonoBehaviour; anything else, such as a Transform, yields null.
    /// An existing trigger is reused, so repeated calls share one set of delegates. Only a
    /// Selectable argument updates the interactable gate, so passing a plain GameObject keeps any
    /// Selectable recorded earlier.
    /// </summary>
    public static UIEventTrigger Get(UnityEngine.Object obj)
    {
        if (obj == null)
        {
            return null;
        }

        GameObject go = null;
        if (obj is GameObject)
        {
            go = obj as GameObject;
        }
        else if (obj is MonoBehaviour)
        {
            go = (obj as MonoBehaviour).gameObject;
        }
        else
        {
            return null;
        }


        UIEventTrigger trigger = go.GetComponent<UIEventTrigger>();
        if (trigger == null)
        {
            trigger = go.AddComponent<UIEventTrigger>();
        }

        if (obj is Selectable)
        {
            trigger.SetSelectable(obj as Selectable);
        }

        return trigger;
    }

    public UIEventTrigger PlaySound(bool isPlay = true) {
        _isPlayClickSound = isPlay;
        return this;
    }

    /// <summary>
    /// True means input is ignored because a Selectable is recorded and it is not interactable;
    /// with none recorded, nothing is blocked.
    /// </summary>
    private bool isCheckInteractable()
    {
        return _selectable != null && !_selectable.interactable;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (isCheckInteractable())
        {
            return;
        }
        // Without a double-click handler the click is delivered at once; with one, delivery is
        // deferred so that a second click can take its place.
        if(onDoubleClick == null)
        {
            if (onClick != null && !_alreadyUseLongClick)
            {
                // The per-object sound is tried first; the generic sound plays only when that call
                // returns false and PlaySound has not turned sounds off.
                if (!Game.SoundManager.PlayGameObjectClickSound(eventData.pointerPress))
                {
                    if (_isPlayClickSound) {
                        Game.SoundManager.PlaySound("ui_click");
                    }
                }

                onClick(gameObject);
            }
        }
        else
        {
            if (eventData.dragging)
            {
                return;
            }

            if (onClick != null && !_alreadyUseLongClick)
            {
                _isDoubleClick = false;
                if (!Game.SoundManager.PlayGameObjectClickSound(eventData.pointerPress))
                {
                    if (_isPlayClickSound) {
                        Game.SoundManager.PlaySound("ui_click");
                    }
                }
                // Trace with both handlers set: the first click schedules OnceClick. A second
                // click with clickCount 2 schedules another OnceClick, then sets _isDoubleClick
                // and schedules DoubleClick with zero delay. When the OnceClick timers run the
                // flag is still true, so both skip and only onDoubleClick fires. A lone click
                // leaves the flag false, and OnceClick calls onClick.
                Utils.SetTimeout(OnceClick, _clickIntervalTime);
            }

            if (eventData.clickCount == 2)
            {
                _isDoubleClick = true;
                Utils.SetTimeout(DoubleClick, 0);
            }
        }
    }

    private void OnceClick()
    {
        if (isCheckInteractable())
        {
            return;
        }

        if(onClick != null && !_alreadyUseLongClick && !_isDoubleClick)
        {
            onClick(gameObject);
        }
        else
        {
            return;
        }

    }

    private void DoubleClick()
    {
        if (isCheckInteractable())
        {
            return;
        }

        if(onDoubleClick != null && !_alreadyUseLongClick && _isDoubleClick)
        {
            onDoubleClick(gameObject);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (isCheckInteractable())
        {
            return;
        }
        _alreadyUseLongClick = false;
        _alreadyDrag = false;

        if (onDown != null)
        {
            onDown(gameObject);
        }
        if (onLongClick != null)
        {
            // MonoBehaviour.Invoke finds the method by this string, so renaming longClickTrigger
            // without changing the string here and in the CancelInvoke calls stops long presses
            // from firing.
            Invoke("longClickTrigger", _longClickTime);
        }
    }
    public void longClickTrigger()
    {
        if (isCheckInteractable())
        {
            return;
        }

        if (onLongClick != null && !_alreadyDrag)
        {
            onLongClick(gameObject);
            _alreadyUseLongClick = true;
        }
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (isCheckInteractable())
        {
            return;
        }
        if (onEnter != null)
        {
            onEnter(gameObject);
        }
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        if (isCheckInteractable())
        {
            return;
        }
        if (onUp != null)
        {
            onUp(gameObject);
        }
        // onLongCancel runs on every release, whether or not a long press fired.
        if (onLongCancel != null)
        {
            onLongCancel(gameObject);
        }
        // Releasing before the long-click delay cancels the pending trigger; OnPointerExit does
        // the same when the pointer leaves.
        if (IsInvoking("longClickTrigger"))
        {
            CancelInvoke("longClickTrigger");
        }
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        if (isCheckInteractable())
        {
            return;
        }
        if (onExit != null)
        {
            onExit(gameObject);
        }
        if (IsInvoking("longClickTrigger"))
        {
            CancelInvoke("longClickTrigger");
        }
    }

    public override void OnUpdateSelected(BaseEventData eventData)
    {
        if (isCheckInteractable())
        {
            return;
        }
        if (onUpdateSelect != null)
        {
            onUpdateSelect(gameObject);
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        if (isCheckInteractable())
        {
            return;
        }
        if (onSelect != null)
        {
            onSelect(gameObject);
        }
    }
    public override void OnDeselect(BaseEventData eventData)
    {
        if (isCheckInteractable())
        {
            return;
        }
        if (onDeselect != null)
        {
            onDeselect(gameObject);
        }
    }
    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (isCheckInteractable())
        {
            return;
        }
        _alreadyDrag = true;
        if (onBeginDrag != null)
        {
            onBeginDrag(gameObject, eventData);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (isCheckInteractable())
        {
            return;
        }
        if (onDrag != null)
        {
            onDrag(gameObject, eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (isCheckInteractable())
        {
            return;
        }
        if (onEndDrag != null)
        {
            onEndDrag(gameObject, eventData);
        }
    }

    public VoidDelegate onClick;
    public VoidDelegate onLongClick;
    public VoidDelegate onLongCancel;
    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;
    public VoidDelegate onSelect;
    public VoidDelegate onUpdateSelect;
    public VoidDelegate onDeselect;
    public VoidDelegate onDoubleClick;

    public TwoParamDelegate onDrag;
    public TwoParamDelegate onBeginDrag;
    public TwoParamDelegate onEndDrag;
}

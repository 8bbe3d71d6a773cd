/*
 * Offers click, press, release and long-press delegates, with the same click-sound and
 * interactable rules as UIEventTrigger. It implements only the down, up and click interfaces
 * instead of deriving from EventTrigger, so drag and scroll events are not handled here and go on
 * to a handler further up the hierarchy, such as an enclosing ScrollRect. A long press that fires
 * sets _alreadyUseLongClick, which suppresses onClick until the next pointer down clears the flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;


public class UIEventTriggerInScrollRect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler 
{
    public delegate void VoidDelegate(GameObject go);

    private Selectable _selectable;

    private bool _alreadyUseLongClick;
    private float _longClickTime = 0.5f;

    private bool _isPlayClickSound = true;
    public void SetSelectable(Selectable selectable)
    {
        _selectable = selectable;
    }



    /// <summary>
    /// Uses the same lookup rules as UIEventTrigger.Get: it returns null for anything but a
    /// GameObject or MonoBehaviour, reuses an existing component, and updates the Selectable gate
    /// only when a Selectable is passed.
    /// </summary>
    public static UIEventTriggerInScrollRect Get(UnityEngine.Object obj)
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


        UIEventTriggerInScrollRect trigger = go.GetComponent<UIEventTriggerInScrollRect>();
        if (trigger == null)
        {
            trigger = go.AddComponent<UIEventTriggerInScrollRect>();
        }

        if (obj is Selectable)
        {
            trigger.SetSelectable(obj as Selectable);
        }

        return trigger;
    }

    public UIEventTriggerInScrollRect PlaySound(bool isPlay = true) {
        _isPlayClickSound = isPlay;
        return this;
    }

    private bool isCheckInteractable()
    {
        return _selectable != null && !_selectable.interactable;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isCheckInteractable())
        {
            return;
        }
        if (onClick != null && !_alreadyUseLongClick)
        {
            if (!Game.SoundManager.PlayGameObjectClickSound(eventData.pointerPress))
            {
                if (_isPlayClickSound) {
                    Game.SoundManager.PlaySound("ui_click");
                }
            }

            onClick(gameObject);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (isCheckInteractable())
        {
            return;
        }
        _alreadyUseLongClick = false;

        if (onDown != null)
        {
            onDown(gameObject);
        }
        if (onLongClick != null)
        {
            // No drag state is kept here, so a pointer held for 0.5 seconds fires onLongClick even
            // if it has moved; releasing sooner cancels it in OnPointerUp.
            Invoke("longClickTrigger", _longClickTime);
        }
    }
    public void longClickTrigger()
    {
        if (isCheckInteractable())
        {
            return;
        }

        if (onLongClick != null)
        {
            onLongClick(gameObject);
            _alreadyUseLongClick = true;
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (isCheckInteractable())
        {
            return;
        }
        if (onUp != null)
        {
            onUp(gameObject);
        }
        // Runs on every release, whether or not a long press happened.
        if (onLongCancel != null)
        {
            onLongCancel(gameObject);
        }
        if (IsInvoking("longClickTrigger"))
        {
            CancelInvoke("longClickTrigger");
        }
    }

    public VoidDelegate onClick;
    public VoidDelegate onLongClick;
    public VoidDelegate onLongCancel;
    public VoidDelegate onDown;
    public VoidDelegate onUp;
}

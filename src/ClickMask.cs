/*
 * Turns pointer hits on this object into left-button down, held and up events sent through
 * SuperFunction, and records the matching state. Awake stores the most recently awakened instance
 * in Instance. LateUpdate resets mouseState to NULL, so a state is readable only during the frame
 * its hit arrived.
 */
using superFunction;
using superGraphicRaycast;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickMask : MonoBehaviour, IPointerHitHandler
{
    public static ClickMask Instance { get; private set; }

    public MouseState mouseState { get; private set; } //鼠标当前状态

    public enum MouseState
    {
        NULL,
        GET_MOUSE_BUTTON_DOWN,
        GET_MOUSE_BUTTON,
        GET_MOUSE_BUTTON_UP
    }

    public const string GET_MOUSE_BUTTON_DOWN_EVENT = "getMouseButtonDownEvent";

    public const string GET_MOUSE_BUTTON_EVENT = "getMouseButtonEvent";

    public const string GET_MOUSE_BUTTON_UP_EVENT = "getMouseButtonUpEvent";

    void Awake()
    {
        Instance = this;
    }

#region graphicMessage
    public void OnPointerHit(BaseEventData eventData)
    {
        // The checks run in this order, so on a press frame only DOWN is reported, even though the
        // button also counts as held then.
        if (Input.GetMouseButtonDown(0))
        {
            mouseState = MouseState.GET_MOUSE_BUTTON_DOWN;
            SuperFunction.Instance.DispatchEvent(gameObject, ClickMask.GET_MOUSE_BUTTON_DOWN_EVENT);
        }
        else if (Input.GetMouseButton(0))
        {
            mouseState = MouseState.GET_MOUSE_BUTTON;
            SuperFunction.Instance.DispatchEvent(gameObject, ClickMask.GET_MOUSE_BUTTON_EVENT);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            mouseState = MouseState.GET_MOUSE_BUTTON_UP;
            SuperFunction.Instance.DispatchEvent(gameObject, ClickMask.GET_MOUSE_BUTTON_UP_EVENT);
        }
    }
#endregion
    /// <summary>
    /// Resetting here, after every Update, ensures that a state seen in the next frame comes from a
    /// new hit.
    /// </summary>
    void LateUpdate()
    {
        if (mouseState != MouseState.NULL)
        {
            mouseState = MouseState.NULL;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace superGraphicRaycast
{
    /// <summary>
    /// A GraphicRaycaster that also tells the IPointerHitHandler components of every graphic under
    /// the finger, in each frame the finger is pressed, held or lifted, whether or not the press
    /// goes to another object (ClickMask sees every touch on the screen this way). A hit is an
    /// active, enabled graphic that takes raycasts, under no CanvasGroup that blocks them, whose
    /// rect holds the point; the topmost is told first.
    /// </summary>
    public class SuperGraphicRaycast : GraphicRaycaster
    {
        private static readonly ExecuteEvents.EventFunction<IPointerHitHandler> pointerHitHandler =
            (handler, eventData) => handler.OnPointerHit(eventData);

        private readonly List<GameObject> _hits = new List<GameObject>();

        void Update()
        {
            if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
            {
                return;
            }
            Vector2 position = Input.mousePosition;
            Raycast(position, _hits);
            if (_hits.Count == 0)
            {
                return;
            }
            PointerEventData eventData = new PointerEventData(EventSystem.current) { position = position };
            foreach (GameObject hit in _hits)
            {
                ExecuteEvents.Execute(hit, eventData, pointerHitHandler);
            }
        }

        private void Raycast(Vector2 _position, List<GameObject> _result)
        {
            _result.Clear();
            Canvas canvas = GetComponent<Canvas>();
            Camera eventCamera = canvas != null ? canvas.worldCamera : null;
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                Graphic graphic = graphics[i];
                RectTransform rt = graphic.rectTransform;
                Vector2 local;
                if (!graphic.enabled || !graphic.raycastTarget || rt == null || BlockedByGroup(graphic.transform)
                    || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, _position, eventCamera, out local)
                    || !rt.rect.Contains(local))
                {
                    continue;
                }
                _result.Add(graphic.gameObject);
            }
        }

        private static bool BlockedByGroup(Transform _from)
        {
            for (Transform t = _from; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts)
                    {
                        return true;
                    }
                    stop |= group.ignoreParentGroups;
                }
                if (stop)
                {
                    return false;
                }
            }
            return false;
        }
    }
}

using UnityEngine.EventSystems;

/// <summary>
/// Told by SuperGraphicRaycast of every pointer hit on its object, whether or not another object
/// takes the press.
/// </summary>
public interface IPointerHitHandler : IEventSystemHandler
{
    void OnPointerHit(BaseEventData eventData);
}

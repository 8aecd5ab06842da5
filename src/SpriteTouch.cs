using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A tap on a scene sprite (its collider) raises onDown.
/// </summary>
public class SpriteTouch : MonoBehaviour, IPointerDownHandler
{
    public UnityEvent onDown = new UnityEvent();

    public void OnPointerDown(PointerEventData eventData)
    {
        Touch();
    }

    public void Touch()
    {
        if (isActiveAndEnabled)
        {
            onDown.Invoke();
        }
    }
}

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A held UI element: shrinks a little while pressed and raises onTouchDown / onTouchUp.
/// </summary>
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public UnityEvent onTouchDown = new UnityEvent();
    public UnityEvent onTouchUp = new UnityEvent();
    public float pressedScale = 0.9f;

    Vector3 scale;
    bool pressed;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isActiveAndEnabled || pressed)
        {
            return;
        }
        pressed = true;
        scale = transform.localScale;
        transform.localScale = scale * pressedScale;
        onTouchDown.Invoke();
    }

    // Disabled while held (the pointer up no longer reaches it): the press ends without onTouchUp.
    void OnDisable()
    {
        if (pressed)
        {
            pressed = false;
            transform.localScale = scale;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!pressed)
        {
            return;
        }
        pressed = false;
        transform.localScale = scale;
        onTouchUp.Invoke();
    }
}

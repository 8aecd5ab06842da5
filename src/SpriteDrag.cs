using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a scene sprite (e.g. a sticker) with the pointer, lifted by dragOffsetZ while held.
/// </summary>
public class SpriteDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    // Nothing here raycasts the UGUI layer; the callers leave it off.
    public bool dragCheckUGUI;
    public float dragOffsetZ;
    // Puts the sprite's origin at the pointer plus dragOffset instead of keeping the grab offset.
    public bool isDragOriginPoint;
    public Vector2 dragOffset;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;

    public SpriteRenderer spriteRender { get { return GetComponent<SpriteRenderer>(); } }

    Vector3 offset;
    float z;
    bool dragging;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!isActiveAndEnabled)
        {
            return;
        }
        dragging = true;
        z = transform.position.z;
        offset = isDragOriginPoint ? new Vector3(dragOffset.x, dragOffset.y, 0)
            : transform.position - new Vector3(eventData.position.x, eventData.position.y, z);
        Move(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (dragging)
        {
            Move(eventData);
            if (OnDragAction != null)
            {
                OnDragAction(this);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!dragging)
        {
            return;
        }
        dragging = false;
        var p = transform.position;
        transform.position = new Vector3(p.x, p.y, z);
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
    }

    void Move(PointerEventData eventData)
    {
        transform.position = new Vector3(eventData.position.x + offset.x, eventData.position.y + offset.y, z + dragOffsetZ);
    }
}

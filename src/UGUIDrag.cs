/*
 * Drags a UI tool with the pointer and, if the drag ends without hovering a target, tweens it back
 * to where it started. The first drag away records home, parent and sibling index, and
 * BackPosition restores them. The away flag stays set until the return tween completes, and
 * OnTweenOverAction is raised at that point.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a tool with the pointer, keeping the pointer-to-tool offset; BackPosition sends it home.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform triggerPos;
    // When set, the tool is moved under it while away from home (e.g. out of a bar that may hide).
    public Transform dragParent;
    public float backDuring { get; set; } = 0.5f;
    public event Action<UGUIDrag> OnTweenOverAction;

    public bool isDragging { get; private set; }
    // Set by a CollisionTriggerTool when it hovered a target during this drag.
    internal bool hovered;

    Vector3 home;
    Transform homeParent;
    int homeSibling;
    Vector3 offset;
    bool away;
    Tween backTween;

    /// <summary>
    /// A drag is refused while the return tween runs or when the check refuses drag use. If
    /// CollisionTriggerTools are present, at least one must have dragEnable.
    /// </summary>
    bool CanDrag()
    {
        if (!isActiveAndEnabled || backTween.IsActive())
        {
            return false;
        }
        var check = GetComponent<UIToolCompleteCheck>();
        if (check != null && !check.CanUse(false))
        {
            return false;
        }
        var tools = GetComponents<CollisionTriggerTool>();
        foreach (var t in tools)
        {
            if (t.dragEnable)
            {
                return true;
            }
        }
        return tools.Length == 0;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!CanDrag())
        {
            return;
        }
        // Home is recorded only once, so a tool left on a target and dragged again still returns
        // to its first place.
        if (!away)
        {
            home = transform.localPosition;
            homeParent = transform.parent;
            homeSibling = transform.GetSiblingIndex();
            away = true;
            if (dragParent != null)
            {
                transform.SetParent(dragParent);
            }
        }
        isDragging = true;
        hovered = false;
        // For example, a tool at (100, 200) grabbed at (90, 180) gets offset (10, 20); a pointer
        // at (50, 50) then puts the tool at (60, 70).
        offset = transform.position - new Vector3(eventData.position.x, eventData.position.y, transform.position.z);
        // Drawn above the others while dragged.
        transform.SetAsLastSibling();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isDragging)
        {
            transform.position = new Vector3(eventData.position.x, eventData.position.y, transform.position.z) + offset;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isDragging)
        {
            return;
        }
        isDragging = false;
        if (!hovered)
        {
            BackPosition();
        }
    }

    public void BackPosition()
    {
        isDragging = false;
        backTween.Kill();
        if (away)
        {
            // SetParent keeps the world position, so the tween starts where the tool is now.
            transform.SetParent(homeParent);
            transform.SetSiblingIndex(homeSibling);
        }
        // When the tool is not away, it tweens to its own position, which only delays the callback
        // by backDuring.
        backTween = transform.DOLocalMove(away ? home : transform.localPosition, backDuring).OnComplete(() =>
        {
            backTween = null;
            away = false;
            if (OnTweenOverAction != null)
            {
                OnTweenOverAction(this);
            }
        });
    }
}

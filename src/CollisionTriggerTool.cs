using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A tool that reports when its drag's trigger point reaches one of its target colliders (hover)
/// and when it is tapped (click).
/// </summary>
public class CollisionTriggerTool : MonoBehaviour, IPointerClickHandler
{
    public UGUIDrag drager;
    public Collider2D[] targetColliders = new Collider2D[0];
    public UnityEvent<CollisionTriggerTool> onHover = new UnityEvent<CollisionTriggerTool>();
    public UnityEvent<CollisionTriggerTool> onClick = new UnityEvent<CollisionTriggerTool>();
    // Rubbing tools (brush, towel, cotton) hover every frame they stay on a target, others once
    // per entering.
    public bool repeatHover;
    // Looped while the tool rubs a target.
    public string loopSound;

    public Collider2D currentCollider;
    public bool dragEnable { get; private set; } = true;

    List<Collider2D> left;
    Collider2D lastHover;
    bool looping;

    List<Collider2D> Left
    {
        get
        {
            if (left == null)
            {
                left = new List<Collider2D>(targetColliders);
            }
            return left;
        }
    }

    public int targetColliderCount { get { return Left.Count; } }
    public int totalColliderCount { get { return targetColliders.Length; } }

    public void SetDragEnable(bool enable)
    {
        dragEnable = enable;
    }

    void Update()
    {
        Collider2D hit = null;
        if (dragEnable && drager != null && drager.isDragging)
        {
            Vector3 p = drager.triggerPos != null ? drager.triggerPos.position : drager.transform.position;
            hit = Left.Find(c => c != null && c.isActiveAndEnabled && c.OverlapPoint(p));
        }
        if (hit != null && (hit != lastHover || repeatHover))
        {
            currentCollider = hit;
            drager.hovered = true;
            if (!looping && !string.IsNullOrEmpty(loopSound))
            {
                looping = true;
                AudioManager.Instance.PlayMusic(loopSound);
            }
            Hover();
        }
        else if (hit == null)
        {
            StopSounds();
        }
        lastHover = hit;
    }

    protected virtual void Hover()
    {
        onHover.Invoke(this);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        var check = GetComponent<UIToolCompleteCheck>();
        if (isActiveAndEnabled && dragEnable && (check == null || check.CanUse(true)))
        {
            onClick.Invoke(this);
        }
    }

    // Takes the current target out of this tool's targets; with removeTarget the target collider
    // is switched off for every tool. onRemoved runs when no target is left.
    public void RemoveCurrentCollider(Action onRemoved, bool removeTarget = false)
    {
        if (currentCollider == null || !Left.Remove(currentCollider))
        {
            return;
        }
        if (removeTarget)
        {
            currentCollider.enabled = false;
        }
        if (Left.Count == 0 && onRemoved != null)
        {
            onRemoved();
        }
    }

    public void StopSounds()
    {
        if (looping)
        {
            looping = false;
            AudioManager.Instance.StopMusicByPath(loopSound);
        }
    }
}

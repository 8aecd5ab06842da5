using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The soap: dragged over a dirty spot it covers it with foam (the spot's first child); when
/// every spot is covered it raises onAllCovered.
/// </summary>
public class FoamTool : CollisionTriggerTool
{
    public UnityEvent onAllCovered = new UnityEvent();

    protected override void Hover()
    {
        base.Hover();
        var spot = currentCollider.transform;
        spot.GetChild(0).gameObject.SetActive(true);
        var dirt = spot.GetComponent<SpriteRenderer>();
        if (dirt != null)
        {
            dirt.enabled = false;
        }
        RemoveCurrentCollider(() => onAllCovered.Invoke());
    }
}

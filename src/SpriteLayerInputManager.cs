using UnityEngine;

/// <summary>
/// Turns a mouse press on the scene into a tap on the topmost touchable sprite under it.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
    void Update()
    {
        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }
        SpriteTouch top = null;
        float topOrder = 0;
        foreach (var col in Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), -1))
        {
            var touch = col.GetComponentInParent<SpriteTouch>();
            if (touch == null || !touch.isActiveAndEnabled)
            {
                continue;
            }
            // Higher sorting order first, then nearer the camera (smaller z).
            var sr = col.GetComponent<SpriteRenderer>();
            float order = (sr != null ? sr.sortingOrder * 1000f : 0) - col.transform.position.z;
            if (top == null || order > topOrder)
            {
                top = touch;
                topOrder = order;
            }
        }
        if (top != null)
        {
            top.Touch();
        }
    }
}

using System;
using UnityEngine;

/// <summary>
/// An on-screen stick: a press within radius of its centre takes hold of it; while held it reports
/// the direction (length at most 1) each frame, and the release.
/// </summary>
public class JoystickController : MonoBehaviour
{
    public float radius = 1f;
    public event Action<JoystickController, Vector2> OnJoystickMovement;
    public event Action<JoystickController> OnEndJoystickMovement;

    bool held;

    void Update()
    {
        Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector2 dir = new Vector2(p.x - transform.position.x, p.y - transform.position.y) * (1f / radius);
        if (Input.GetMouseButtonDown(0) && dir.magnitude <= 1f)
        {
            held = true;
        }
        if (!held)
        {
            return;
        }
        if (Input.GetMouseButton(0))
        {
            if (OnJoystickMovement != null)
            {
                OnJoystickMovement(this, dir.magnitude > 1f ? dir.normalized : dir);
            }
        }
        else
        {
            held = false;
            if (OnEndJoystickMovement != null)
            {
                OnEndJoystickMovement(this);
            }
        }
    }
}

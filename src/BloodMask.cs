using System;
using UnityEngine;

public class BloodMask : MonoBehaviour
{
    public event Action<Transform> OnFindBlood;
    public bool isEnable = false;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Matches any collider whose name contains "Blood"; it must also carry a Blood component
        // or the next call throws.
        if(collision.transform.name.Contains("Blood") && isEnable)
        {
            var script = collision.transform.GetComponent<Blood>();
            script.StopMove();
            if(OnFindBlood != null)
            {
                OnFindBlood(collision.transform);
            }
        }
    }
}

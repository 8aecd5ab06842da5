/*
 * While isEnable is true, any object with Blood in its name entering this trigger is frozen via
 * Blood.StopMove and then passed to OnFindBlood.
 */
using System;
using UnityEngine;

public class BloodMask : MonoBehaviour
{
    public event Action<Transform> OnFindBlood;
    public bool isEnable = false;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.transform.name.Contains("Blood") && isEnable)
        {
            collision.transform.GetComponent<Blood>().StopMove();
            if(OnFindBlood != null)
            {
                OnFindBlood(collision.transform);
            }
        }
    }
}

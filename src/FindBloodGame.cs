/*
 * Runs a search game in which a joystick steers a mask body over hidden blood marks. Moving the
 * stick drives the body at four times the stick direction and enables the mask; releasing it stops
 * the body and disables the mask. Each blood the mask reports shrinks away and fills the next slot
 * under bottom in order. Once no Blood components remain under bloodParent, the done event fires.
 * StartGame reactivates the blood children and shows the hand hint, which the first stick movement
 * hides.
 */
using System;
using DG.Tweening;
using Level3;
using UnityEngine;
using UnityEngine.UI;

public class FindBloodGame : MonoBehaviour
{
    public Rigidbody2D maskBody;
    public JoystickController joystick;

    public BloodMask bloodMask;

    public Transform bloodParent;

    public RectTransform handClickTip;

    public RectTransform bottom;

    public ParticleSystem particle;

    public event Action OnFindBloodGameDone;
    public event Action OnFindBloodGameExit;
    
    private int _findCount = 0;
    
    private void Start()
    {
        joystick.OnJoystickMovement += delegate(JoystickController arg1, Vector2 direction)
        {
            maskBody.velocity = direction * 4;
            bloodMask.isEnable = true;
            StopHint();
        };
        joystick.OnEndJoystickMovement += delegate(JoystickController arg1)
        {
            maskBody.velocity = Vector2.zero;
            bloodMask.isEnable = false;
        };

        bloodMask.OnFindBlood += delegate(Transform blood)
        {
            LevelPageManager.Instance.PlayRandomSound();
            if (particle != null)
            {
                particle.transform.position = blood.position;
                particle.Play();
            }
            AudioManager.Instance.PlaySoundEffect("UI/shiny",1);
            blood.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InBack).OnComplete(()=>
            {
                // _findCount indexes bottom's children in the order marks are found, so bottom
                // needs at least as many children as there are blood marks.
                bottom.GetChild(_findCount++).GetChild(0).DOScale(Vector3.one, 0.5f);

                if(bloodParent.GetComponentsInChildren<Blood>().Length == 0)
                    if (OnFindBloodGameDone != null)
                        OnFindBloodGameDone();
            });
        };

    }

    public void StartGame()
    {
        foreach (Transform blood in bloodParent)
        {
            blood.gameObject.SetActive(true);
        }

        StartHint();
    }

    /// <summary>
    /// The hint is placed on the joystick's position; with no handClickTip assigned, both hint
    /// methods do nothing.
    /// </summary>
    private void StartHint()
    {
        if (handClickTip == null)
        {
            return;
        }

        handClickTip.transform.position = joystick.transform.position;
        handClickTip.gameObject.SetActive(true);
    }

    private void StopHint()
    {
        if (handClickTip == null)
        {
            return;
        }

        handClickTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// 关闭扎血发烧游戏
    /// </summary>
    public void Close()
    {
        if (OnFindBloodGameExit != null)
            OnFindBloodGameExit();
    }
}

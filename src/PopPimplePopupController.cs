/*
 * Runs a one-tap popup in which tapping the pimple hides the glove and plays the pimple animation,
 * then shows particles, plays a chime and closes the popup. The tap handler receives the tapped
 * Image so it can switch off that image's raycasting.
 */
using System;
using System.Collections;
using Bone2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Level3;

public class PopPimplePopupController : BasePopUp
{
    [Header("UI")]
    public RectTransform handTip;
    public RectTransform handClickTip;
    public ParticleSystem doneParticle;
    public Armature glove;
    public Armature pimple;

    bool _isFinished = false;

    private void Awake()
    {

    }

    protected override IEnumerator Start()
    {
        checkViewLoaded = LevelPageManager.Instance.gameViewController;

        return base.Start();
    }

    protected override void OnUnlockContents()
    {

    }

    protected override void OnStart()
    {
        base.OnStart();


    }

    public void OnPopPimp(Image img)
    {
        // Turning off raycasting on the tapped image stops a second tap from restarting the
        // animation and closing the popup twice.
        img.raycastTarget = false;

        glove.gameObject.SetActive(false);

        pimple.PlayAnimationByIndex(0, () =>
        {
            doneParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            OnFinished();
        });

        // The pop sound starts right away, while the animation is still running, so it is heard
        // before the completion chime.
        AudioManager.Instance.PlaySoundEffect("Sounds/LV4/pimple");
    }

    IEnumerator delayCallFunc(float delay, Action callBack)
    {
        yield return new WaitForSeconds(delay);
        callBack();
    }

    protected override void OnShow()
    {
        base.OnShow();


    }


    void OnFinished()
    {
        Close();
        _isFinished = true;
    }

    protected override void OnClose()
    {
        base.OnClose();


    }
}

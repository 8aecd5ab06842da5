/*
 * Popup where five items are dropped onto slots of mainArmature. Each drop hides the item,
 * switches its slot to display index 1 and plays the done particle. The fifth drop closes the
 * popup after half a second with input blocked. Only a close after all five tells the Level5 game
 * view that the schedule step is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Bone2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MakeSchedulePopupController : BasePopUp
{
    public RectTransform handTip;
    public RectTransform handClickTip;

    [Space]
    public ParticleSystem doneParticle;

    public Armature mainArmature;
    
    private int doneCount;

    void Awake()
    {
    }

    protected override IEnumerator Start()
    {
        // The Level5 game view is set as checkViewLoaded before base.Start runs.
        checkViewLoaded = Level5.LevelPageManager.Instance.gameViewController;
        return base.Start();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    IEnumerator delayCallFunc(float delay, Action callBack)
    {
        yield return new WaitForSeconds(delay);
        callBack();
    }

    protected override void OnShow()
    {
        base.OnShow();
        ShowHandClickTip();
        
    }

    private void ShowHandClickTip()
    {
        
    }

    private bool _isFinish;

    
    public void OnItemHover(CollisionTriggerTool tool)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/LV5/place",1f,0f);
        
        var target = tool.currentCollider.transform;
        tool.gameObject.SetActive(false);

        
        var slot = target.GetComponentInParent<Slot>();
        slot.displayIndex = 1;
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        doneParticle.transform.position = target.transform.position;
        doneParticle.Play();

        // doneCount is increased before the test, so the fifth drop finishes the popup; a count
        // past five never matches again.
        if (++doneCount == 5)
        {
            StartCoroutine(OnFinished());
        }
    }

    IEnumerator OnFinished()
    {
        Level5.LevelPageManager.Instance.PlayRandomSound();
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(0.5f);
        BlockLayer.Remove();
        Close();
        _isFinish = true;
    }

    protected override void OnClose()
    {
        base.OnClose();

        // _isFinish keeps an early close from completing the game view's tool.
        if (_isFinish) Level5.LevelPageManager.Instance.gameViewController.OnMakeScheduleDone();
    }
}

/*
 * Runs a two-stage popup: the user taps the dropper several times to move blood into the test
 * tube, and then an embedded FindBloodGame starts. Armature animations chain through completion
 * callbacks. The dropper's UITouchScale stays disabled while an animation plays and is re-enabled
 * only when another tap is allowed. The game's done and exit events both shrink and destroy it.
 * Only the done path sets _isFinish, and OnClose checks that flag before reporting completion to
 * the game view controller.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Bone2D;
using UnityEngine.Events;
using Level3;
using System.Collections;

public class TesttubePopupController : BasePopUp
{
    [Header("UI")]
    public RectTransform handTip;
    public RectTransform handClickTip;


    [Space]
    public ParticleSystem doneParticle;

    public Armature mainArmature;

    /// <summary>
    /// Found under the armature's dropper_head slot in OnStart, so OnShow must run after OnStart or
    /// the hand tip has nothing to follow.
    /// </summary>
    UITouchScale droperTouch;

    public FindBloodGame findBloodGame;

    bool _isFinish = false;

    private void Awake()
    {

    }

    protected override IEnumerator Start()
    {
        // Assigned before base.Start runs so the base coroutine sees the game view controller.
        checkViewLoaded = LevelPageManager.Instance.gameViewController;

        return base.Start();
    }

    protected override void OnStart()
    {
        base.OnStart();

        // Zeroing both offsets stretches the game's rect to fill its parent.
        var rect = findBloodGame.GetComponent<RectTransform>();
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;


        droperTouch = mainArmature.transform.Find("slots/dropper_head/dropper_head").GetComponentInChildren<UITouchScale>();
        droperTouch.enabled = false;
        droperTouch.onTouchDown.AddListener(OnDroperTouch);



        // Completion path: the game shrinks over 0.7 s with an InBack ease and is then destroyed,
        // while OnFinished closes the popup and marks it finished.
        findBloodGame.OnFindBloodGameDone += () =>
        {
            findBloodGame.transform.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InBack).OnComplete(() =>
            {
                Destroy(findBloodGame.gameObject);
            });

            StartCoroutine(OnFinished());
        };

        // Exit path: the popup closes only after the shrink ends, and it never sets _isFinish, so
        // the view controller is not notified.
        findBloodGame.OnFindBloodGameExit += () =>
        {
            findBloodGame.transform.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InBack).OnComplete(() =>
            {
                Destroy(findBloodGame.gameObject);
                Close();
            });
        };
    }

    private void OnDroperTouch()
    {
        // Disabled for the whole animation so taps during it are ignored.
        droperTouch.enabled = false;

        Slot testtubeBlood = mainArmature.transform.Find("slots/blood_1_5").GetComponent<Slot>();
        Slot dropperBlood = mainArmature.transform.Find("slots/blood_2_4").GetComponent<Slot>();

        // Animation 2 plays once, then animation 1 is started without a callback. The slot indices
        // then advance by one per tap.
        mainArmature.PlayAnimationByIndex(2, () =>
        {
            mainArmature.PlayAnimationByIndex(1);

            dropperBlood.displayIndex++;
            // The test-tube blood only advances once the dropper index is above zero. For example,
            // if the dropper goes from -1 to 0, the tube stays put; from 0 to 1, it advances too.
            if (dropperBlood.displayIndex > 0.001f)
            {
                testtubeBlood.displayIndex++;
            }

            // The third filled stage ends the dropper step: the drop sound plays one second later,
            // the hand hint hides, animation 3 plays, both blood slots are hidden with -1, and
            // animation 4 leads into the find-blood game.
            if (dropperBlood.displayIndex == 3)
            {
                StartCoroutine(DelayCallFunc(1, () =>
                {
                    AudioManager.Instance.PlaySoundEffect("Sounds/LV3/drop");
                }));

                handClickTip.gameObject.SetActive(false);
                mainArmature.PlayAnimationByIndex(3, () =>
                {
                    dropperBlood.displayIndex = -1;
                    testtubeBlood.displayIndex = -1;

                    mainArmature.PlayAnimationByIndex(4, () =>
                    {
                        doneParticle.Play();

                        AudioManager.Instance.PlaySoundEffect("UI/shiny");

                        findBloodGame.gameObject.SetActive(true);

                        findBloodGame.StartGame();
                    });

                });
            }
            else
            {
                droperTouch.enabled = true;
            }
        });
    }

    protected override void OnShow()
    {
        base.OnShow();

        ShowHandClickTip();

        var rt = GetComponent<RectTransform>();
        rt.anchoredPosition = Vector2.zero;
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
    }

    void ShowHandClickTip()
    {
        // Killing tweens first stops any running hand animation from moving the tip away from the
        // dropper position set below.
        handClickTip.DOKill();
        handClickTip.gameObject.SetActive(true);
        handClickTip.transform.position = droperTouch.transform.position;

        droperTouch.enabled = true;
    }

    IEnumerator OnFinished()
    {
        // The block layer swallows input during the half-second pause before the popup closes.
        BlockLayer.Show("BlockLayer2");

        yield return new WaitForSeconds(0.5f);

        BlockLayer.Remove();

        Close();

        _isFinish = true;
    }

    protected override void OnClose()
    {
        base.OnClose();

        if (_isFinish)
        {
            LevelPageManager.Instance.gameViewController.OnTesttubeDone();
        }
    }
}

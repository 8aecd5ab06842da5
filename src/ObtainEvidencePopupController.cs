/*
 * Evidence-collecting popup in two stages. First the player drags the magnifier onto the hidden
 * target: the target fades in, the magnifier is locked, sent back and slid away, and the tweezers
 * slide in. Then each tweezer hover over an item hides that item, plays the grab animation and
 * loads the item onto the tweezers, and hovering over Plate hands the item to the plate. Finishing
 * closes the popup, and OnClose reports completion to the game view.
 */
using UnityEngine;
using Bone2D;
using DG.Tweening;
using UnityEngine.UI;

public class ObtainEvidencePopupController : BasePopUp
{
    public RectTransform handTip;
    public RectTransform clickTip;
    public TweezerPlate plate;
    public RectTransform tweezerTool;
    public RectTransform magTool;
    [Space]
    public ParticleSystem doneParticle;    

    bool _isFinished;

    void Awake()
    {
        // The tweezers stay hidden until the magnifier stage activates them in OnMagHoverTarget.
        tweezerTool.gameObject.SetActive(false);
    }

    protected override System.Collections.IEnumerator Start()
    {
        // checkViewLoaded is set first, so it is already assigned when the base Start coroutine
        // begins.
        checkViewLoaded = Level2.LevelPageManager.Instance.gameViewController;
        return base.Start();
    }

    protected override void OnUnlockContents()
    {

    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnShow()
    {
        base.OnShow();
        ShowHandTip();
    }

    void ShowHandTip()
    {
        handTip.DOKill();
        handTip.transform.position = magTool.transform.position;
        handTip.gameObject.SetActive(true);
        // DOKill first stops any earlier hint tween; the hand then glides from the magnifier to
        // world origin over 2 s, three times, and hides itself.
        handTip.DOMove(Vector3.zero, 2f).SetLoops(3).SetEase(Ease.InOutSine)
            .OnComplete(()=> 
            {
                handTip.gameObject.SetActive(false);
            });
    }

    public void OnMagHoverTarget(CollisionTriggerTool tool)
    {
        var transform = tool.currentCollider.transform;
        transform.GetComponent<Image>().DOFade(1f, 0.5f).OnComplete(() =>
        {
            
        });
        // Inside the removal callback, the magnifier's slide 300 units right and its hiding are
        // hooked to drager.OnTweenOverAction after BackPosition, while the tweezers slide 300
        // units in at once.
        tool.RemoveCurrentCollider(()=> 
        {
            tool.SetDragEnable(false);
            tool.drager.BackPosition();
            tool.drager.OnTweenOverAction += (obj) =>
            {
                tool.GetComponent<RectTransform>().DOAnchorPosX(300f, 0.5f).SetRelative().OnComplete(() => 
                {
                    tool.gameObject.SetActive(false);
                });
            };
            tweezerTool.gameObject.SetActive(true);
            tweezerTool.DOAnchorPosX(300f, 0.5f).SetRelative();
            Level2.LevelPageManager.Instance.PlayRandomSound();
        }, false);
    }

    public void OnTweezerHoverTarget(CollisionTriggerTool tool)
    {
        var transform = tool.currentCollider.transform;
        var tweezerLogic = tool.GetComponentInChildren<TweezerLogic>();
        //  如果是plate，将图片送达
        if (transform.name == "Plate")
        {
            // An empty tweezer over the plate does nothing, and the return below means a plate
            // hover never picks anything up.
            if (tweezerLogic.tweezerItemImage.sprite != null)
            {
                plate.AddImageToPlate(tweezerLogic.tweezerItemImage);
                tweezerLogic.ClearItem();
                // A target count of 1 at this moment ends the task: the tweezers are locked and
                // sent back, and OnFinished closes the popup.
                if (tool.targetColliderCount == 1)
                {
                    tool.SetDragEnable(false);
                    tool.drager.BackPosition();
                    //  完成情景
                    doneParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("UI/shiny");
                    StartCoroutine(OnFinished());
                }
            }
            return;
        }
        
        //  如果镊子有物品
        if (tweezerLogic.tweezerItemImage.sprite != null) return;
        var offset = tool.currentCollider.transform.position - tool.drager.triggerPos.transform.position;
        offset.z = 0f;
        //设置不可见
        var image = tool.currentCollider.transform.GetComponent<Image>();
        // The item is made fully transparent rather than deactivated, and its Image is what
        // AddItem receives below.
        image.color = Color.clear;

        AudioManager.Instance.PlaySoundEffect("UI/tweezer");

        tool.RemoveCurrentCollider(()=> 
        {
        }, true);

        var arm = tool.transform.GetChild(0).GetComponent<Armature>();

        // Plays armature animation 2 once, then returns to animation 0 in its completion callback.
        arm.PlayAnimationByIndex(2,()=> 
        {            
            arm.PlayAnimationByIndex(0);            
        });

        plate.Show(()=> 
        {
           
        });

        arm.GetComponent<TweezerLogic>().AddItem(image);

        tool.RemoveCurrentCollider(() =>
        {

        }, true);
    }

    /// <summary>
    /// Re-enables dragging after the return tween, but turns it off again when no target colliders
    /// remain.
    /// </summary>
    void OnTweezerTweenOverAction(UGUIDrag drager)
    {
        var temp = drager.GetComponent<CollisionTriggerTool>();
        temp.SetDragEnable(true);

        if (temp.targetColliderCount == 0)
        {
            temp.SetDragEnable(false);
        }
    }

    System.Collections.IEnumerator OnFinished()
    {
        BlockLayer.Show("BlockLayer2");
        // Input stays blocked for 0.7 s before Close is called.
        yield return new WaitForSeconds(0.7f);
        Close();
        BlockLayer.Remove();
        _isFinished = true;
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Only a finished task notifies the game view; closing it earlier reports nothing.
        if (_isFinished)
        {
            Level2.LevelPageManager.Instance.gameViewController.OnObtainEvidenceDone();
        }
    }
}

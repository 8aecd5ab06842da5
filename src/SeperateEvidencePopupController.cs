/*
 * Evidence-sorting popup. On show, the magnifier pops in and a hand hint points from it to the
 * plate. Dropping the magnifier on its target sends the magnifier away, enlarges the target and
 * makes the plate's images clickable, and a new hint points toward the fiber plate. Each evidence
 * piece then jumps onto its target; after the fifth piece lands, the popup closes and OnClose
 * reports completion to the game view.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SeperateEvidencePopupController : BasePopUp
{
    public RectTransform handTip;
    public RectTransform clickTip;
    public RectTransform magTool;
    public RectTransform plate;
    public RectTransform bloodPlate;
    public RectTransform fyberPlate;
    [Space]
    public ParticleSystem doneParticle;
    
    bool _isFinished;

    int doneCount;

    void Awake()
    {
        // Hidden here and popped in by OnShow, which scales it from zero to full size over 0.5 s.
        magTool.gameObject.SetActive(false);
    }

    protected override System.Collections.IEnumerator Start()
    {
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

        magTool.localScale = Vector3.zero;
        magTool.gameObject.SetActive(true);
        magTool.DOScale(Vector3.one, 0.5f);
        handTip.DOKill();
        handTip.transform.position = magTool.transform.position;
        handTip.gameObject.SetActive(true);
        // The hint moves from the magnifier to the plate over 2 s, repeats three times, and then
        // hides.
        handTip.DOMove(plate.transform.position, 2f).SetLoops(3).SetEase(Ease.InOutSine)
            .OnComplete(() =>
            {
                handTip.gameObject.SetActive(false);
            });
    }

    public void OnMagHover(CollisionTriggerTool tool)
    {
        var transform = tool.currentCollider.transform;
        tool.SetDragEnable(false);
        tool.GetComponent<RectTransform>().DOAnchorPosX(400f, 0.7f).SetRelative().SetEase(Ease.InBack).OnComplete(() =>
        {
            tool.gameObject.SetActive(false);
        });
        // Enlarges the hovered target to 1.5 times its size over 0.5 s.
        transform.DOScale(Vector3.one * 1.5f, 0.5f);
        // GetComponentsInChildren includes the plate's own Image, so the plate and all of its
        // pieces start receiving pointer input from here on.
        var ims = plate.GetComponentsInChildren<Image>();
        foreach (var im in ims)
        {
            im.raycastTarget = true;
        }
        handTip.DOKill();
        handTip.transform.position = plate.transform.position;
        handTip.gameObject.SetActive(true);
        handTip.DOMove(fyberPlate.transform.position, 2f).SetLoops(3).SetEase(Ease.InOutSine)
            .OnComplete(() =>
            {
                handTip.gameObject.SetActive(false);
            });
    }

    public void OnEvudebceHover(CollisionTriggerTool tool)
    {
        var transform = tool.currentCollider.transform;
        tool.SetDragEnable(false);
        // The piece jumps once, 0.5 units high over 0.5 s, to the target's position shifted
        // horizontally by a random amount within ±0.3.
        tool.transform.DOJump(transform.position + new Vector3(Random.Range(-0.3f, 0.3f), 0f, 0f), 0.5f, 1, 0.5f).OnComplete(()=> 
        {
            tool.RemoveCurrentCollider(() =>
            {
                doneParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
            }, false);
            
            // The count goes up when each jump ends, not in the collider callback: the fifth call
            // reaches 5 and starts OnFinished, and any later call skips it.
            if(++doneCount == 5)
            {
                StartCoroutine(OnFinished());
            }
        });
    }
    
    System.Collections.IEnumerator OnFinished()
    {
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(0.7f);
        Close();
        BlockLayer.Remove();
        _isFinished = true;
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Only a finished task reports back to the game view.
        if (_isFinished)
        {
            Level2.LevelPageManager.Instance.gameViewController.OnSeperateEvidenceDone();
        }
    }
}

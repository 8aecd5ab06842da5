using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A jigsaw popup: each piece is a CollisionTriggerTool whose target is its own place; dropped there
/// it snaps in, anywhere else its drag sends it back. OnFinished is raised when the last piece is in.
/// </summary>
public class JigsawSecondPopController : BasePopUp
{
    public event Action OnFinished;

    CollisionTriggerTool[] pieces;
    int placedCount;

    protected override void OnStart()
    {
        base.OnStart();
        pieces = GetComponentsInChildren<CollisionTriggerTool>();
        foreach (var piece in pieces)
        {
            piece.onHover.AddListener(OnPieceHover);
        }
    }

    void OnPieceHover(CollisionTriggerTool piece)
    {
        piece.SetDragEnable(false);
        piece.transform.DOMove(piece.currentCollider.transform.position, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        if (++placedCount == pieces.Length)
        {
            StartCoroutine(Finish());
        }
    }

    IEnumerator Finish()
    {
        GamePageManager.gamePageInstance.PlayRandomSound();
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(0.5f);
        BlockLayer.Remove();
        Close();
    }

    protected override void OnClose()
    {
        base.OnClose();
        if (placedCount == pieces.Length && OnFinished != null)
        {
            OnFinished();
        }
    }
}

using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The plate that the tweezers put picked items on; it pops in when needed.
/// </summary>
public class TweezerPlate : MonoBehaviour
{
    // Where the items are laid; the plate itself when not set.
    public Transform itemContainer;

    Vector3 scale = Vector3.one;

    void Awake()
    {
        scale = transform.localScale;
    }

    public void Show(Action done)
    {
        if (gameObject.activeSelf)
        {
            done();
            return;
        }
        gameObject.SetActive(true);
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(scale, 0.3f).SetEase(Ease.OutBack).OnComplete(() => done());
    }

    // Moves the tool to the plate, lays the tool's held item on it, then hides the plate.
    public void AddToPlateAndHide(RectTransform tool, Action done)
    {
        tool.DOMove(transform.position, 0.3f).OnComplete(() =>
        {
            AddImageToPlate(tool.GetComponentInChildren<TweezerLogic>().tweezerItemImage);
            transform.DOScale(Vector3.zero, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                gameObject.SetActive(false);
                transform.localScale = scale;
                done();
            });
        });
    }

    public void AddImageToPlate(Image item)
    {
        var copy = new GameObject(item.sprite.name, typeof(RectTransform));
        var parent = itemContainer != null ? itemContainer : transform;
        copy.transform.SetParent(parent);
        copy.transform.localPosition = Vector3.zero;
        copy.transform.localScale = Vector3.one;
        copy.AddComponent<Image>().sprite = item.sprite;
    }
}

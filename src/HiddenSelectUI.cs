using System;
using UnityEngine;

/// <summary>
/// The hidden-object search: items[i] is a hidden sprite in the scene, marks[i] its mark in the UI.
/// A tapped item is found once: its mark shows; OnAllFinished is raised when every item is found.
/// </summary>
public class HiddenSelectUI : MonoBehaviour
{
    public SpriteTouch[] items;
    public GameObject[] marks;

    public event Action OnAllFinished;

    int foundCount;

    void Start()
    {
        for (int i = 0; i < items.Length; i++)
        {
            int index = i;
            items[i].onDown.AddListener(() => OnFound(index));
        }
    }

    void OnFound(int index)
    {
        items[index].enabled = false;
        marks[index].SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        if (++foundCount == items.Length && OnAllFinished != null)
        {
            OnAllFinished();
        }
    }
}

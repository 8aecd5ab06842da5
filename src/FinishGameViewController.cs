/*
 * Plays the closing story of the finish view. After a 0.1 second delay it plays a rope sound and
 * starts the story. When the story ends it runs the caller's callback and then marks the level
 * complete through FinishPageManager.
 */
using DG.Tweening;
using Level6;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Resources;

public class FinishGameViewController : BaseView
{
    [Space]
    public AudioClip bgm;

    public Level6Story story;
    // Use this for initialization
    void Start()
    {
    }

    public void ShowStory(Action callBack)
    {
        StartCoroutine(DelayCallBack(0.1f, () =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f,0);
            story.StartStory();
            story.OnStoryEnd += () =>
            {
                callBack();
                OnGameDone();
            };
        }));
    }



    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }


    void ShowMagicParticle()
    {
        // Loads the MagicParticle prefab from Resources and spawns an active copy of it.
        var magic = Resources.Load<Transform>("MagicParticle");

        var clone = Instantiate(magic);

        clone.gameObject.SetActive(true);
    }


    public void OnGameDone()
    {
        FinishPageManager.Instance.SetLevelComplete();
    }


}

/*
 * Once the loading screen is gone, it blocks input and activates the GameView. After the view's
 * preload completes, it removes the block and plays the story. SetLevelComplete later saves
 * progress, plays the finish sound and particle, blocks input for two seconds and loads the map
 * page.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The finish page: plays the closing story, then ends the game and goes back to the map.
/// </summary>
public class FinishPageManager : GamePageManager
{
    public static FinishPageManager Instance;

    public FinishGameViewController gameViewController;

    void Awake()
    {
        Instance = this;
        levelfinishParticle = GameObject.Find("leveldone").GetComponent<ParticleSystem>();
        gameViewController = GameObject.Find("GameView").GetComponent<FinishGameViewController>();
    }

    protected override void OnLoadingRemoved()
    {
        BlockLayer.Show("BlockLayer2");
        gameViewController.gameObject.SetActive(true);
        // The handler is attached before StartPreLoad, whose completion comes at least one frame
        // later, so the preload event is not missed.
        gameViewController.OnPreloaded += () =>
        {
            BlockLayer.Remove();
            gameViewController.ShowStory(() => Debug.Log("The End"));
        };
        gameViewController.StartPreLoad();
    }

    public void SetLevelComplete()
    {
        StartCoroutine(ShowLevelComplete());
    }

    IEnumerator ShowLevelComplete()
    {
        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/all_done");
        levelfinishParticle.Play();
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2);
        BlockLayer.Remove();
        Loading.Create("MapPage", 0.5f);
    }
}

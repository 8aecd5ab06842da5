using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A progress bar with a percent label: it shows the progress of whichever tool reports it last,
/// through the Messenger's progress events or direct calls.
/// </summary>
public class ProgressIndicator : MonoBehaviour
{
    public Image bar;
    public Text label;

    void Awake()
    {
        Messenger.AddEventListener<string>("event_show_progress_indicator", showProgress);
        Messenger.AddEventListener<string>("event_reset_progress_indicator_progress", showProgress);
        Messenger.AddEventListener<string, float>("event_set_progress_indicator_progress", setProgress);
    }

    void OnDestroy()
    {
        Messenger.RemoveEventListener<string>("event_show_progress_indicator", showProgress);
        Messenger.RemoveEventListener<string>("event_reset_progress_indicator_progress", showProgress);
        Messenger.RemoveEventListener<string, float>("event_set_progress_indicator_progress", setProgress);
    }

    public void showProgress(string name)
    {
        setProgress(name, 0);
    }

    public void setProgress(string name, float progress)
    {
        progress = Math.Min(1f, progress);
        bar.gameObject.SetActive(true);
        bar.fillAmount = progress;
        label.text = (int)(progress * 100 + 0.5f) + "%";
    }
}

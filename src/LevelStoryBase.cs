using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Base of the stories: reads the lines from Resources/<Namespace>/<Class>.txt ("voice|speaker|text"
/// a line), plays them one after another, lets a tap on the subtitle box skip a line, and raises
/// OnStoryEnd once at the end.
/// </summary>
public class LevelStoryBase : MonoBehaviour
{
    public enum DD
    {
        LEFT = 0,
        RIGHT
    }

    public event Action OnStoryEnd;

    public Sprite[] headIcons;
    public SubtitleBox bottomText;

    protected List<DD> _direction;
    protected List<SoundTimeLinePlayer.TimeLineData> _datas;
    protected int _totalDialogueCount;

    Coroutine line;
    bool finishing;
    bool ended;

    protected virtual void Start()
    {
    }

    public virtual void StartStory()
    {
        gameObject.SetActive(true);
        bottomText.story = this;
        AudioHelper.Instance.subtitle = bottomText;
        ReadData();
    }

    protected virtual void ReadData()
    {
        var type = GetType();
        var asset = Resources.Load<TextAsset>(type.Namespace + "/" + type.Name);
        _datas = new List<SoundTimeLinePlayer.TimeLineData>();
        foreach (var row in asset.text.Split('\n'))
        {
            var cells = row.Trim().Split('|', 3);
            if (cells.Length < 3)
                continue;
            _datas.Add(new SoundTimeLinePlayer.TimeLineData
            {
                filePath = cells[0],
                timeLine = float.Parse(cells[1], CultureInfo.InvariantCulture),
                text = cells[2]
            });
        }
        _totalDialogueCount = _datas.Count;
    }

    // Plays the next line on its side, with the speaker's head.
    protected virtual IEnumerator StartDialogue()
    {
        yield return new WaitForSeconds(0.3f);
        var data = _datas[0];
        _datas.RemoveAt(0);
        bool right = _direction[0] == DD.RIGHT;
        _direction.RemoveAt(0);
        int head = (int)data.timeLine - 1;
        if (head >= 0 && head < headIcons.Length)
            bottomText.headIcon.sprite = headIcons[head];
        float time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, right, () => { });
        yield return new WaitForSeconds(time + 0.5f);
    }

    // The stories start a line with StartCoroutine(StartDialogue()); each line is followed by the
    // next one, and the last one by the end of the story.
    protected new Coroutine StartCoroutine(IEnumerator routine)
    {
        if (routine.GetType() != StartDialogue().GetType())
            return base.StartCoroutine(routine);
        if (finishing)
            return null;
        line = base.StartCoroutine(PlayLine(routine));
        return line;
    }

    IEnumerator PlayLine(IEnumerator dialogue)
    {
        yield return dialogue;
        line = null;
        NextLine();
    }

    void NextLine()
    {
        if (_datas.Count > 0)
            StartCoroutine(StartDialogue());
        else
            Finish();
    }

    void StopLine()
    {
        if (line != null)
            StopCoroutine(line);
        line = null;
        AudioHelper.Instance.StopVoice();
    }

    public virtual void Skip()
    {
        if (line == null)
            return;
        StopLine();
        NextLine();
    }

    public virtual void SkipAll()
    {
        StopLine();
        Finish();
    }

    void Finish()
    {
        if (finishing)
            return;
        finishing = true;
        OnStoryFinish();
    }

    protected virtual void OnStoryFinish()
    {
        finishing = true;
        if (ended)
            return;
        ended = true;
        if (OnStoryEnd != null)
            OnStoryEnd();
    }

    protected IEnumerator DelayCall(float seconds, Action done)
    {
        return BaseView.Delay(seconds, done);
    }
}

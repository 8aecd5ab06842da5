using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The story's subtitle box: the speaker's head on the speaking side and the line; a tap skips the line.
/// </summary>
public class SubtitleBox : MonoBehaviour, IPointerClickHandler
{
    public Image headIcon;
    public Text text;
    public LevelStoryBase story;

    public void Show(string line, bool rightSide)
    {
        text.text = line;
        var p = headIcon.transform.localPosition;
        headIcon.transform.localPosition = new Vector3(rightSide ? Mathf.Abs(p.x) : -Mathf.Abs(p.x), p.y, p.z);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Before a story has started the box has none to skip.
        if (story != null)
            story.Skip();
    }
}

// Stand-in for the Bone2D plug-in's DisplaySpriteFrames: shows one of its sprite frames on its renderer or image.
using UnityEngine;
using UnityEngine.UI;

public class DisplaySpriteFrames : MonoBehaviour
{
    public Sprite[] frames;
    int _displayIndex;

    // -1 shows no sprite.
    public int displayIndex
    {
        get { return _displayIndex; }
        set
        {
            _displayIndex = value;
            var sprite = frames != null && value >= 0 && value < frames.Length ? frames[value] : null;
            var r = GetComponent<SpriteRenderer>();
            if (r != null) r.sprite = sprite;
            else
            {
                var image = GetComponent<Image>();
                if (image != null) image.sprite = sprite;
            }
        }
    }
}

// Stand-in for the Bone2D plug-in's Slot: shows one of its display children (or sprite frames) and tints them.
using UnityEngine;

namespace Bone2D
{
    public class Slot : MonoBehaviour
    {
        Color _color = Color.white;
        int _displayIndex;

        // -1 hides every display.
        public int displayIndex
        {
            get { return _displayIndex; }
            set
            {
                _displayIndex = value;
                var frames = GetComponent<DisplaySpriteFrames>();
                if (frames != null) frames.displayIndex = value;
                else DisplayGameObjects.Show(transform, value);
            }
        }

        public Color color
        {
            get { return _color; }
            set
            {
                _color = value;
                var arm = Up<Armature>(transform);
                foreach (var r in GetComponentsInChildren<SpriteRenderer>(true)) r.color = arm != null ? arm.color * value : value;
            }
        }

        // The nearest T on t or its parents, active or not.
        internal static T Up<T>(Transform t) where T : Component
        {
            for (; t != null; t = t.parent)
            {
                var c = t.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }
    }
}

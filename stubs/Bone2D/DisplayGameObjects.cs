// Stand-in for the Bone2D plug-in's DisplayGameObjects: shows only one of its children.
using UnityEngine;

public class DisplayGameObjects : MonoBehaviour
{
    int _displayIndex;

    // -1 hides every child.
    public int displayIndex
    {
        get { return _displayIndex; }
        set
        {
            _displayIndex = value;
            Show(transform, value);
        }
    }

    public static int GetIndexInParent(GameObject go) => go.transform.GetSiblingIndex();

    internal static void Show(Transform t, int index)
    {
        for (int i = 0; i < t.childCount; i++) t.GetChild(i).gameObject.SetActive(i == index);
    }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// A full-screen layer under the Canvas that swallows input while it is shown.
/// </summary>
public class BlockLayer : MonoBehaviour
{
    static BlockLayer layer;
    static int shown;

    public static void Show(string prefabName)
    {
        if (layer == null)
        {
            var go = Instantiate(Resources.Load<GameObject>(prefabName), GameObject.Find("Canvas").transform);
            go.name = prefabName;
            layer = go.AddComponent<BlockLayer>();
        }
        shown++;
        layer.gameObject.SetActive(true);
        layer.transform.SetAsLastSibling();
    }

    public static void Remove(float delay = 0)
    {
        if (layer == null || !layer.gameObject.activeSelf)
            return;
        if (delay > 0)
            layer.StartCoroutine(layer.RemoveLater(delay, shown));
        else
            layer.gameObject.SetActive(false);
    }

    // A Show after this Remove was asked for keeps the layer.
    IEnumerator RemoveLater(float delay, int shownAt)
    {
        yield return new WaitForSeconds(delay);
        if (shown == shownAt)
            gameObject.SetActive(false);
    }
}

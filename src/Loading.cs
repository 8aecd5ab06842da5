using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading screen: after a delay it loads the scene, then goes away a moment later.
/// </summary>
public class Loading : MonoBehaviour
{
    static Loading current;

    public static bool IsShowing
    {
        get { return current != null; }
    }

    public static void Create(string scene, float delay)
    {
        var go = new GameObject("Loading");
        DontDestroyOnLoad(go);
        current = go.AddComponent<Loading>();
        current.StartCoroutine(current.Load(scene, delay));
    }

    IEnumerator Load(string scene, float delay)
    {
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(scene);
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }
}

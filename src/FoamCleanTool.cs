using UnityEngine;

/// <summary>
/// The brush: its targets are the foam patches, which RemoveAllFoam takes away.
/// </summary>
public class FoamCleanTool : MonoBehaviour
{
    public void RemoveAllFoam()
    {
        foreach (var foam in GetComponent<CollisionTriggerTool>().targetColliders)
        {
            foam.gameObject.SetActive(false);
        }
    }
}

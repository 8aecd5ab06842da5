using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the page managers: data shared between pages.
/// </summary>
public class BasePageManager : MonoBehaviour
{
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();
}

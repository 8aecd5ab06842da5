using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads a picture as a Sprite. There is no StreamingAssets folder here, so a file there comes
/// back as the engine's blank placeholder named after the path, one frame later.
/// </summary>
public static class SpriteLoader
{
    public enum ResourceType
    {
        StreamingAssets
    }

    public static IEnumerator LoadTexture(ResourceType type, string path, Action<Sprite> done)
    {
        yield return null;
        done(Resources.Load<Sprite>(path));
    }
}

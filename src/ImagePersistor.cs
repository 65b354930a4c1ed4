using UnityEngine;

/// <summary>
/// Loads the themed images that ship with the app (see ResourcesLocation for folders and names).
/// </summary>
public static class ImagePersistor
{
    /// <summary>
    /// The sprite at Resources/folder/name, or null when there is none.
    /// </summary>
    public static Sprite LoadSpriteByConfig(string folder, string name)
    {
        return Resources.Load<Sprite>(folder + "/" + name);
    }
}

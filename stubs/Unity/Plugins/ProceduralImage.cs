// Stand-in of the ProceduralImage plug-in (UnityEngine.UI.ProceduralImage): an Image with rounded corners
// drawn by a modifier component. The renderer is not rebuilt, so the image is a plain Image and the
// modifier only keeps its corner radius.
using UnityEngine;

namespace UnityEngine.UI.ProceduralImage
{
    public class ProceduralImage : Image { }

    public abstract class ProceduralImageModifier : MonoBehaviour { }
}

/// <summary>Same corner radius on the four corners (the plug-in declares it outside any namespace).</summary>
public class UniformModifier : UnityEngine.UI.ProceduralImage.ProceduralImageModifier
{
    [SerializeField] float radius;
    public float Radius { get => radius; set => radius = value; }
}

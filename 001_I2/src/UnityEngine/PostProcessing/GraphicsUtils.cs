/*
 * Graphics functions of the post-processing code: Destroy frees an object the code created itself
 * (a material, a texture) at once, since such objects belong to no scene.
 */
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Object.DestroyImmediate(obj);
            }
        }
    }
}

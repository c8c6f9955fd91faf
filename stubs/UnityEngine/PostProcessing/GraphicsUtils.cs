// Stand-in for the post-processing stack's UnityEngine.PostProcessing.GraphicsUtils: only Destroy, which
// MaterialFactory calls to free its materials.
namespace UnityEngine.PostProcessing
{
	public static class GraphicsUtils
	{
		public static void Destroy(Object obj)
		{
			if (obj != null) Object.DestroyImmediate(obj);
		}
	}
}

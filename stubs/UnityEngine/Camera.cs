// Stand-in for Unity's UnityEngine.Camera: Camera.main (the enabled camera tagged "MainCamera") and a
// perspective WorldToScreenPoint over the whole screen. Nothing is rendered.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		/// <summary>Screen pixels (origin bottom left) and, in z, the depth in world units in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float fHalfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
			float fAspect = (float)Screen.width / Screen.height;
			float x = p.x / (fHalfHeight * fAspect);
			float y = p.y / fHalfHeight;
			return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, p.z);
		}
	}
}

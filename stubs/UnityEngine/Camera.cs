// Stand-in for the Unity engine: Camera. Written from the game's callers; maps between screen pixels and world
// linearly (orthographic, no rotation), nothing is drawn.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		public float depth;
		public Color backgroundColor = Color.black;

		// The first enabled camera on an active object.
		public static Camera main
		{
			get
			{
				foreach (Object o in EngineScene.FindObjects(typeof(Camera), false))
				{
					Camera c = (Camera)o;
					if (c.enabled) return c;
				}
				return null;
			}
		}

		// World units per screen pixel: the view is 2 * orthographicSize high.
		float UnitsPerPixel { get { return 2f * orthographicSize / Mathf.Max(1, Screen.height); } }

		// Screen pixels (origin bottom left) to world; z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float u = UnitsPerPixel;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * u, c.y + (p.y - Screen.height / 2f) * u, c.z + p.z);
		}
	}
}

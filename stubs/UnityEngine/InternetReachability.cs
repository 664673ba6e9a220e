// Stand-in for the Unity engine: InternetReachability, the engine's network check.
// Written from the game's callers (InformationManager, ServerIAP); reads Application.internetReachability.
namespace UnityEngine
{
	public static class InternetReachability
	{
		public static NetworkReachability Status { get { return Application.internetReachability; } }
		public static bool IsEnable { get { return Status != NetworkReachability.NotReachable; } }
	}
}

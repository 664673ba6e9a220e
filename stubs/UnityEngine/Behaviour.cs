// Stand-in for the Unity engine: Behaviour. Written from the game's callers; a component that can be switched on and off.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool _enabled = true;

		// Switching a script on or off sends it OnEnable/OnDisable when its object is active.
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null) EngineScene.Refresh(mb);
			}
		}
	}
}

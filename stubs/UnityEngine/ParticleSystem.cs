// Stand-in for the Unity engine: ParticleSystem. Written from the game's callers; holds its settings and play state, no particles are drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public float startSpeed = 5f;
		public bool loop = true;
		bool mPlaying;
		int mParticleCount;

		public void Play() { mPlaying = true; }
		public void Stop() { mPlaying = false; }
		public void Clear() { mParticleCount = 0; }
		public void Emit(int count) { mParticleCount += count; }
		// Playing, or holding emitted particles.
		public bool IsAlive() { return mPlaying || mParticleCount > 0; }
	}
}

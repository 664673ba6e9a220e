// Stand-in for the Live2D framework: live2d.framework.L2DPose. Written from the game's callers
// (ResourceManager); not the maker's code. Holds a model's pose file as loaded.

namespace live2d.framework
{
	public class L2DPose
	{
		byte[] mData;

		public static L2DPose load(byte[] buf)
		{
			L2DPose pose = new L2DPose();
			pose.mData = buf;
			return pose;
		}
	}
}

/*
 * Picks the next network state from the current network process mode: initial and unlisted modes
 * authenticate, and maintenance modes either finish, re-authenticate or fetch gasha, reward or
 * item data.
 */
using UnityEngine;

public partial class GameStateAdvMenuParent : GameState
{
	private void SwitchNetworkStateForEachMode()
	{
		switch (this.mNetworkMode)
		{
		case GameStateAdvMenuParent.NetworkProcessMode.INIT:
		case GameStateAdvMenuParent.NetworkProcessMode.INIT_MASTERTABLE:
		// Because default shares this branch, any mode not listed below also starts at
		// authentication.
		default:
			this.mNetworkState.Change(GameStateAdvMenuParent.NetworkState.NETWORK_AUTH);
			break;
		case GameStateAdvMenuParent.NetworkProcessMode.MAINTENANCE:
			// With no resume pending, processing is marked complete and the state machine waits.
			if (!this.mDoResumeConnection)
			{
				this.mNetworkProcessComplete = true;
				this.mNetworkState.Change(GameStateAdvMenuParent.NetworkState.NETWORK_WAIT);
			}
			else
			{
				// The flag is cleared before re-authenticating, so a later pass through
				// MAINTENANCE completes instead of authenticating again.
				this.mDoResumeConnection = false;
				this.mNetworkState.Change(GameStateAdvMenuParent.NetworkState.NETWORK_AUTH);
			}
			break;
		case GameStateAdvMenuParent.NetworkProcessMode.MAINTENANCE_GASHAINFO:
			this.mNetworkState.Change(GameStateAdvMenuParent.NetworkState.NETWORK_GETGASHAINFO);
			break;
		case GameStateAdvMenuParent.NetworkProcessMode.MAINTENANCE_REWARDINFO:
		// The GETMAIL variants enter the same state as their base modes here.
		case GameStateAdvMenuParent.NetworkProcessMode.MAINTENANCE_REWARDINFO_GETMAIL:
			this.mNetworkState.Change(GameStateAdvMenuParent.NetworkState.NETWORK_GETREWARDINFO);
			break;
		case GameStateAdvMenuParent.NetworkProcessMode.MAINTENANCE_GETALLITEM:
		case GameStateAdvMenuParent.NetworkProcessMode.MAINTENANCE_GETALLITEM_GETMAIL:
			this.mNetworkState.Change(GameStateAdvMenuParent.NetworkState.NETWORK_GETALLITEM);
			break;
		}
	}
}

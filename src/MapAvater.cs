/*
 * Moves the player's avatar along the map route. SetCallback should come before Init, because
 * FindPosition asks the map-data callback for the saved node name; without it the avatar falls
 * back to the first Stage node, or else to the route root. MoveToStageButton only sets a target.
 * Update then walks the avatar at MOVE_SPEED and, on arrival, runs the save callback before the
 * move-finished callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	MapAvater.cs
	@brief	マップ上のプレイヤーのアバター。保存した場所(ルートのノード)に立ち、ステージボタンへ歩く
*/
//------------------------------------------------------------------------------
public class MapAvater : MonoBehaviour
{
	public delegate void OnMoveFinished(int a_stageNo);
	public delegate void OnAvatarSave(string a_nodeName, int a_stageno, float a_pos);
	public delegate PlayerMapData OnGetMapData();

	// 1秒に歩く距離
	public const float MOVE_SPEED = 600.0f;

	protected SMMapPage mPage;
	protected OnMoveFinished mMoveFinishedCallback;
	protected OnAvatarSave mAvatarSaveCallback;
	protected OnGetMapData mGetMapDataCallback;
	/// <summary>
	/// Changes only on arrival, so during a walk it still holds the node the avatar left.
	/// </summary>
	protected SMMapRoute<float>.RouteNode mCurrentNode;
	protected SMMapRoute<float>.RouteNode mTargetNode;
	protected int mTargetStageNo;
	protected bool mIsMoving;

	public Vector3 Position
	{
		get { return transform.localPosition; }
	}

	public void SetCallback(OnMoveFinished a_moveFinished, OnAvatarSave a_save, OnGetMapData a_getMapData)
	{
		mMoveFinishedCallback = a_moveFinished;
		mAvatarSaveCallback = a_save;
		mGetMapDataCallback = a_getMapData;
	}

	/// <summary>
	/// 保存した場所に立つ。保存が無ければルートの最初のステージに立つ
	/// </summary>
	public void Init(SMMapPage a_page)
	{
		mPage = a_page;
		FindPosition();
	}

	/// <summary>
	/// 保存した場所(ノード名)からアバターの位置を決め直す
	/// </summary>
	public void FindPosition(int a_dummy = 0)
	{
		SMMapRoute<float> route = mPage.NewMapSsDataEntity.MapRoute;
		SMMapRoute<float>.RouteNode node = null;
		// With no callback, no data or no saved name, the fallback search below is used.
		PlayerMapData data = (mGetMapDataCallback != null) ? mGetMapDataCallback() : null;
		if (data != null && !string.IsNullOrEmpty(data.AvatarNodeName))
		{
			node = route.Find(data.AvatarNodeName);
		}
		if (node == null)
		{
			node = route.FindContain("Stage", route.Root, true, false);
		}
		if (node == null)
		{
			node = route.Root;
		}
		mCurrentNode = node;
		// If the route has no nodes at all, the avatar keeps its current position.
		if (node != null)
		{
			SetPosition(node.Position);
		}
	}

	protected void SetPosition(Vector3 a_pos)
	{
		// The z is always one less than the map buttons' z, whatever z the node has.
		transform.localPosition = new Vector3(a_pos.x, a_pos.y, Def.MAP_BUTTON_Z - 1.0f);
	}

	public SMMapRoute<float>.RouteNode GetCurrentNode()
	{
		return mCurrentNode;
	}

	public bool IsMoving()
	{
		return mIsMoving;
	}

	/// <summary>
	/// ステージボタンの場所へ歩く。a_main はメインルート上のステージか
	/// </summary>
	public void MoveToStageButton(int a_stageNo, bool a_main)
	{
		int main;
		int sub;
		Def.SplitStageNo(a_stageNo, out main, out sub);
		string name = "Stage" + Def.GetRouteOrder((float)main, (float)sub, !a_main);
		SMMapRoute<float>.RouteNode node = mPage.NewMapSsDataEntity.MapRoute.Find(name);
		// A stage with no route node starts no walk, so neither callback fires.
		if (node == null)
		{
			return;
		}
		// Calling this during a walk retargets it from where the avatar is now.
		mTargetNode = node;
		mTargetStageNo = a_stageNo;
		mIsMoving = true;
	}

	protected virtual void Update()
	{
		if (!mIsMoving)
		{
			return;
		}
		Vector3 now = transform.localPosition;
		Vector3 target = new Vector3(mTargetNode.Position.x, mTargetNode.Position.y, now.z);
		Vector3 diff = target - now;
		// At 600 units per second and 60 frames per second, each step is about 10 units.
		float step = MOVE_SPEED * Time.deltaTime;
		// It snaps once the remaining distance is no more than one step, so it never overshoots;
		// for example, 8 units left with a 10-unit step lands exactly on the node.
		if (diff.magnitude <= step)
		{
			transform.localPosition = target;
			mCurrentNode = mTargetNode;
			mIsMoving = false;
			if (mAvatarSaveCallback != null)
			{
				// The save runs first, with the node name, stage number and node y, so the
				// finished callback sees the new position already saved.
				mAvatarSaveCallback(mCurrentNode.Name, mTargetStageNo, mCurrentNode.Position.y);
			}
			if (mMoveFinishedCallback != null)
			{
				mMoveFinishedCallback(mTargetStageNo);
			}
			return;
		}
		transform.localPosition = now + diff.normalized * step;
	}

	// アバターの顔(プレイヤーのアイコンにしたパートナー)
	protected UISprite mIcon;

	/// <summary>
	/// 顔をプレイヤーのアイコンのパートナーに合わせる(パートナーが変わった・育った時)
	/// </summary>
	public void SetIcon()
	{
		GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
		int index = game.mPlayer.Data.PlayerIcon;
		// An icon index outside the companion list leaves the current icon as it is.
		if (index < 0 || index >= game.mCompanionData.Count)
		{
			return;
		}
		if (mIcon == null)
		{
			// The sprite is created once and reused on later calls.
			mIcon = Util.CreateSprite("Icon", gameObject, ResourceManager.LoadImage("ICON").Image);
		}
		Util.SetSpriteInfo(mIcon, game.mCompanionData[index].iconName, 1, Vector3.zero, Vector3.one, false);
	}
}

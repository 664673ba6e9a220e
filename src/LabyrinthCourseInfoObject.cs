/*
 * Builds the course information panel. Init fills image replacements for the course number, the
 * collected and total counts, the bonus rate and the star count, applies them through ChangeAnime,
 * and adds a ribbon background. ChangeAnime rewrites each replaced part's UVs and vertex quad from
 * the atlas and records where the base part sits. Init places the background at that position, so
 * ChangeAnime must run first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// イベント迷宮画面のコース情報オブジェクト
/// </summary>
public class LabyrinthCourseInfoObject : ScSpriteObject
{
	// 使用リソースアトラス
	public JALTAROImage mAtlas = null;
	/// <summary>
	/// Maps a part name to an atlas sprite name; parts missing from it keep the animation's own
	/// images.
	/// </summary>
	protected Dictionary<string, string> mChangeImageDict = new Dictionary<string, string>();
	/// <summary>
	/// Frame-0 position of the base part, with y negated. ChangeAnime sets it and the background is
	/// placed there.
	/// </summary>
	private Vector3 mInfoBasePosition = Vector3.zero;
	private OneShotAnime mInfoBack = null;		// 演出用背景

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name='pos'>
	/// 座標情報
	/// </param>
	public void Init(Vector3 pos, int a_stageNo, SMEventPageData a_eventPageData, bool a_opened, int a_get_num, int a_star_num)
	{
		// コース番号を抜き出してアニメ名作成
		int courseNum, stageNum;
		// courseNum is 1-based here, so course 1 reads EventCourseList[0].
		Def.SplitStageNo(a_stageNo, out courseNum, out stageNum);
		string anim = "LABYRINTH_COURSEBUTTON_INFO";

		// 一旦リセット
		mChangeImageDict[ "base" ] = "null";
		mChangeImageDict[ "course" ] = string.Format("LC_course{0}", courseNum);
		mChangeImageDict[ "get_num" ] = string.Format( "event_box_num{0}", a_get_num );
		mChangeImageDict[ "total_num" ] = string.Format( "event_box_num{0}", a_eventPageData.EventCourseList[ courseNum - 1 ].StageNum );
		// Two-digit values are split into tens and ones images, e.g. a rate of 15 gives
		// event_l_num1 and event_l_num5, and 7 gives event_l_num0 and event_l_num7; 100 or more
		// gives a tens name above 9.
		mChangeImageDict[ "mag_1" ] = string.Format( "event_l_num{0}", ( a_eventPageData.EventCourseList[ courseNum - 1 ].CourseBonusRate / 10 ) );
		mChangeImageDict[ "mag_2" ] = string.Format( "event_l_num{0}", ( a_eventPageData.EventCourseList[ courseNum - 1 ].CourseBonusRate % 10 ) );
		mChangeImageDict[ "star_num_ten" ] = string.Format( "event_l_num{0}", ( a_star_num / 10 ) );
		mChangeImageDict[ "star_num_one" ] = string.Format( "event_l_num{0}", ( a_star_num % 10 ) );

		// ChangeAnime returns false and changes nothing without mAtlas, so the atlas is loaded
		// first.
		mAtlas = ResourceManager.LoadImage("EVENTLABYRINTH").Image;

		ChangeAnime(anim, mChangeImageDict, true);

		_sprite.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		_sprite.transform.localPosition = pos;

		// The background is created once; later Init calls keep its first position even if the
		// base part moves.
		if( mInfoBack == null )
		{
			JALTAROImage atlas  = ResourceManager.LoadImage( a_eventPageData.EventSetting.MapAtlasKey ).Image;
			mInfoBack = Util.CreateOneShotAnime( 
				"InfoBase" + a_stageNo, 
				 "MAP_EV" + a_eventPageData.EventID +  "_FIXEDSPRITE",
				 gameObject,
				 mInfoBasePosition,
				 Vector3.one,
				 new CHANGE_PART_INFO[]{new CHANGE_PART_INFO(){ partName="change000", spriteName="LC_event_ribbon" }},
				 atlas,
				 false);
		}

		_sprite.Pause();
		mInfoBack.Pause();
	}

	/// <summary>
	/// 色設定
	/// </summary>
	/// <param name="col">
	/// カラー
	/// </param>
	public void SetColor(Color col)
	{
	}
	
	public bool ChangeAnime(string key, Dictionary<string, string> changeParts, bool force)
	{
		if (mAtlas == null)
			return false;
		
		// A missing animation clears the sprite's animation but still returns true.
		ResSsAnimation ssResouse = ResourceManager.LoadSsAnimation(key);
		if (ssResouse == null)
		{
			_sprite.Animation = null;
			return true;
		}
		SsAnimation ssAnim = ssResouse.SsAnime;
		
		// パーツ変更
		if (changeParts != null)
		{
			SsPartRes[] partRes = ssAnim.PartList;
			for (int i = 0; i < partRes.Length; ++i)
			{
				if (partRes[i].IsRoot)
					continue;
				
				if( partRes[ i ].Name.CompareTo( "base" ) == 0 )
				{
					mInfoBasePosition	 = new Vector3( partRes[ i ].PosX( 0 ), -partRes[ i ].PosY( 0 ), 1.0f );
				}

				string resource;
				if (changeParts.TryGetValue(partRes[i].Name, out resource))
				{
					// UV情報設定
					Vector2 offset = mAtlas.GetOffset(resource);
					Vector2 size = mAtlas.GetSize(resource);
					
					float left   = offset.x;
					float bottom = offset.y;
					float right  = offset.x + size.x;
					float top    = offset.y + size.y;
					
					partRes[i].UVs = new Vector2[] {
												new Vector2(left, top),		// 左上
												new Vector2(right, top),		// 右上
												new Vector2(right, bottom),	// 右下
												new Vector2(left, bottom),	// 左下
					};
					
					Vector2 scale;
					// The quad is the pixel size times the part's frame-0 scale, minus the padding
					// on both sides, centred on zero. For example, 100x50 pixels at scale 1 with 2
					// pixels of padding per side gives 96x46, spanning -48..48 by -23..23.
					Vector4 padding = mAtlas.GetPixelPadding(resource);
					scale.x = partRes[i].ScaleX(0);
					scale.y = partRes[i].ScaleY(0);
					size = mAtlas.GetPixelSize(resource);
					size.x *= scale.x;
					size.y *= scale.y;
					offset = new Vector2(partRes[i].OriginX, partRes[i].OriginY);
					offset.x += padding.x;
					offset.y += padding.y;
					size.x -= (padding.x + padding.z);
					size.y -= (padding.y + padding.w);
					
					left   = -size.x * 0.5f;
					bottom = -size.y * 0.5f;
					right  = +size.x * 0.5f;
					top    = +size.y * 0.5f;
					float z = 0.0f;
					
					partRes[i].OrgVertices = new Vector3[] {
												new Vector3(left, top, z),		// 左上
												new Vector3(right, top, z),		// 右上
												new Vector3(right, bottom, z),	// 右下
												new Vector3(left, bottom, z),	// 左下
					};
				}
			}
		}
		
		CleanupAnimation();
		_sprite.Animation = ssAnim;
		_sprite.Play();
		_sprite.PlayCount = 0;
		
		return true;
	}
}

/*
 * Shows an empty team slot frame in place of a character figure. Make stores a slot index but no
 * character and always sets draggable. BuildIcon draws only the empty frame from the ADVMENUTEAM
 * atlas and then adds a widget collider.
 */
using UnityEngine;

public class AdvFigureInstanceTeamIconSlot : AdvFigureInstance
{
	/// <summary>
	/// Stays -1 until Make assigns the index.
	/// </summary>
	public short mSlotIndex = -1;

	public static AdvFigureInstanceTeamIconSlot Make(GameObject _parent, string _objname, short _slotindex, Vector3 _pos, int _depth)
	{
		GameObject gameObject = Util.CreateGameObject(_objname, _parent);
		AdvFigureInstanceTeamIconSlot advFigureInstanceTeamIconSlot = gameObject.AddComponent<AdvFigureInstanceTeamIconSlot>();
		advFigureInstanceTeamIconSlot.mDepth = _depth;
		advFigureInstanceTeamIconSlot.transform.localPosition = _pos;
		advFigureInstanceTeamIconSlot.displayRare = false;
		advFigureInstanceTeamIconSlot.displaySkillLv = false;
		advFigureInstanceTeamIconSlot.mDisplayUnder = DISPLAY_UNDER.NONE;
		advFigureInstanceTeamIconSlot.draggable = true;
		advFigureInstanceTeamIconSlot.mSlotIndex = _slotindex;
		return advFigureInstanceTeamIconSlot;
	}

	/// <summary>
	/// Replaces the figure build entirely, so it needs no character ID, loading animation or image
	/// request; the padded suffix gives icon_frame_menu_empty00, placed one depth layer above
	/// mDepth.
	/// </summary>
	protected override void BuildIcon()
	{
		JALTAROImage image = ResourceManager.LoadImage("ADVMENUTEAM").Image;
		string spriteName = "icon_frame_menu_empty" + $"{0:D2}";
		UISprite empty = Util.CreateSprite("IconFrame", base.gameObject, image);
		Util.SetSpriteInfo(empty, spriteName, mDepth + 1, new Vector3(0f, -45f, 0f), Vector3.one, false, UIWidget.Pivot.Bottom);
		mFrame = empty;
		if (draggable)
		{
			NGUITools.AddWidgetCollider(base.gameObject);
		}
	}
}

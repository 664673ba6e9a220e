/*
 * Makes a figure used as a drag shadow. Its factory shows no rarity, skill level or under label,
 * and icon building is the inherited one. When the image load hook runs, the icon is set to opaque
 * white.
 */
using UnityEngine;

public class AdvFigureInstanceDragShadow : AdvFigureInstance
{
	public static AdvFigureInstanceDragShadow Make(GameObject _parent, string _objname, AdvCharacter _character, Vector3 _pos, int _depth)
	{
		GameObject gameObject = Util.CreateGameObject(_objname, _parent);
		AdvFigureInstanceDragShadow advFigureInstanceDragShadow = gameObject.AddComponent<AdvFigureInstanceDragShadow>();
		advFigureInstanceDragShadow.mCharacter = _character;
		advFigureInstanceDragShadow.mDepth = _depth;
		advFigureInstanceDragShadow.transform.localPosition = _pos;
		advFigureInstanceDragShadow.displayRare = false;
		advFigureInstanceDragShadow.displaySkillLv = false;
		advFigureInstanceDragShadow.mDisplayUnder = DISPLAY_UNDER.NONE;
		return advFigureInstanceDragShadow;
	}

	protected override void BuildIcon()
	{
		base.BuildIcon();
	}

	/// <summary>
	/// Dereferences mIconSprite directly, so the icon sprite must already exist when this hook
	/// runs.
	/// </summary>
	protected override void OnLoadImage()
	{
		mIconSprite.color = new Color(1f, 1f, 1f, 1f);
	}
}

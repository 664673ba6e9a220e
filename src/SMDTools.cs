/*
 * Builds a series badge under a parent GameObject: a ribbon with a localized series title, the
 * series panel sprite, a localized stage caption and the stage number. All sprites come from the
 * "HUD" atlas. Every later element is a child of the ribbon, so their positions are relative to
 * the ribbon's centre at (parentX, parentY). Draw order is set as offsets from depth: the panel at
 * +3, the ribbon and stage texts at +4, and the title at +5.
 */
using System;

using UnityEngine;


public class SMDTools {

	public SMDTools () {
	}

	public void SMDSeries ( GameObject parent, int depth, int series, int stageNumber, float parentX, float parentY ) {

		JALTAROImage atlas = ResourceManager.LoadImage( "HUD" ).Image;
		UIFont font = GameMain.LoadFont();

		// Two-digit padding feeds both the localization key and the panel sprite name; series 3
		// gives "SeasonTitle_03" and "panel_season03_fver".
		string seriesStr = string.Format( "{0:00}", series ); //1 -> 01

		UISprite redRibon = Util.CreateSprite( "redRibon", parent.gameObject, atlas );
		string maskSpriteName = "instruction_accessory10";
		// Gaiden series get a different ribbon sprite; all other series keep the default.
		if ( Def.IsGaidenSeries( (Def.SERIES)series ) ) {
				maskSpriteName = "instruction_accessory14";
		}
		Util.SetSpriteInfo( redRibon, maskSpriteName, depth + 4, new Vector3( parentX, parentY, 0.0f ), Vector3.one, false, UIWidget.Pivot.Center );
		redRibon.type = UIBasicSprite.Type.Sliced;
		// As a sliced sprite, the ribbon stretches to 172 by 20 while keeping its border slices
		// unscaled.
		redRibon.SetDimensions(172,20);

		string title = string.Format( Localization.Get("SeasonTitle_" + seriesStr));
		UILabel titleLabel = Util.CreateLabel( "RedDesc", redRibon.gameObject, font );
		Util.SetLabelInfo( titleLabel, title, depth + 5, new Vector3( 0.0f, 0.7f, 0.0f ), 14, 0, 0, UIWidget.Pivot.Center );
		titleLabel.color = Color.white;
		titleLabel.effectStyle = UILabel.Effect.Shadow;
		titleLabel.effectColor = Color.black;
		// ShrinkContent scales the title down to fit the 148 by 14 box instead of letting it spill
		// past the ribbon.
		titleLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		titleLabel.SetDimensions(148,14);


		UISprite seriesMark = Util.CreateSprite( "SeriesIcon", redRibon.gameObject, atlas );
		Util.SetSpriteInfo( seriesMark, "panel_season" + seriesStr + "_fver", depth + 3, new Vector3( -44.0f, -14f, 0.0f ), Vector3.one, false, UIWidget.Pivot.Center );
		seriesMark.SetDimensions( 85, 47 );

		string sn = string.Format( Localization.Get("MyStage_Desk") );
		UILabel stageName = Util.CreateLabel( "StageDesk", redRibon.gameObject, font );
		Util.SetLabelInfo( stageName, sn, depth + 4, new Vector3( -9, -30.0f, 0.0f ), 14, 0, 0, UIWidget.Pivot.Center );
		stageName.color = new Color( 0.309803933f,0.266666681f,0.0313725508f,1f);
		stageName.effectStyle = UILabel.Effect.Outline;
		stageName.effectColor = Color.white;


		UILabel stageNumber_s = Util.CreateLabel( "StageNumDesk", redRibon.gameObject, font );
		// Concatenating with an empty string turns the integer stage number into label text.
		Util.SetLabelInfo( stageNumber_s, "" + stageNumber, depth + 4, new Vector3( 52.0f, -26.0f, 0.0f ), 24, 0, 0, UIWidget.Pivot.Center );
		stageNumber_s.color = Def.DEFAULT_MESSAGE_COLOR;
		stageNumber_s.color = new Color( 0.309803933f,0.266666681f,0.0313725508f,1f);
	}

}

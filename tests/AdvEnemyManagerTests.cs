/*
 * Builds a small scene by hand and tests the adventure enemy manager. The game object holds one
 * enemy type and one wave that places it twice, and the puzzle state's manager spawns from that
 * wave. The test then checks the enemy count, the summed HP, and which enemy gets targeted before
 * and after hits.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs tests in one collection one at a time, so these scene-sharing tests never overlap.
/// </summary>
[Collection("Engine")]
public class AdvEnemyManagerTests
{
	[Fact]
	public void SetEnemysTargetAndTotalHpFallsAfterHit()
	{
		TestScene.Reset("advenemy");
		GameMain game = new GameObject("GameMain").AddComponent<GameMain>();
		game.mRoot = new GameObject("UIRoot").AddComponent<UIRoot>();

		// enemy 5: HP/ATK/DEF 300/50/20 at level 1
		AdvEnemyData eData = new AdvEnemyData { ID = 5, Element = Element.ELEMENT.GREEN };
		eData.Params = new int[] { 300, 50, 20, 0 };
		eData.LvMaxParams = new int[] { 300, 50, 20, 0 };
		eData.PostProcessLoading();
		game.mAdvEnemysDataDict = new Dictionary<int, AdvEnemyData> { { 5, eData } };
		AdvWaveData wave = new AdvWaveData { WaveKind = AdvWaveData.WAVEKIND.NORMAL, Level = 1 };
		// Enemy 5 is placed twice, so SetEnemys yields two enemies with 2 × 300 = 600 total HP.
		wave.EnemyTable = new AdvWaveData.EnemyPutData[] { new AdvWaveData.EnemyPutData(5, 1f, 0, 0, 0), new AdvWaveData.EnemyPutData(5, 1f, 1, 0, 0) };
		game.mCurrentWaveDataList = new List<AdvWaveData> { wave };
		game.mCurrentWaveIndex = 0;

		GameStateAdvPuzzle puzzle = new GameObject("AdvPuzzle").AddComponent<GameStateAdvPuzzle>();
		puzzle.mRoot = puzzle.gameObject;
		AdvEnemyManager mgr = AdvEnemyManager.Make(puzzle.gameObject, "EnemyManager", puzzle, 10);
		mgr.SetEnemys();
		Assert.Equal(2, mgr.ExistEnemyNum);
		Assert.Equal(600f, mgr.CalTotalHP());

		// a wrapped request picks slot 0; a dead slot is skipped
		AdvEnemyInstance target = mgr.GetCanTargetedEnemyInstance(2);
		Assert.Same(mgr.mEnemyArray[0], target);
		AdvDamage hit = AdvDamageUtil.GetStrikeDamage(100f, Element.ELEMENT.RED, target.GetDef(), target.GetElement(), 0f);
		target.HitDamage(hit, Vector3.zero);
		// The sum drops by exactly the strike's computed value, whatever defence and element
		// produced it.
		Assert.Equal(600f - hit.value, mgr.CalTotalHP());
		// Fixed 1000 damage exceeds the 300 HP, so slot 0 dies and a request for slot 0 moves on
		// to slot 1.
		target.HitDamage(AdvDamageUtil.GetFixedDamage(1000f, Element.ELEMENT.RED, target.GetElement()), Vector3.zero);
		Assert.Same(mgr.mEnemyArray[1], mgr.GetCanTargetedEnemyInstance(0));
	}
}

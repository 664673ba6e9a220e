//------------------------------------------------------------------------------
/**
	@file	IAdvEnemyDisplayInterface.cs
	@brief	敵の見た目(SS アニメの AdvEnemySsAnime、Live2D の AdvEnemyLive2D)のアニメの切り替え
*/
//------------------------------------------------------------------------------
public interface IAdvEnemyDisplayInterface
{
	// 今のアニメが name か
	bool EqulasAnime(string name);
	// name に切り替える(同じなら切り替えない)
	bool ChangeAnime(string name);
	// 同じでも最初から切り替える
	bool ForceChangeAnime(string name);
}

/// <summary>
/// Pools up to 15 OneShotAnime_ER objects in a fixed ring, handing out inactive ones by activating
/// them and taking them back by deactivating them. GetObject resumes its search at the last slot it
/// handed out, and returns null once counter reaches the size or a full lap finds no free slot.
/// </summary>
public class OP_OneShotAnime_ER
{
	public const int SIZE = 15;
	OneShotAnime_ER[] objectArray = new OneShotAnime_ER[SIZE];
	public int counter = 0;
	protected int ringidx = 0;

	Def.TILE_KIND kind;

	public OP_OneShotAnime_ER()
	{

	}

	public void ClearObject()
	{
		
	}

	public OneShotAnime_ER GetObject()
	{
		if (counter >= objectArray.Length)
		{
			return null;
		}

		int start = ringidx;
		while (objectArray[ringidx].gameObject.active == true)
		{
			ringidx++;
			if (ringidx >= objectArray.Length)
			{
				ringidx = 0;
			}
			if(start == ringidx){
				return null;
			}
		}
		counter++;
		OneShotAnime_ER scr = objectArray[ringidx];
		scr.gameObject.SetActive(true);

		return scr;
	}


	public bool ReturnObject(OneShotAnime_ER _scr)
	{
		_scr.gameObject.SetActive(false);
		counter--;
		if(counter < 0){
			JALTAROLog.E("OP_OneShotAnime_ER Size ERROR!!!!!!!");
		}
		return true;
	}
}

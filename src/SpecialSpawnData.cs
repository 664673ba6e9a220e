/// <summary>
/// Holds one special spawn entry: the tile kind, item category and item index, the unlock condition
/// and a countdown value, plus a finished flag that the constructor sets to false. ToString formats
/// every field into one bracketed line.
/// </summary>
public class SpecialSpawnData
{
	public Def.TILE_KIND Kind;
	public Def.ITEM_CATEGORY Category;
	public int ItemIndex;
	public Def.UNLOCK_TYPE SpawnCondition;
	public int CountDown;
	public bool SpawnFinised;
	
	public SpecialSpawnData(Def.TILE_KIND kind, Def.ITEM_CATEGORY category, int itemID, Def.UNLOCK_TYPE spawnCondition, int count)
	{
		this.Kind = kind;
		this.Category = category;
		this.ItemIndex = itemID;
		this.SpawnCondition = spawnCondition;
		this.CountDown = count;
		this.SpawnFinised = false;
	}
	
	public override string ToString()
	{
		return string.Format("[SpawnCondition kind={0} category={1} itemindex={2} condition={3} count={4} finished={5}]", new object[]
		{
			this.Kind,
			this.Category,
			this.ItemIndex,
			this.SpawnCondition,
			this.CountDown,
			this.SpawnFinised
		});
	}
}

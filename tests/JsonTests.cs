/*
 * Round-trip tests for the JSON layer. Holder gathers several game data types and goes through
 * MiniJSONSerializer with JsonExtension.DEFAULT_MAPPER and back. Stage grids and players go
 * through their own file save and load with a format version. The converters are checked on an
 * unknown type key and on a broken list entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xunit;

public class JsonTests
{
	/// <summary>
	/// Public fields of varied types, including nested lists and a DateTime, so one serialize call
	/// exercises each mapping.
	/// </summary>
	public class Holder
	{
		public DateTime Time;
		public PlayerMapData Map;
		public List<GiftItemData> Gifts;
		public List<MyFriendData> Friends;
		public List<PlayerData> Players;
		public UserProfile Profile;
	}

	[Fact]
	public void DefaultMapperTakesDataToJsonAndBack()
	{
		Holder h = new Holder();
		// A Local-kind time that must compare equal after the round trip.
		h.Time = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Local);
		h.Map = new PlayerMapData();
		h.Map.PlayableMaxLevel = 100;
		h.Map.StageClearData.Add(new PlayerClearData { GotStars = 3, HightScore = 12345 });
		// The embedded quotes check that strings are escaped on write and read back intact.
		h.Gifts = new List<GiftItemData> { new GiftItemData { FromID = 7, Message = "hi \"you\"", Quantity = 2 } };
		h.Friends = new List<MyFriendData> { new MyFriendData { UUID = 42, Name = "Ann", UpdateTimeEpoch = 1600000000L } };
		h.Players = new List<PlayerData> { new PlayerData { TotalStars = 30 } };
		h.Profile = new UserProfile { uid = "u1", name = "Bob", privateFlag = 1, cheaterFlag = 0 };

		var serializer = new MiniJSONSerializer(JsonExtension.DEFAULT_MAPPER);
		string json = serializer.Serialize(h);
		// privateFlag is written under the JSON name "private", and the output holds a "Key" entry
		// naming PlayerSeriesData.
		Assert.Contains("\"private\":1", json);
		Assert.Contains("\"Key\":\"PlayerSeriesData\"", json);

		Holder back = serializer.Deserialize<Holder>(json);
		Assert.Equal(h.Time, back.Time);
		Assert.Equal(100, back.Map.PlayableMaxLevel);
		Assert.Equal(12345, back.Map.StageClearData[0].HightScore);
		Assert.Equal(3, back.Map.StageClearData[0].GotStars);
		Assert.Equal("hi \"you\"", back.Gifts[0].Message);
		Assert.Equal(2, back.Gifts[0].Quantity);
		Assert.Equal(1600000000L, back.Friends[0].UpdateTimeEpoch);
		Assert.Equal("Ann", back.Friends[0].Name);
		Assert.Equal(30, back.Players[0].TotalStars);
		Assert.Equal(1, back.Profile.privateFlag);
		Assert.Equal("Bob", back.Profile.name);
	}

	[Fact]
	public void StageGridGoesToJsonFileAndBack()
	{
		SMStageDataImpl data = new SMStageDataImpl();
		// A 3 by 4 grid with one tile, one two-level attribute chain and one cell of tile info;
		// all other cells stay empty.
		data.GridData = new SMGridData(3, 4);
		data.GridData.SetTile(1, 2, new SMTile(Def.TILE_KIND.COLOR1, Def.TILE_FORM.FOOT_STAMP));
		SMAttributeTile attr = new SMAttributeTile(Def.TILE_KIND.COLOR2, Def.TILE_FORM.FOOT_STAMP);
		attr.Next = new SMAttributeTile(Def.TILE_KIND.COLOR3, Def.TILE_FORM.FOOT_STAMP);
		data.GridData.SetAttributeTile(2, 3, attr);
		SMTileInfo info = new SMTileInfo();
		info.Stocks.Add(Def.TILE_KIND.COLOR4);
		info.TimerRemain = 5;
		info.FindType = Def.TILE_KIND.COLOR2;
		info.FallPair = true;
		info.DianaWayKindNum = 3;
		info.FamiliarSpiritID = 2;
		data.GridData.SetTileInfo(0, 1, info);

		string path = System.IO.Path.GetTempFileName();
		// The same format version is passed to save and load, and it is read back as
		// FormatVersion.
		data.SaveToJsonFile(path, 3);
		SMStageDataImpl back = new SMStageDataImpl();
		back.LoadFromJsonFile(path, 3);
		System.IO.File.Delete(path);

		Assert.Equal(3, back.FormatVersion);
		Assert.Equal(Def.TILE_KIND.COLOR1, back.GridData.GetTile(1, 2).Kind);
		// A cell that was never set reads back as null.
		Assert.Null(back.GridData.GetTile(0, 0));
		Assert.Equal(Def.TILE_KIND.COLOR3, back.GridData.GetAttributeTile(2, 3).Next.Kind);
		SMTileInfo got = back.GridData.GetTileInfo(0, 1);
		Assert.Equal(new List<Def.TILE_KIND> { Def.TILE_KIND.COLOR4 }, got.Stocks);
		Assert.Equal(5, got.TimerRemain);
		Assert.Equal(Def.TILE_KIND.COLOR2, got.FindType);
		Assert.True(got.FallPair);
		Assert.Equal(3, got.DianaWayKindNum);
		Assert.Equal(2, got.FamiliarSpiritID);
	}

	[Fact]
	public void PlayerGoesToJsonFileAndBack()
	{
		Player p = new Player();
		p.Data.Dollar = 250;
		string path = System.IO.Path.GetTempFileName();
		// 1300 is written as the data version and read back with it.
		p.SaveToJsonFile(path, 1300);
		Player back = new Player();
		back.LoadFromJsonFile(path, 1300);
		System.IO.File.Delete(path);
		Assert.Equal(250, back.Data.Dollar);
		Assert.Equal(1300, back.Data.Version);
	}

	[Fact]
	public void JsonDataConverterReturnsNullForUnknownKey()
	{
		// A "Key" that names no known type gives null rather than an exception.
		var root = new Dictionary<string, object> { { "Key", "Unknown" }, { "Value", "{}" } };
		Assert.Null(new SMJsonDataConverter<GiftItemData>().ConvertFrom(root));
	}

	[Fact]
	public void ListConverterSkipsEntryThatFails()
	{
		var converter = new SMGiftItemDataListConverter();
		// ConvertTo yields raw objects, so good[0] is a valid entry to put beside a broken string.
		var good = (List<object>)converter.ConvertTo(new List<GiftItemData> { new GiftItemData { ItemID = 9 } });
		// "{broken" fails to convert and is skipped, so only the valid entry with ItemID 9
		// remains.
		var list = (List<GiftItemData>)converter.ConvertFrom(new ArrayList { "{broken", good[0] });
		Assert.Single(list);
		Assert.Equal(9, list[0].ItemID);
	}
}

using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class UiPartsTests
{
	private readonly GameObject mRoot;

	public UiPartsTests()
	{
		TestScene.Reset("uiparts");
		mRoot = new GameObject("UI Root");
		mRoot.AddComponent<UIRoot>();
	}

	// The list builds its entries on its first frame through ListBase.UpdateList: one OnCreateItem
	// per entry with the previous entry, then OnCreateFinish; a touch on an entry's child maps back
	// to the entry's index, and removing an entry rebuilds the list.
	[Fact]
	public void VerticalListBuildsEntriesAndMapsTouchesToTheirIndex()
	{
		List<SMVerticalListItem> items = new List<SMVerticalListItem> { new SMVerticalListItem(), new SMVerticalListItem(), new SMVerticalListItem() };
		SMVerticalList list = SMVerticalList.Make(mRoot, null, new SMVerticalListInfo(1, 400f, 300f, 1, 400f, 300f, 1, 100, 0), items,
			0f, 0f, 10, true, UIScrollView.Movement.Vertical, false, false, UIWidget.Pivot.Top);
		List<GameObject> created = new List<GameObject>();
		List<SMVerticalListItem> last = new List<SMVerticalListItem>();
		int finished = 0;
		list.OnCreateItem = (go, index, item, lastItem) => {
			Assert.Same(items[index], item);
			created.Add(Util.CreateGameObject("Label", go));
			last.Add(lastItem);
		};
		list.OnCreateFinish = () => finished++;

		EngineHost.RunFrames(1);
		Assert.True(list.IsContentsCreated);
		Assert.Equal(3, created.Count);
		Assert.Equal(new SMVerticalListItem[] { null, items[0], items[1] }, last.ToArray());
		Assert.Equal(1, finished);
		Assert.Equal(2, list.FindListIndexOf(created[2]));
		Assert.Same(items[1], list.FindListItem(created[1]));
		Assert.Equal(-1, list.FindListIndexOf(mRoot));

		list.RemoveListItem(items[0]);
		EngineHost.RunFrames(1);
		Assert.Equal(2, list.ListItems.Count);
	}

	// The timer shows at most 99...9 for its digit count, hides leading zeros, lays the digits out
	// right to left about the centre and turns red at 2 or less.
	[Fact]
	public void NumberTimerClampsHidesLeadingZerosAndColoursLowValues()
	{
		NumberImageStringTimer timer = Util.CreateGameObject("Timer", mRoot).AddComponent<NumberImageStringTimer>();
		timer.Init(3, 1234, 10, 1f, UIWidget.Pivot.Center, false);
		UISprite[] digits = timer.GetComponentsInChildren<UISprite>(true);
		Assert.Equal(3, digits.Length);
		Assert.Equal(3 * 34f, timer.GetWidth());
		Assert.Equal(new Vector3(34f, -5f, 0f), digits[0].transform.localPosition);
		Assert.Equal(new Vector3(-34f, -5f, 0f), digits[2].transform.localPosition);

		timer.SetNum(2);
		Assert.True(digits[0].enabled);
		Assert.False(digits[1].enabled);
		Assert.Equal(34f, timer.GetWidth());
		Assert.Equal(Vector3.zero + new Vector3(0f, -5f, 0f), digits[0].transform.localPosition);
		Assert.Equal(Color.red, digits[0].color);

		timer.SetNum(3);
		Assert.Equal(Color.black, digits[0].color);
	}

	// A banner download that the app's pause (sent to the background) cuts short starts again on
	// resume and finishes: the banner that can't be fetched is left out of the list the caller gets.
	[Fact]
	public void LinkBannerDownloadPausedAndResumedStillFinishes()
	{
		TestScene.CreateGame("uiparts");
		// a loopback address that takes the connection and never answers: the download stays going
		System.Net.Sockets.TcpListener host = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		host.Start();
		LinkBannerRequest req = new LinkBannerRequest();
		req.SetHighPriority(true);
		LinkBannerSetting setting = new LinkBannerSetting();
		setting.BaseURL = "http://127.0.0.1:" + ((System.Net.IPEndPoint)host.LocalEndpoint).Port + "/";
		setting.BannerList.Add(new LinkBannerDetail { FileName = "b1.png", Action = LinkBannerInfo.ACTION.NOP.ToString() });
		List<LinkBannerInfo> got = null;
		LinkBannerManager.Instance.GetLinkBannerRequest(req, setting, l => got = l);
		TestScene.RunUntil(() => host.Pending());

		LinkBannerManager.Instance.gameObject.SendMessage("OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
		EngineHost.RunFrames(2);
		host.Stop();
		LinkBannerManager.Instance.gameObject.SendMessage("OnApplicationPause", false, SendMessageOptions.DontRequireReceiver);
		TestScene.RunUntil(() => got != null);
		Assert.Empty(got);
	}
}

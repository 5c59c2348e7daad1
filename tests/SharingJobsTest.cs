/*
 * Tests the share panel on the main screens and the share buttons on the monster detail screen.
 * panel builds an SnsController in a scene entered from the harvest screen. shownMinutesAgo
 * backdates the panel's last show time and runs two frames, so the controller can decide whether
 * to slide the panel in. assertPosted checks the last share that was sent: the service, the
 * message, the link and the image file written under the test's folder.
 */
using System;
using System.IO;
using System.Web;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// シェア: メイン画面の SNS パネルとモンスター詳細のシェアボタン
public class SharingJobsTest : GameTest
{
	private const string Message = "☆☆「禁断の錬金術師」☆☆\n古（いにしえ）の錬金術が復活！選ばれし者を救え\n";
	private const string Link = "http://apps.example/alchemist/";

	/// <summary>
	/// The panel sits at x 0 when shown and is parked at x 10000 when hidden.
	/// </summary>
	private static float panelX(SnsController s) { return s.SnsPanel.GetComponent<RectTransform>().anchoredPosition.x; }

	// パネルを出した時刻を minutes 分前にして、2フレームで出るか（出ないか）を見る
	private static void shownMinutesAgo(double minutes)
	{
		Data.SnsPanelShowTime = DateTime.Now.AddMinutes(-minutes);
		Host.Frames(2);
	}

	private static SnsController panel(string scene)
	{
		Enter(scene, "S10_Harvest");
		SnsController s = Build<SnsController>();
		Host.Frame();
		return s;
	}

	private void assertPosted(SocialConnector.ServiceType service, string image)
	{
		Assert.Equal(service, SocialConnector.LastService);
		Assert.Equal(Message, SocialConnector.LastMessage);
		Assert.Equal(Link, SocialConnector.LastUrl);
		Assert.Equal(DataPath + "/" + image + ".png", SocialConnector.LastImagePath);
		// Reads the first four bytes of the written file and compares them with a fixed header.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(SocialConnector.LastImagePath)[..4]);
	}

	[Fact]
	public void SharingSlidesInAfterFiveMinutesAndATwitterPostPaysTheStageShareBonus()
	{
		// The other tests pay 100 gold; marking the first monster as made raises this post's bonus
		// to 150.
		Data.AlchemyStatusList[0] = true;
		SnsController s = panel("S10_Harvest");
		// 4.9 minutes keeps the panel hidden, and exactly 5 minutes brings it in.
		shownMinutesAgo(4.9);
		Assert.Equal(10000f, panelX(s));
		shownMinutesAgo(5);
		Assert.Equal(0f, panelX(s));
		Assert.Equal("シェアしてGOLDゲットのチャンス！", s.Message.text);
		Assert.True(s.ButtonList.TrueForAll(b => b.activeSelf));
		// Showing the panel resets the show time to now.
		Assert.True((DateTime.Now - Data.SnsPanelShowTime.Value).TotalSeconds < 5);

		// A tap elsewhere does not hide the panel while its buttons are up.
		Host.Tap();
		Assert.Equal(0f, panelX(s));
		s.OnClick_TwitterButton();
		assertPosted(SocialConnector.ServiceType.Twitter, "share_1");
		Assert.Equal("150ゴールドGET！", s.Message.text);
		Assert.True(s.ButtonList.TrueForAll(b => !b.activeSelf));
		// Reloading from saved data shows that the gold and the post time were written out, not
		// just held in memory.
		Data.Load();
		Assert.Equal(150, Data.Gold);
		Assert.True((DateTime.Now - Data.SnsRegistTime.Value).TotalSeconds < 5);
		Host.Tap();
		Assert.Equal(10000f, panelX(s));
	}

	[Fact]
	public void SharingWaitsSixHoursAfterAPostAndCancelAndLineWork()
	{
		SnsController s = panel("S3_Alchemy");
		// 359 minutes after the last post keeps the panel hidden even though the show time is due;
		// 360 minutes, six hours, lets it in.
		Data.SnsRegistTime = DateTime.Now.AddMinutes(-359);
		shownMinutesAgo(10);
		Assert.Equal(10000f, panelX(s));
		Data.SnsRegistTime = DateTime.Now.AddMinutes(-360);
		shownMinutesAgo(10);
		Assert.Equal(0f, panelX(s));
		s.OnClick_CancelButton();
		Assert.Equal(10000f, panelX(s));
		// Cancel pays nothing.
		Assert.Equal(0, Data.Gold);

		shownMinutesAgo(400);
		s.OnClick_LineButton();
		string url = Host.LastUrl;
		Assert.StartsWith("line://msg/text/", url);
		Assert.EndsWith(Link, url);
		string escaped = url.Substring(16, url.Length - 16 - Link.Length);
		Assert.DoesNotContain("\n", escaped);
		Assert.Equal(Message, HttpUtility.UrlDecode(escaped));
		// The LINE share goes through a URL, so no social connector post is recorded, yet 100 gold
		// is still paid.
		Assert.Null(SocialConnector.LastService);
		Assert.Equal(100, Data.Gold);
	}

	[Fact]
	public void SharingInTheItemShopRedrawsTheBuyButtons()
	{
		Enter("S15_ItemShop", "S10_Harvest");
		ItemShopController shop = Build<ItemShopController>(c => Row(c.ItemPrefab, new[] { "Name", "Price" }, new[] { "Image" }, new[] { "Button" }));
		SnsController s = Build<SnsController>();
		Host.Frame();
		Func<int, bool> buyable = i => shop.Items.FindChild("Item" + i + "/Button").GetComponent<Button>().interactable;
		// With no gold the first item cannot be bought; the 100 gold bonus makes it affordable and
		// the shop redraws its buttons, but the second item stays out of reach.
		Assert.False(buyable(0));
		s.OnClick_FacebookButton();
		assertPosted(SocialConnector.ServiceType.Facebook, "share_0");
		Assert.Equal(100, Data.Gold);
		Assert.True(buyable(0));
		Assert.False(buyable(1));
	}

	[Fact]
	public void MonsterDetailShareButtonsPostThatMonstersShareImage()
	{
		// Monster 3 is selected, so both posts use share_3.
		Data.SelectedMonster = 3;
		Enter("S5_MonsterDetail", "S8_Collection");
		MonsterDetailController d = Build<MonsterDetailController>(m => m.LevelUpPanel.anchoredPosition = new Vector2(10000, 10000));
		Host.Frame();
		d.OnClick_TwitterButton();
		assertPosted(SocialConnector.ServiceType.Twitter, "share_3");
		d.OnClick_FacebookButton();
		assertPosted(SocialConnector.ServiceType.Facebook, "share_3");
		d.OnClick_LineButton();
		Assert.StartsWith("line://msg/text/", Host.LastUrl);
		Assert.EndsWith(Link, Host.LastUrl);
	}
}

/*
 * Tests the store start, the ticket packs, the tickets view and the tickets shop's reward video.
 * The constructor clears the static store event handlers, so that handlers left by controllers
 * from earlier tests are not called; a test that needs its own handler adds it before building the
 * shop. Purchase results are raised by hand through the store events, and the tests check the
 * ticket count, the saved values and the button states around each one.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// ストアの開始、チケットパック、チケット一覧、チケットショップの動画
public class StoreJobsTest : GameTest
{
	public StoreJobsTest()
	{
		// StoreEvents は static: 前のテストのオブジェクトの受け手を外す
		StoreEvents.OnSoomlaStoreInitialized = null;
		StoreEvents.OnCurrencyBalanceChanged = null;
		StoreEvents.OnGoodBalanceChanged = null;
		StoreEvents.OnMarketItemsRefreshFinished = null;
		StoreEvents.OnMarketPurchase = null;
		StoreEvents.OnMarketPurchaseCancelled = null;
		StoreEvents.OnUnexpectedStoreError = null;
	}

	[Fact]
	public void StoreStartRegistersTheTicketPacksAndGivesTheFirstLaunchTicketOnce()
	{
		Host.Frame();
		StoreController store = StoreController.instance;
		Assert.Same(GameObject.Find("StoreController").GetComponent<StoreController>(), store);
		Assert.Equal(new[] { "ticket" }, StoreInfo.Currencies.ConvertAll(c => c.ItemId));
		Assert.Equal(new[] { "ticket_use" }, StoreInfo.Goods.ConvertAll(g => g.ItemId));
		StoreAssets assets = Private<StoreAssets>(store, "storeAssets");
		List<VirtualCurrencyPack> packs = assets.VirtualCurrencyPackList;
		Assert.Equal(new[] { "ticket_pack_1", "ticket_pack_2", "ticket_pack_3" }, packs.ConvertAll(p => p.ItemId));
		// The packs hold 1, 3 and 6 tickets.
		Assert.Equal(new[] { 1, 3, 6 }, packs.ConvertAll(p => p.CurrencyAmount));
		Assert.Equal(new[] { "android_ticket_1", "android_ticket_2", "android_ticket_3" },
			packs.ConvertAll(p => ((PurchaseWithMarket)p.PurchaseType).MarketItem.ProductId));
		// No pack is held, but the first launch gave one ticket.
		Assert.Equal(0, StoreInventory.GetItemBalance("ticket_pack_3"));
		Assert.Equal(1, StoreInventory.GetItemBalance("ticket"));
		Dictionary<string, bool> affordable = Private<Dictionary<string, bool>>(store, "itemsAffordability");
		Assert.True(affordable["ticket_use"]);

		// 二度目の初期化では配り済みの報酬を配らない
		SoomlaStore.Initialize(assets);
		Assert.Equal(1, StoreInventory.GetItemBalance("ticket"));
		// 残高が変わると買える/買えないを更新する
		StoreInventory.BuyItem("ticket_use");
		Assert.Equal(0, StoreInventory.GetItemBalance("ticket"));
		Assert.False(Private<Dictionary<string, bool>>(store, "itemsAffordability")["ticket_use"]);
	}

	private static TicketsShopController ticketsShop()
	{
		Enter(ConstValue.TicketsShopSceneName, ConstValue.HarvestSceneName);
		TicketsShopController shop = Build<TicketsShopController>(c => Row(c.TicketPrefab, new[] { "Name", "Price" }, new[] { "Image" }, new[] { "Button" }));
		Host.Frame();
		return shop;
	}

	private static Button buy(TicketsShopController shop, int i) { return shop.Tickets.GetChild(i).FindChild("Button").GetComponent<Button>(); }

	private static bool[] enabled(TicketsShopController shop)
	{
		return new[] { buy(shop, 0).interactable, buy(shop, 1).interactable, buy(shop, 2).interactable };
	}

	[Fact]
	public void TicketPacksAnswerUnpaidAndOnlyAPaidPurchaseAddsTheSheets()
	{
		Data.TicketsCount = 2;
		// shop is assigned later, and the handler reads it only when the store answers, after the
		// shop exists.
		TicketsShopController shop = null;
		PurchasableVirtualItem asked = null;
		bool[] duringPurchase = null;
		// ストアが答えたときのボタン（ショップの受け手より先に呼ばれる）
		StoreEvents.OnMarketPurchaseCancelled += pvi => { asked = pvi; duringPurchase = enabled(shop); };
		shop = ticketsShop();
		Assert.Equal(3, shop.Tickets.childCount);
		Transform row = shop.Tickets.GetChild(1);
		Assert.Equal("チケット3枚", row.FindChild("Name").GetComponent<Text>().text);
		Assert.Equal("360円", row.FindChild("Price").GetComponent<Text>().text);
		Assert.Equal("ticket_2", row.FindChild("Image").GetComponent<Image>().sprite.name);

		// When the store answers with a cancel, every button is on again, the count stays at 2 and
		// no buy sound plays.
		Assert.True(Host.Click(buy(shop, 1)));
		Assert.Equal(new[] { false, false, false }, duringPurchase);
		Assert.Equal("ticket_pack_2", asked.ID);
		Assert.Equal(new[] { true, true, true }, enabled(shop));
		Assert.Equal(2, Data.TicketsCount);
		Assert.DoesNotContain("se_buy", Host.PlayedSounds);

		// Raising the purchase event by hand for pack 2 adds its 3 tickets: 2 + 3 = 5.
		StoreEvents.OnMarketPurchase(asked, "token", new Dictionary<string, string>());
		Assert.Equal(5, Data.TicketsCount);
		Assert.Contains("se_buy", Host.PlayedSounds);

		shop.OnClick_SctlButton();
		Assert.Equal("http://apps.studio.example/tokusyouhou/alchemist/", Host.LastUrl);
	}

	[Fact]
	public void TicketsViewShowsOneTicketPerTicketHeld()
	{
		Data.TicketsCount = 3;
		Enter(ConstValue.TicketsViewSceneName, ConstValue.HarvestSceneName);
		TicketsViewController view = Build<TicketsViewController>();
		Host.Frame();
		// Three tickets give three children, named Ticket0 to Ticket2.
		Assert.Equal(3, view.Tickets.childCount);
		Assert.Equal("Ticket2", view.Tickets.GetChild(2).name);
	}

	[Fact]
	public void TicketsShopVideoIsOnWhilePreparedAndAddsATicketWhenWatched()
	{
		Data.TicketsCount = 1;
		TicketsShopController shop = ticketsShop();
		// The button stays off until a frame has prepared the video.
		Assert.False(shop.MovieButton.interactable);
		Host.Frame();
		Assert.True(shop.MovieButton.interactable);

		// Pressing it disables the button and stops the music.
		shop.OnClick_MovieButton();
		Assert.False(shop.MovieButton.interactable);
		Assert.False(Sound.IsPlay);
		// The reward frame adds one ticket, saves it and brings back bgm_main.
		Host.Frame();
		Assert.Equal(2, Data.TicketsCount);
		Assert.Equal(2, PlayerPrefs.GetInt("TicketsCount"));
		Assert.Equal("bgm_main", Sound.CurrentBgm);
		// 次の動画が読み込まれるとまた押せる。準備済みなら入ったときから押せる
		Host.Frame();
		Assert.True(shop.MovieButton.interactable);
		// A new shop built while a video is already prepared is on from its first frame.
		Assert.True(ticketsShop().MovieButton.interactable);
	}
}

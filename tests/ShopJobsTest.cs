/*
 * Tests the item shop, the silhouette shop and the item shop's reward video. itemShop and
 * silhouetteShop set the gold and mark the first monster as made. Each then enters its shop from
 * the harvest screen and builds the controller with row prefab children named so the shop can fill
 * them, and the rows are laid out during the frames that follow. Purchases go through Host.Click
 * on the row buttons, and the tests check gold, saved status lists and how every button is redrawn
 * after each purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// 素材ショップ、シルエットショップ、素材ショップの動画
public class ShopJobsTest : GameTest
{
	private static ItemShopController itemShop(int gold, params int[] owned)
	{
		Data.Gold = gold;
		// owned lists item ids already bought, whose rows then show as sold out.
		Data.ItemList.AddRange(owned);
		Data.AlchemyStatusList[0] = true;
		Enter(ConstValue.ItemShopSceneName, ConstValue.HarvestSceneName);
		ItemShopController shop = Build<ItemShopController>(c => {
			c.SoldOutSprite = "btn_soldout";
			// The video panel starts hidden, so the tests can see when a purchase shows it.
			c.MovieRewardPanel.SetActive(false);
			Row(c.ItemPrefab, new[] { "Name", "Price" }, new[] { "Image" }, new[] { "Button" });
		});
		Host.Frame();
		return shop;
	}

	/// <summary>
	/// Rows are named Item0, Item1 and so on by their position in the list.
	/// </summary>
	private static Transform item(ItemShopController shop, int i) { return shop.Items.FindChild("Item" + i); }
	private static Button buy(ItemShopController shop, int i) { return item(shop, i).FindChild("Button").GetComponent<Button>(); }

	[Fact]
	public void ItemShopListsItemsUpToTheFirstLockedOneAndBuyTakesThePrice()
	{
		// スライム（素材4を解放）は錬金済み、ゴーレム（素材5）はまだ: 素材1〜4
		ItemShopController shop = itemShop(250, 1);
		Assert.Equal(4, shop.Items.childCount);
		Transform second = item(shop, 1);
		Assert.Equal("土の石", second.FindChild("Name").GetComponent<Text>().text);
		Assert.Equal("150G", second.FindChild("Price").GetComponent<Text>().text);
		Assert.Equal("item_2", second.FindChild("Image").GetComponent<Image>().sprite.name);
		Assert.Equal("スライムの核", item(shop, 3).FindChild("Name").GetComponent<Text>().text);
		Assert.Equal("btn_soldout", buy(shop, 0).image.sprite.name);
		// Sold-out row 0 and row 3 are off at 250G, while the 150G and 200G rows are on.
		Assert.Equal(new[] { false, true, true, false }, new[] { buy(shop, 0).interactable, buy(shop, 1).interactable, buy(shop, 2).interactable, buy(shop, 3).interactable });
		// A click on a disabled button reports false and buys nothing.
		Assert.False(Host.Click(buy(shop, 0)));

		Assert.True(Host.Click(buy(shop, 1)));
		// 250 - 150 leaves 100, and the bought id 2 is appended after the owned 1.
		Assert.Equal(100, Data.Gold);
		Assert.Equal(new[] { 1, 2 }, Data.ItemList);
		Assert.Equal("btn_soldout", buy(shop, 1).image.sprite.name);
		// 残り100Gでは命の水（200G）も買えない
		Assert.False(buy(shop, 1).interactable || buy(shop, 2).interactable);
		Assert.False(shop.MovieRewardPanel.activeSelf);
	}

	[Fact]
	public void ItemShopVideoOnTheTenthPurchasePaysTwentyRewardsAndRedraws()
	{
		ItemShopController shop = itemShop(450);
		Host.Frame();
		// Rows 0 and 3 together take 400 of the 450G, leaving 50G.
		Host.Click(buy(shop, 0));
		Assert.False(shop.MovieRewardPanel.activeSelf);
		// ほかの8回の購入
		for (int i = 0; i < 8; i++) {
			Assert.False(Data.IsShowMovieShop);
		}
		Host.Click(buy(shop, 3));
		Assert.True(shop.MovieRewardPanel.activeSelf);
		Assert.Equal(50, Data.Gold);
		Assert.False(buy(shop, 1).interactable);

		// Playing the video stops the music until the reward frame.
		shop.OnClick_PlayMovieButton();
		Assert.False(Sound.IsPlay);
		Host.Frame();
		// ステージはゴーレム（reward_gold 80）: 20 × 80
		Assert.Equal(1650, Data.Gold);
		Assert.Equal(1650, PlayerPrefs.GetInt("Gold"));
		Assert.Equal("bgm_main", Sound.CurrentBgm);
		Assert.False(shop.MovieRewardPanel.activeSelf);
		// At 1650G the unbought rows 1 and 2 become buyable; the bought rows 0 and 3 stay off.
		Assert.True(buy(shop, 1).interactable && buy(shop, 2).interactable);
		Assert.False(buy(shop, 0).interactable || buy(shop, 3).interactable);
		// 次の動画を読み込む
		Host.Frame();
		Assert.True(GameObject.Find("AdfurikunMovieRewardUtility").GetComponent<AdfurikunMovieRewardUtility>().isPreparedMovieReward());

		// 全モンスター錬金後は、最後のホムンクルス（reward_gold 120）: 20 × 120
		Data.AlchemyStatusList[1] = Data.AlchemyStatusList[2] = true;
		// The panel is shown again by hand for the second play.
		shop.MovieRewardPanel.SetActive(true);
		shop.OnClick_PlayMovieButton();
		Host.Frame();
		// 1650 + 20 × 120 = 2400 gives 4050.
		Assert.Equal(4050, Data.Gold);
		Assert.False(shop.MovieRewardPanel.activeSelf);
	}

	private static SilhouetteShopController silhouetteShop(int gold)
	{
		Data.Gold = gold;
		Data.AlchemyStatusList[0] = true;
		Enter(ConstValue.SilhouetteShopSceneName, ConstValue.HarvestSceneName);
		SilhouetteShopController shop = Build<SilhouetteShopController>(c => {
			Row(c.SilhouettePrefab, new[] { "Name", "Price", "HintPrice" }, new[] { "Image" }, new[] { "BuyButton", "HintButton" });
			// The first Child call makes the Frame child, and the next two reuse it.
			Child(c.HintPanel, "Frame/Silhouette", typeof(Image));
			Child(c.HintPanel, "Frame/Name", typeof(Text));
			Child(c.HintPanel, "Frame/Hint", typeof(Text));
		});
		Host.Frames(2);
		return shop;
	}

	/// <summary>
	/// Rows are reached by index rather than by name.
	/// </summary>
	private static Transform row(SilhouetteShopController shop, int i) { return shop.Silhouettes.GetChild(i); }
	private static string text(Transform t, string path) { return t.FindChild(path).GetComponent<Text>().text; }
	private static Button button(Transform t, string path) { return t.FindChild(path).GetComponent<Button>(); }

	[Fact]
	public void SilhouetteShopSellsTheStageSilhouetteThenItsHintThenShowsTheHint()
	{
		SilhouetteShopController shop = silhouetteShop(700);
		Assert.False(shop.HintPanel.activeSelf);
		// Three rows: the made slime, the current stage's golem and a later locked row.
		Assert.Equal(3, shop.Silhouettes.childCount);
		// 錬金済みのスライム: 売り切れでシルエット、ヒントは100G
		Transform slime = row(shop, 0);
		Assert.Equal(new[] { "スライム", "300G", "100G" }, new[] { text(slime, "Name"), text(slime, "Price"), text(slime, "HintPrice") });
		Assert.Equal("silhouette_1", slime.FindChild("Image").GetComponent<Image>().sprite.name);
		Assert.Equal("btn_soldout", button(slime, "BuyButton").image.sprite.name);
		Assert.False(button(slime, "BuyButton").interactable);
		// 今のステージのゴーレムは売り物（ヒントはまだない）、その先は「？」
		Transform golem = row(shop, 1);
		Assert.Equal(new[] { "ゴーレム", "500G" }, new[] { text(golem, "Name"), text(golem, "Price") });
		// Before its silhouette is bought, the golem row has no hint button at all, not merely a
		// disabled one.
		Assert.Null(golem.FindChild("HintButton"));
		Assert.Null(golem.FindChild("Image").GetComponent<Image>().sprite);
		Transform later = row(shop, 2);
		// Locked rows show ？ with empty prices, and both of their buttons are off.
		Assert.Equal(new[] { "？", "", "" }, new[] { text(later, "Name"), text(later, "Price"), text(later, "HintPrice") });
		Assert.False(button(later, "BuyButton").interactable || button(later, "HintButton").interactable);

		Assert.True(Host.Click(button(golem, "BuyButton")));
		Host.Frame();
		// 700 - 500 leaves 200, which is saved as well.
		Assert.Equal(200, Data.Gold);
		Assert.True(Data.SilhouetteStatusList[1]);
		Assert.Equal(200, PlayerPrefs.GetInt("Gold"));
		// The row is fetched again because the purchase redraws the rows; the redrawn row now has
		// a hint button for 150G.
		golem = row(shop, 1);
		Assert.Equal(new[] { "ゴーレム", "500G", "150G" }, new[] { text(golem, "Name"), text(golem, "Price"), text(golem, "HintPrice") });
		Assert.Equal("silhouette_2", golem.FindChild("Image").GetComponent<Image>().sprite.name);
		Assert.Equal("btn_soldout", button(golem, "BuyButton").image.sprite.name);
		Assert.False(button(golem, "BuyButton").interactable);
		Assert.Equal("btn_buy_hint", button(golem, "HintButton").image.sprite.name);

		Assert.True(Host.Click(button(golem, "HintButton")));
		// 200 - 150 leaves 50.
		Assert.Equal(50, Data.Gold);
		Assert.True(Data.HintStatusList[1]);
		// A bought hint clears its price and switches the button to the show-hint sprite, but
		// buying does not open the panel.
		Assert.Equal("", text(golem, "HintPrice"));
		Assert.Equal("btn_hint", button(golem, "HintButton").image.sprite.name);
		Assert.Equal("se_buy", Host.PlayedSounds[Host.PlayedSounds.Count - 1]);
		Assert.False(shop.HintPanel.activeSelf);

		// A second click on the same button shows the hint for free, with a different sound.
		Assert.True(Host.Click(button(golem, "HintButton")));
		Assert.Equal(50, Data.Gold);
		Assert.Equal("se_hint", Host.PlayedSounds[Host.PlayedSounds.Count - 1]);
		Assert.True(shop.HintPanel.activeSelf);
		Transform frame = shop.HintPanel.transform.FindChild("Frame");
		Assert.Equal("silhouette_2", frame.FindChild("Silhouette").GetComponent<Image>().sprite.name);
		Assert.Equal(new[] { "ゴーレム", "土の石に命の水をそそいでみよう。" }, new[] { text(frame, "Name"), text(frame, "Hint") });
		shop.OnClick_CloseButton();
		Assert.False(shop.HintPanel.activeSelf);
	}

	[Fact]
	public void SilhouetteShopReopenedOffersOwnedHintsAndRedrawsThemAfterEachBuy()
	{
		// The golem silhouette is already owned, as if bought on an earlier visit.
		Data.SilhouetteStatusList[1] = true;
		SilhouetteShopController shop = silhouetteShop(200);
		Transform golem = row(shop, 1);
		Assert.Equal(new[] { "ゴーレム", "150G" }, new[] { text(golem, "Name"), text(golem, "HintPrice") });
		Assert.Equal("silhouette_2", golem.FindChild("Image").GetComponent<Image>().sprite.name);
		Assert.Equal("btn_soldout", button(golem, "BuyButton").image.sprite.name);
		Assert.True(button(golem, "HintButton").interactable);

		// スライムのヒント（100G）を買うと、ゴーレムのヒント（150G）は買えなくなる
		Assert.True(Host.Click(button(row(shop, 0), "HintButton")));
		Assert.Equal(100, Data.Gold);
		Assert.True(Data.HintStatusList[0]);
		Assert.False(button(golem, "HintButton").interactable);
		// Clicking the slime's hint, now owned, opens the panel with the slime's entry.
		Assert.True(Host.Click(button(row(shop, 0), "HintButton")));
		Assert.Equal("スライム", text(shop.HintPanel.transform, "Frame/Name"));
	}

	[Fact]
	public void SilhouetteShopTurnsBuyOffWhenAHintLeavesTooLittleGold()
	{
		SilhouetteShopController shop = silhouetteShop(550);
		Button golemBuy = button(row(shop, 1), "BuyButton");
		// 550G covers the 500G golem.
		Assert.True(golemBuy.interactable);
		// スライムのヒント（100G）で450Gになり、ゴーレム（500G）は買えない
		Assert.True(Host.Click(button(row(shop, 0), "HintButton")));
		Assert.Equal(450, Data.Gold);
		Assert.False(golemBuy.interactable);
		// A click on the disabled button is refused.
		Assert.False(Host.Click(golemBuy));
		// 1000Gでヒントを開き直すと、ゴーレムは買えるが先のステージのホムンクルス（800G）は売らない
		Data.Gold = 1000;
		Assert.True(Host.Click(button(row(shop, 0), "HintButton")));
		Assert.True(golemBuy.interactable);
		Assert.False(button(row(shop, 2), "BuyButton").interactable);
	}
}

// Stand-in for the outside Soomla store SDK and its billing service (not rebuilt): the store,
// its inventory and events, kept in memory. No billing happens: market purchases answer unpaid.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	/// <summary>
	/// ストアのイベント。テストから直接呼び出せるよう、public static なデリゲート
	/// </summary>
	public static class StoreEvents
	{
		public static Action OnSoomlaStoreInitialized;
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged;
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished;
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action<int> OnUnexpectedStoreError;
	}

	/// <summary>
	/// ストアの初期化とマーケット情報
	/// </summary>
	public static class SoomlaStore
	{
		/// <summary>
		/// 登録情報を保持し、OnSoomlaStoreInitialized を呼ぶ。残高と配り済み報酬はそのまま
		/// </summary>
		public static void Initialize(IStoreAssets storeAssets)
		{
			if (storeAssets == null)
			{
				throw new ArgumentNullException("storeAssets");
			}
			StoreState.Currencies = new List<VirtualCurrency>(storeAssets.GetCurrencies());
			StoreState.Goods = new List<VirtualGood>(storeAssets.GetGoods());
			StoreState.CurrencyPacks = new List<VirtualCurrencyPack>(storeAssets.GetCurrencyPacks());
			SoomlaUtils.LogDebug("SOOMLA SoomlaStore", "initialized");
			StoreEvents.OnSoomlaStoreInitialized?.Invoke();
		}

		/// <summary>
		/// 登録された通貨パックのマーケット商品を OnMarketItemsRefreshFinished で返す
		/// </summary>
		public static void RefreshMarketItemsDetails()
		{
			List<MarketItem> marketItems = new List<MarketItem>();
			foreach (VirtualCurrencyPack pack in StoreState.CurrencyPacks)
			{
				PurchaseWithMarket market = pack.PurchaseType as PurchaseWithMarket;
				if (market != null)
				{
					marketItems.Add(market.MarketItem);
				}
			}
			StoreEvents.OnMarketItemsRefreshFinished?.Invoke(marketItems);
		}
	}

	/// <summary>
	/// 初期化時に登録された情報
	/// </summary>
	public static class StoreInfo
	{
		public static List<VirtualCurrency> Currencies
		{
			get { return StoreState.Currencies; }
		}

		public static List<VirtualGood> Goods
		{
			get { return StoreState.Goods; }
		}
	}

	/// <summary>
	/// 残高と購入
	/// </summary>
	public static class StoreInventory
	{
		/// <summary>
		/// アイテムの残高。知らない ID なら VirtualItemNotFoundException
		/// </summary>
		public static int GetItemBalance(string itemId)
		{
			StoreState.FindItem(itemId);
			int balance;
			StoreState.Balances.TryGetValue(itemId, out balance);
			return balance;
		}

		/// <summary>
		/// 仮想通貨で買うアイテムの値段が、その通貨の残高以下なら true。マーケットで買うものは常に true
		/// </summary>
		public static bool CanAfford(string itemId)
		{
			PurchasableVirtualItem item = StoreState.FindPurchasable(itemId);
			PurchaseWithVirtualItem price = item.PurchaseType as PurchaseWithVirtualItem;
			if (price == null)
			{
				return true;
			}
			return price.Amount <= GetItemBalance(price.TargetItemId);
		}

		/// <summary>
		/// 購入。マーケット購入は課金されず、OnMarketPurchaseCancelled を呼ぶだけ
		/// </summary>
		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem item = StoreState.FindPurchasable(itemId);
			PurchaseWithVirtualItem price = item.PurchaseType as PurchaseWithVirtualItem;
			if (price == null)
			{
				// Billing stand-in: the purchase is never paid, so it answers cancelled.
				SoomlaUtils.LogDebug("SOOMLA StoreInventory", "market purchase of " + itemId + " answered unpaid");
				StoreEvents.OnMarketPurchaseCancelled?.Invoke(item);
				return;
			}
			if (!CanAfford(itemId))
			{
				// When funds are short, this stub throws InvalidOperationException, whereas
				// Soomla's purchase with a virtual item throws its InsufficientFundsException.
				throw new InvalidOperationException("Not enough " + price.TargetItemId + " to buy " + itemId);
			}
			GiveItem(price.TargetItemId, -price.Amount);
			GiveItem(itemId, 1);
		}

		/// <summary>
		/// 残高を増やし(負なら減らし)、残高変更イベントを呼ぶ。パックならその通貨を増やす
		/// </summary>
		internal static void GiveItem(string itemId, int amount)
		{
			VirtualItem item = StoreState.FindItem(itemId);
			VirtualCurrencyPack pack = item as VirtualCurrencyPack;
			if (pack != null)
			{
				GiveItem(pack.CurrencyItemId, pack.CurrencyAmount * amount);
				return;
			}
			int balance = GetItemBalance(itemId) + amount;
			StoreState.Balances[itemId] = balance;
			if (item is VirtualCurrency)
			{
				StoreEvents.OnCurrencyBalanceChanged?.Invoke((VirtualCurrency)item, balance, amount);
			}
			else
			{
				StoreEvents.OnGoodBalanceChanged?.Invoke((VirtualGood)item, balance, amount);
			}
		}
	}

	/// <summary>
	/// 知らないアイテム ID を指定したときの例外
	/// </summary>
	public class VirtualItemNotFoundException : Exception
	{
		public string ItemId { get; private set; }

		public VirtualItemNotFoundException(string itemId)
			: base("Virtual item was not found: itemId=" + itemId)
		{
			ItemId = itemId;
		}
	}

	/// <summary>
	/// メモリ上のストアの状態。エンジンのクリア(UnityEngine.Host.Cleared)で空に戻る
	/// </summary>
	internal static class StoreState
	{
		public static List<VirtualCurrency> Currencies = new List<VirtualCurrency>();
		public static List<VirtualGood> Goods = new List<VirtualGood>();
		public static List<VirtualCurrencyPack> CurrencyPacks = new List<VirtualCurrencyPack>();
		public static Dictionary<string, int> Balances = new Dictionary<string, int>();
		public static HashSet<string> OwnedRewards = new HashSet<string>();

		static StoreState()
		{
			// StoreEvents' delegates are left as they are.
			UnityEngine.Host.Cleared += clear;
		}

		private static void clear()
		{
			Currencies = new List<VirtualCurrency>();
			Goods = new List<VirtualGood>();
			CurrencyPacks = new List<VirtualCurrencyPack>();
			Balances.Clear();
			OwnedRewards.Clear();
		}

		public static VirtualItem FindItem(string itemId)
		{
			VirtualItem item = Currencies.Find(c => c.ItemId == itemId);
			if (item == null)
			{
				item = FindPurchasableOrNull(itemId);
			}
			if (item == null)
			{
				throw new VirtualItemNotFoundException(itemId);
			}
			return item;
		}

		public static PurchasableVirtualItem FindPurchasable(string itemId)
		{
			PurchasableVirtualItem item = FindPurchasableOrNull(itemId);
			if (item == null)
			{
				throw new VirtualItemNotFoundException(itemId);
			}
			return item;
		}

		private static PurchasableVirtualItem FindPurchasableOrNull(string itemId)
		{
			PurchasableVirtualItem item = Goods.Find(g => g.ItemId == itemId);
			if (item == null)
			{
				item = CurrencyPacks.Find(p => p.ItemId == itemId);
			}
			return item;
		}
	}
}

// Stand-in for the outside Soomla store SDK (not rebuilt): the store's items, prices and assets,
// with only the members the game's scripts use. No billing happens here.
using System.Collections.Generic;

namespace Soomla.Store
{
	/// <summary>
	/// ストアに登録されるアイテムの共通部分
	/// </summary>
	public abstract class VirtualItem
	{
		public string Name { get; private set; }
		public string Description { get; private set; }
		public string ItemId { get; private set; }

		/// <summary>
		/// ItemId と同じ値
		/// </summary>
		public string ID
		{
			get { return ItemId; }
		}

		protected VirtualItem(string name, string description, string itemId)
		{
			Name = name;
			Description = description;
			ItemId = itemId;
		}
	}

	/// <summary>
	/// 仮想通貨
	/// </summary>
	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId)
			: base(name, description, itemId)
		{
		}
	}

	/// <summary>
	/// 購入できるアイテム
	/// </summary>
	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType { get; private set; }

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId)
		{
			PurchaseType = purchaseType;
		}
	}

	/// <summary>
	/// おまけアイテム
	/// </summary>
	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	/// <summary>
	/// 使い切りのおまけアイテム
	/// </summary>
	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	/// <summary>
	/// 仮想通貨パック: 買うと CurrencyAmount だけ CurrencyItemId の通貨が増える
	/// </summary>
	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount { get; private set; }
		public string CurrencyItemId { get; private set; }

		public VirtualCurrencyPack(string name, string description, string itemId, int amount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			CurrencyAmount = amount;
			CurrencyItemId = currencyItemId;
		}
	}

	/// <summary>
	/// おまけアイテムの分類 (the game registers none)
	/// </summary>
	public class VirtualCategory
	{
	}

	/// <summary>
	/// 購入方法
	/// </summary>
	public abstract class PurchaseType
	{
	}

	/// <summary>
	/// 仮想通貨で買う: TargetItemId の通貨を Amount 使う
	/// </summary>
	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId { get; private set; }
		public int Amount { get; private set; }

		public PurchaseWithVirtualItem(string targetItemId, int amount)
		{
			TargetItemId = targetItemId;
			Amount = amount;
		}
	}

	/// <summary>
	/// マーケット(課金)で買う
	/// </summary>
	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem { get; set; }

		public PurchaseWithMarket(string productId, double price)
		{
			MarketItem = new MarketItem(productId, price);
		}
	}

	/// <summary>
	/// マーケットの商品
	/// </summary>
	public class MarketItem
	{
		public string ProductId { get; private set; }
		public double Price { get; private set; }

		public MarketItem(string productId, double price)
		{
			ProductId = productId;
			Price = price;
		}
	}

	/// <summary>
	/// ストアに登録する情報
	/// </summary>
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}
}

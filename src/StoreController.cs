/*
 * Configures and drives the Soomla store from parallel inspector lists that share one index per
 * entry. Awake keeps a single instance alive across scene loads. Start subscribes to store events,
 * builds StoreAssets (currencies, single-use goods bought with currency, and currency packs bought
 * through the market), prepares first-launch rewards, and finally calls SoomlaStore.Initialize.
 * The initialized callback gives the rewards not yet owned, requests market details and builds an
 * affordability map, which the balance-change events then refresh. BuyItem starts a pack purchase
 * by index.
 */
using System.Collections.Generic;
using UnityEngine;
using Soomla;
using Soomla.Store;

/// <summary>
/// Be sure to put this inside the scene
/// </summary>
public class StoreController : MonoBehaviour
{
	/// <summary>
	/// 初回起動時に配られるAsset一覧
	/// </summary>
	public List<string> FirstLaunchIdList;
	
	/// <summary>
	/// 初回起動時に配られるAsset名称一覧
	/// </summary>
	public List<string> FirstLaunchNameList;
	
	/// <summary>
	/// 初回起動時に配られるAsset通貨Id一覧
	/// </summary>
	public List<string> FirstLaunchCurrencyIdList;
	
	/// <summary>
	/// 初回起動時に配られるAsset報酬量一覧
	/// </summary>
	public List<int> FirstLaunchRewardList;
	
	/// <summary>
	/// 通貨一覧(VirtualCurrencies)の名称一覧
	/// </summary>
	public List<string> CurrencyNameList;
	
	/// <summary>
	/// 通貨一覧(VirtualCurrencies)の説明一覧
	/// </summary>
	public List<string> CurrencyDescriptionList;
	
	/// <summary>
	/// 通貨一覧(VirtualCurrencies)のId一覧
	/// </summary>
	public List<string> CurrencyIdList;
	
	/// <summary>
	/// おまけ一覧(VirtualGoods)の名称一覧
	/// </summary>
	public List<string> GoodNameList;
	
	/// <summary>
	/// おまけ一覧(VirtualGoods)の説明一覧
	/// </summary>
	public List<string> GoodDescriotionList;
	
	/// <summary>
	/// おまけ一覧(VirtualGoods)のId一覧
	/// </summary>
	public List<string> GoodIdList;
	
	/// <summary>
	/// おまけ一覧(VirtualGoods)の対象となる通貨の種類一覧
	/// </summary>
	public List<string> GoodTargetCurrencyList;
	
	/// <summary>
	/// おまけ一覧(VirtualGoods)の対象となる通貨の消費量一覧
	/// </summary>
	public List<int> GoodCurrencySpendList;
	
	/// <summary>
	/// 通貨パック一覧(VirtualCurrencyPacks)の名称一覧
	/// </summary>
	public List<string> CurrencyPackNameList;
	
	/// <summary>
	/// 通貨パック一覧(VirtualCurrencyPacks)の説明一覧
	/// </summary>
	public List<string> CurrencyPackDescriotionList;
	
	/// <summary>
	/// 通貨パック一覧(VirtualCurrencyPacks)のId一覧
	/// </summary>
	public List<string> CurrencyPackIdList;
	
	/// <summary>
	/// 通貨パック一覧(VirtualCurrencyPacks)の増減数一覧
	/// </summary>
	public List<int> CurrencyPackAmountList;
	
	/// <summary>
	/// 通貨パック一覧(VirtualCurrencyPacks)の対象となる通貨の種類一覧
	/// </summary>
	public List<string> CurrencyPackTargetCurrencyList;
	
	/// <summary>
	/// androidのパック購入時の価格設定一覧
	/// </summary>
	public List<string> AndroidItemIdList;
	
	/// <summary>
	/// iOSのパック購入時の価格設定一覧
	/// </summary>
	public List<string> IosItemIdList;
	
	/// <summary>
	/// 通貨パック一覧(VirtualCurrencyPacks)の対象となる通貨の消費量一覧
	/// </summary>
	public List<double> CurrencyPackCurrencySpendList;
	
    /// <summary>
    /// アイテムの購入可/不可一覧
    /// </summary>
	private Dictionary<string, bool> itemsAffordability = null;
	
	/// <summary>
	/// プラットフォーム毎のパック購入時の料金設定情報保持用
	/// </summary>
	private List<string> itemIdList;
	
	/// <summary>
	/// 初回起動時報酬設定用
	/// </summary>
	private List<Reward> firstLaunchRewardList;
	
	/// <summary>
	/// SOOMLA設定情報
	/// </summary>
	private StoreAssets storeAssets;
	
#region instance
	/// <summary>
	/// インスタンス
	/// </summary>
	private static StoreController mInstance = null;
	/// <summary>
	/// This stays null until the first instance's Awake has run.
	/// </summary>
	public static StoreController instance {
		get {
			return mInstance;
		}
	}
	
    /// <summary>
    /// インスタンス設定
    /// </summary>
	public void Awake()
	{
		// The first instance survives scene changes. Any later copy, such as one in a reloaded
		// scene, destroys its own GameObject.
		if(mInstance == null)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
#endregion
	
    /// <summary>
    /// 課金リスト(パック一覧)をStoreAssetsクラスに格納
    /// </summary>
	void Start () {
		 // The list reference is shared rather than copied. Its entries become the market product
		 // ids for the packs, matched by index.
		 itemIdList = AndroidItemIdList;
		
		// All handlers are attached before SoomlaStore.Initialize runs at the end of Start.
		Soomla.Store.StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
		
		// 仮想通貨の値が変わった時に呼ばれるイベントの設定
		if(0 < CurrencyIdList.Count)
		{
			// Currency balance events are subscribed only when at least one currency is
			// configured.
			StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
		}
		
		// おまけアイテムの値が変わった時に呼ばれるイベントの設定
		if (0 < GoodIdList.Count)
		{
			StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
		}
		
		// 仮想通貨パックの値段情報取得に成功した時に呼ばれるイベントの設定
		StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
		
		// Store関連でエラー発生時に呼ばれるイベントの設定
		StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
		
		// SOOMLAへの設定情報格納
		storeAssets = new StoreAssets();
		
		// 仮想通貨情報登録
		for (int index = 0; index < CurrencyIdList.Count; index++)
		{
			// Descriptions may be fewer than ids; missing ones become empty strings.
			// CurrencyNameList, however, needs an entry for every id, or the indexer throws. For
			// example, 3 ids with 2 descriptions gives the third currency an empty description.
			string currencyDescriotion = index < CurrencyDescriptionList.Count ? CurrencyDescriptionList[index] : string.Empty;
			storeAssets.VirtualCurrencyList.Add(new VirtualCurrency(
				CurrencyNameList[index],
				currencyDescriotion,
				CurrencyIdList[index]));
		}
		
		// おまけアイテム情報登録
		for (int index = 0; index < GoodIdList.Count; index++)
		{
			string goodDescriptions = index < GoodDescriotionList.Count ? GoodDescriotionList[index] : string.Empty;
			// GoodNameList, GoodTargetCurrencyList and GoodCurrencySpendList must each be at least
			// as long as GoodIdList. Each good is paid for with the named virtual currency.
			storeAssets.VirtualGoodList.Add(new SingleUseVG
				(
				GoodNameList[index],
				goodDescriptions,
				GoodIdList[index],
				new PurchaseWithVirtualItem(
					GoodTargetCurrencyList[index],
					GoodCurrencySpendList[index])
				)
			);
		}
		
		// 仮想通貨パック登録
		for (int index = 0; index < CurrencyPackIdList.Count; index++)
		{
			string currencyPackDescriptions = index < CurrencyPackDescriotionList.Count ? CurrencyPackDescriotionList[index] : string.Empty;
			// Missing optional values fall back to defaults: amount 0, empty target currency,
			// empty product id and price 0. Only CurrencyPackNameList must cover every id.
			int currencyPackAmount = index < CurrencyPackAmountList.Count ? CurrencyPackAmountList[index] : 0;
			string currencyTarget = index < CurrencyPackTargetCurrencyList.Count ? CurrencyPackTargetCurrencyList[index] : string.Empty;
			string packItemId = index < itemIdList.Count ? itemIdList[index] : string.Empty;
			double currencyPackCurrencySpend = index < CurrencyPackCurrencySpendList.Count ? CurrencyPackCurrencySpendList[index] : 0;
				
			// The market purchase pairs a product id from itemIdList with the price at the same
			// index.
			storeAssets.VirtualCurrencyPackList.Add(new VirtualCurrencyPack(
			CurrencyPackNameList[index],
			currencyPackDescriptions,
            CurrencyPackIdList[index],
			currencyPackAmount,
			currencyTarget,
			new PurchaseWithMarket(packItemId,
				currencyPackCurrencySpend)));
		}
		
		// 初回起動時報酬登録
		firstLaunchRewardList = new List<Reward>();
		// FirstLaunchNameList, FirstLaunchCurrencyIdList and FirstLaunchRewardList must all be at
		// least as long as FirstLaunchIdList.
		if (0 < FirstLaunchIdList.Count)
		{
			for (int index = 0; index < FirstLaunchIdList.Count; index++)
			{
				firstLaunchRewardList.Add(new VirtualItemReward(
					FirstLaunchIdList[index],
					FirstLaunchNameList[index],
					FirstLaunchCurrencyIdList[index],
					FirstLaunchRewardList[index]));
			}
		}
		
		// SOOMLAに登録された情報を元に、初期化を実行
		SoomlaStore.Initialize(storeAssets);
	}
	
	#region eventHadler
	/// <summary>
	/// 初期化成功時に呼ばれるイベント
	/// </summary>
	public void onSoomlaStoreInitialized()
	{
		// Rewards are handled only when the store reports at least one currency.
		if(0 < StoreInfo.Currencies.Count)
		{
			try {
				// 初回起動時に報酬設定
				if(0 < FirstLaunchNameList.Count)
				{
					// The loop bound comes from the inspector amounts list. The same index selects
					// a built reward and, for the log line, a currency from StoreInfo.
					for(int index = 0; index < FirstLaunchRewardList.Count; index++)
					{
						// The Owned check keeps a reward from being given again on later launches.
						if (firstLaunchRewardList[index].Owned == false)
						{
							firstLaunchRewardList[index].Give();
						}
                        // デバッグログの出力
						SoomlaUtils.LogDebug("SOOMLA ExampleEventHandler", "Currency balance:" + StoreInventory.GetItemBalance(StoreInfo.Currencies[index].ItemId));
					}
				}
					
			} catch (VirtualItemNotFoundException e) {
                // デバッグログの出力
				SoomlaUtils.LogError("SOOMLA ExampleWindow", e.Message);
			}
		}
		
		// 仮想通貨をパックで購入した際の価格情報を取得
		SoomlaStore.RefreshMarketItemsDetails();
		
		// The map is created only here, so until initialization finishes it is null and updates
		// are skipped.
		setupItemsAffordability();
	}
	
	/// <summary>
	/// 課金可/不可状態初期化
	/// </summary>
	private void setupItemsAffordability()
	{
		itemsAffordability = new Dictionary<string, bool>();
		
		foreach(var item in StoreInfo.Goods)
		{
			// Dictionary.Add throws on a repeated key, so good ids must be distinct.
			itemsAffordability.Add(item.ID, StoreInventory.CanAfford(item.ID));
		}
	}
	
	/// <summary>
	/// 課金可/不可状態更新
	/// </summary>
	private void updateItemsAffordability()
	{
		if(null != itemsAffordability)
		{
			// The keys are copied first so that the indexer writes below do not disturb an
			// enumeration of the live key collection.
			List<string> sList = new List<string>(itemsAffordability.Keys);
			
			foreach(string key in sList)
			{
				itemsAffordability[key] = StoreInventory.CanAfford(key);
			}
		}
	}
	
    /// <summary>
    ///  仮想通貨の値が変わった時に呼ばれるイベント
    /// </summary>
    /// <param name="virtualCurrency"></param>
    /// <param name="balance"></param>
    /// <param name="amountAdded"></param>
	public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
	{
		// Any currency change recomputes affordability for every good.
		updateItemsAffordability();
	}
	
    /// <summary>
    ///  おまけアイテムの値が変わった時に呼ばれるイベント
    /// </summary>
    /// <param name="good"></param>
    /// <param name="balance"></param>
    /// <param name="amountAdded"></param>
	private void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
	{
		// Any change in a good's balance triggers the same full recomputation as a currency
		// change.
		updateItemsAffordability();
	}

    /// <summary>
    ///  仮想通貨パックの値段情報取得に成功した時に呼ばれるイベント
    /// </summary>
    /// <param name="marketItemList"></param>
	void onMarketItemsRefreshFinished (List<MarketItem> marketItemList) {
		
		// Each returned market item replaces the MarketItem of every good whose market purchase
		// has the same product id.
		foreach (MarketItem m in marketItemList) 
		{
			foreach (VirtualGood g in storeAssets.GetGoods()) 
			{	
				PurchaseWithMarket p = g.PurchaseType as PurchaseWithMarket;
				if (p != null && m.ProductId.Equals(p.MarketItem.ProductId)) {
					p.MarketItem = m;
				}
			}
		}
		
	}

    /// <summary>
    ///  Store関連でエラー発生時に呼ばれるイベント
    /// </summary>
    /// <param name="errorCode"></param>
	public void onUnexpectedStoreError(int errorCode) {
        // デバッグログの出力
		SoomlaUtils.LogError("ExampleEventHandler", "error with code: " + errorCode);
	}
	
	#endregion
	
    /// <summary>
    ///  購入処理の開始
    /// </summary>
    /// <param name="index"></param>
	public bool BuyItem(int index)
	{
		// The check is on itemIdList, but the purchase uses CurrencyPackIdList[index]. For
		// example, index 0 buys the first pack id.
		if(0 < itemIdList.Count)
		{
			try
			{
				// 購入処理の開始
				StoreInventory.BuyItem(CurrencyPackIdList[index]);
				// True only means StoreInventory.BuyItem returned without throwing.
				return true;
			}
			
			catch(System.Exception e)
			{
				UnityEngine.Debug.LogError("Soomla : " + e.Message);
				// Any exception, including an out-of-range index, is logged and returns false.
				return false;
			}
			
		}
		else
		{
			UnityEngine.Debug.LogError("ItemIdList no Items!");
			return false;
		}
	}
}

/*
 * Runs a ticket shop. It builds one purchase row per ticket entry, sends purchases through a store
 * controller, listens to store events, and offers a rewarded movie that grants one ticket. While a
 * purchase is pending, every buy button is disabled; success, cancellation, a store error or a
 * thrown exception re-enables them. The row index is passed to BuyItem, and on success the pack
 * id's position in CurrencyPackIdList selects the ticket entry whose Sheet count is added, so the
 * two lists need the same order.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using System.Collections.Generic;


public class TicketsShopController : MonoBehaviour
{
    public GameObject					TicketPrefab;
	public RectTransform				Tickets;
	public Button						MovieButton;

	private StoreController				storeController;
	private List<Button>				buyButtonList;
	
	/// <summary>
	/// Message codes compared with the first argument of MovieRewardCallback.
	/// </summary>
	private const int					REWARD_MESSAGE_FINISHEDPLAYING = 0;
	private const int					REWARD_MESSAGE_AVAILABLEREWARD = 2;
	private const int					REWARD_MESSAGE_UNAVAILABLEREWARD = 3;
	private const int					REWARD_MESSAGE_SHOULDREWARD = 4;
	private const int					REWARD_MESSAGE_COMPLETED = 5;
	private const int					REWARD_MESSAGE_INTERRUPTED = 6;
	
	
	void Start()
	{
		if (null != MovieButton)
			{ MovieButton.interactable = false; }
		
		buyButtonList = new List<Button>();
		int count = 0;
		foreach (TicketEntity ticket in SingletonMonoBehaviour<DbData>.Instance.TicketList)
		{
			GameObject obj = Instantiate(TicketPrefab);
			obj.transform.SetParent(Tickets);
			obj.transform.localScale = new Vector3(1, 1, 1);
			obj.name = "Ticket" + count;
			int eventIndex = count;
			
			obj.transform.FindChild("Image").GetComponent<Image>().sprite = SingletonMonoBehaviour<SpriteList>.Instance.GetTicket(ticket.SpriteName);
			// The format string turns Sheet into a number followed by a literal suffix. The price
			// uses thousands separators.
			obj.transform.FindChild("Name").GetComponent<Text>().text = "チケット" + ticket.Sheet.ToString("#枚");
			obj.transform.FindChild("Price").GetComponent<Text>().text = ticket.Price.ToString("#,0円");
			Button buyButton = obj.transform.FindChild("Button").GetComponent<Button>();
			buyButton.onClick.AddListener(() => { OnClick_BuyButton(eventIndex); } );
			this.buyButtonList.Add(buyButton);
			
			count++;
		}
		
		// If the movie is already prepared, the button is enabled now. Otherwise initialization
		// starts, and the button waits for the available-reward message.
		AdfurikunMovieRewardUtility movieReward = GameObject.Find("AdfurikunMovieRewardUtility")?.GetComponent<AdfurikunMovieRewardUtility>();
		if(null != movieReward)
		{
			movieReward.setMovieRewardSrcObject(this.gameObject);
			if(!movieReward.isPreparedMovieReward())
			{
				movieReward.initializeMovieReward();
			}
			else
			{
				if (null != MovieButton)
					{ MovieButton.interactable = true; }
			}
		} 
	}
	
	
	void OnEnable()
	{
		storeController = FindObjectOfType<StoreController> ();
		
		// Handlers are attached in OnEnable and detached in OnDisable, so store events reach this
		// shop only while it is enabled.
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
	}
	
	
	void OnDisable()
	{
		StoreEvents.OnMarketPurchase -= OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedStoreError -= OnUnexpectedStoreError;
	}
	
	
	void OnMarketPurchase (PurchasableVirtualItem pvi, string purchaseToken, Dictionary<string, string> payload)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se_buy");
		
		// An id not found in CurrencyPackIdList adds no tickets, but the buttons are still
		// re-enabled below.
		int index = storeController.CurrencyPackIdList.IndexOf(pvi.ID);
		if (0 <= index)
		{
			SingletonMonoBehaviour<GameData>.Instance.TicketsCount += SingletonMonoBehaviour<DbData>.Instance.TicketList[index].Sheet;
		}
		
		foreach (Button button in buyButtonList)
		{
			button.interactable = true;
		}
	}
	
	
	void OnMarketPurchaseCancelled (PurchasableVirtualItem pvi)
	{
		foreach (Button button in buyButtonList)
		{
			button.interactable = true;
		}
	}
	
	void OnUnexpectedStoreError (int errorCode)
	{
		foreach (Button button in buyButtonList)
		{
			button.interactable = true;
		}
	}
	
	
	public void OnClick_BuyButton(int index)
	{
		try 
		{
			foreach (Button button in buyButtonList)
			{
				button.interactable = false;
			}
			
			// A false return only plays the cancel sound. The buttons are then re-enabled by a
			// store event handler, or by the catch block if something throws.
			if (!storeController.GetComponent<StoreController>().BuyItem(index))
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se_cancel");
			}
		}
		catch 
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se_cancel");
			
			foreach (Button button in buyButtonList)
			{
				button.interactable = true;
			}
		}
	}
	
	
	public void OnClick_MovieButton()
	{
		// The button stays disabled while the movie runs. A later callback message re-enables it.
		MovieButton.interactable = false;
		AdfurikunMovieRewardUtility movieReward = GameObject.Find("AdfurikunMovieRewardUtility")?.GetComponent<AdfurikunMovieRewardUtility>();
		if(null != movieReward)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
			movieReward.playMovieReward();
		}
	}
	
	
	public void MovieRewardCallback(System.Collections.ArrayList vars)
	{
		// vars[0] must be a boxed int.
		int message = (int)vars[0];
		
		switch(message)
		{
		case REWARD_MESSAGE_FINISHEDPLAYING:
			break;
			
		case REWARD_MESSAGE_AVAILABLEREWARD:
			if (null != MovieButton)
				{ MovieButton.interactable = true; }
			break;
			
		case REWARD_MESSAGE_UNAVAILABLEREWARD:
			if (null != MovieButton)
				{ MovieButton.interactable = false; }
			break;
		case REWARD_MESSAGE_SHOULDREWARD:
			break;
			
		case REWARD_MESSAGE_COMPLETED:
			// A completed movie restores portrait orientation and the main music, adds one ticket,
			// saves immediately, and reloads the movie for the next play.
			Screen.orientation = ScreenOrientation.Portrait;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_main");
			
			SingletonMonoBehaviour<GameData>.Instance.TicketsCount++;
			SingletonMonoBehaviour<GameData>.Instance.Save();
			
			AdfurikunMovieRewardUtility movieReward = GameObject.Find("AdfurikunMovieRewardUtility")?.GetComponent<AdfurikunMovieRewardUtility>();
			if(null != movieReward)
			{
				movieReward.reloadMovieReward();
			}
			break;
			
		case REWARD_MESSAGE_INTERRUPTED:
			// An interrupted movie restores the screen and music the same way but grants no
			// ticket.
			Screen.orientation = ScreenOrientation.Portrait;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_main");
			
			movieReward = GameObject.Find("AdfurikunMovieRewardUtility")?.GetComponent<AdfurikunMovieRewardUtility>();
			if(null != movieReward)
			{
				movieReward.reloadMovieReward();
			}
			break;
			
		default:
			Screen.orientation = ScreenOrientation.Portrait;
			break;
		}
	}
	
	
	public void OnClick_SctlButton()
	{
		// Opens an external web page in the device browser.
		Application.OpenURL("http://apps.studio.example/tokusyouhou/alchemist/");
	}
}

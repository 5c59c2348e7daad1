/*
 * Shows one ticket icon per ticket the player holds, named Ticket0, Ticket1 and so on; a count of
 * zero or less shows none.
 */
using UnityEngine;

public class TicketsViewController : MonoBehaviour {
	public GameObject TicketPrefab;
	public RectTransform Tickets;
	
	void Start () {
		for (int i = 0; i < SingletonMonoBehaviour<GameData>.Instance.TicketsCount; i++) {
			GameObject ticketObject = Instantiate (TicketPrefab);
			ticketObject.transform.SetParent (Tickets);
			ticketObject.transform.localScale = new Vector3 (1, 1, 1);
			ticketObject.name = "Ticket" + i.ToString ();
		}
	}
}

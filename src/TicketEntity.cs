/*
 * Plain data holder for one ticket, set through public properties.
 */
using UnityEngine;


public class TicketEntity {
  public TicketEntity() {
  }

  public int TicketId { get; set; }
  public string SpriteName { get; set; }
  public int Price { get; set; }
  public int Sheet { get; set; }
}

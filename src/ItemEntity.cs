/*
 * Plain data holder for one item, filled through public setters.
 */
using UnityEngine;


public class ItemEntity {
  public ItemEntity() {
  }

  public int ItemId { get; set; }
  public string ItemName { get; set; }
  public string SpriteName { get; set; }
  public int Price { get; set; }
}

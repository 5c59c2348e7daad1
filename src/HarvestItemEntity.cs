/*
 * Plain data holder for a harvestable item, with two enums whose members start at 1, so no member
 * equals the default value 0.
 */
using UnityEngine;

public class HarvestItemEntity {

  public enum HarvestItemEnum {
    Herb = 1,
    Tv = 2,
    Gold = 3,
    Silver = 4,
    Copper = 5,
  };

  public enum HarvestItemType {
    Herb = 1,
    Movie = 2,
    Other = 3,
  }

  public HarvestItemEntity() {
  }

  public int HarvestItemId { get; set; }
  public string SpriteName { get; set; }
  public int Width { get; set; }
  public int Height { get; set; }
  /// <summary>
  /// Stored as int rather than HarvestItemType, so any number is accepted here.
  /// </summary>
  public int ItemType { get; set; }
  public string SeName { get; set; }
  public double ExpRate { get; set; }
  public double GoldRate { get; set; }
  public double PopupRate { get; set; }
  public int? PopupInterval { get; set; }
}

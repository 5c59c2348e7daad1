/*
 * Plain data holder for one level's settings, with no validation.
 */
using UnityEngine;


public class LevelConfigEntity {
  public LevelConfigEntity() {
  }

  public int Level { get; set; }
  /// <summary>
  /// Nullable, so a level can hold no value here.
  /// </summary>
  public int? NextExp { get; set; }
  public int AlchemyItem { get; set; }
  public int HarvestExp { get; set; }
  public int HarvestGold { get; set; }
  public int WinExp { get; set; }
  public int WinGold { get; set; }
  public string LevelupComment { get; set; }
}

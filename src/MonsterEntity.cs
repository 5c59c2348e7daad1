/*
 * Plain data holder for one monster record; every property has a public setter and the constructor
 * sets nothing, so each field keeps its default until assigned.
 */
using UnityEngine;


public class MonsterEntity {
  public MonsterEntity() {
  }

  public int MonsterId { get; set; }
  public string MonsterName { get; set; }
  public string SpriteName { get; set; }
  public string SilhouetteName { get; set; }
  public string SilhouetteTrial { get; set; }
  public int Price { get; set; }
  /// <summary>
  /// HintPrice, ReleaseItemId and RewardOffer are nullable and may be absent, while the other
  /// numbers default to 0.
  /// </summary>
  public int? HintPrice { get; set; }
  public string Hint { get; set; }
  public string Profile { get; set; }
  public string Story { get; set; }
  public string Item { get; set; }
  public int SuccessExp { get; set; }
  public int SuccessGold { get; set; }
  public int FailExp { get; set; }
  public int AttackPoint { get; set; }
  public int DefensePoint { get; set; }
  public int Speed { get; set; }
  public int Cleverness { get; set; }
  public int? ReleaseItemId { get; set; }
  public int RewardGold { get; set; }
  public int? RewardOffer { get; set; }
  public int ShareBonus { get; set; }
  public string Keycode { get; set; }
}

/*
 * Plain data holder for one enemy, with public settable properties and an empty constructor.
 */
using UnityEngine;


public class EnemyEntity {
  public EnemyEntity() {
  }

  public int EnemyId { get; set; }
  public string EnemyName { get; set; }
  public int MaxHp { get; set; }
  public int LimitTime { get; set; }
  public double LoseGoldRate { get; set; }
}

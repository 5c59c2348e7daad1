/*
 * Plain data holder for one page of story text.
 */
using UnityEngine;


public class StoryEntity {
  public StoryEntity() {
  }

  public int StoryType { get; set; }
  public int StoryNo { get; set; }
  public int PageNo { get; set; }
  public string Story { get; set; }
}

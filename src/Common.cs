/// <summary>
/// ゲーム全体で使う定義
/// </summary>
public static class Common
{
	/// <summary>
	/// エンディングの状態（GameData.EndingStatus に保存する値）
	/// </summary>
	public enum EndingStatus
	{
		NoEnding = 0,
		CanBossBattle = ConstValue.EndingType1,
		SeenEnding = ConstValue.EndingType2,
	}
}

/// <summary>
/// AdMob バナーのインデックス（AdMobUtility.BannerAd の位置）
/// </summary>
public class AdmobPosition
{
	public const int TOP = ConstValue.BannerIdxTop;
	public const int BOTTOM = ConstValue.BannerIdxBottom;
}

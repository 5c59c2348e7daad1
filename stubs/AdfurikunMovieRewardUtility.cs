// Stand-in for the Adfurikun video reward SDK's utility: an ad service that is not rebuilt; no
// videos are fetched or shown. Initialize or reload loads a video, prepared at the end of the next
// frame (reports PREPARED); play shows it through, reported at the end of the next frame as
// watched through (SUCCESS). Play while nothing is prepared reports ERROR the same way. Reports go
// to the source object's MovieRewardCallback(ArrayList) with the status first.
using System.Collections;
using UnityEngine;

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
	// 呼び出し側は SDK の版ごとに別の名前を使うので、同じ状態には同じ値を当てる
	// (TicketsShopController は int で読む: 0 FINISHEDPLAYING, 2 AVAILABLEREWARD,
	// 3 UNAVAILABLEREWARD, 4 SHOULDREWARD, 5 COMPLETED, 6 INTERRUPTED)
	public enum ADF_MovieStatus
	{
		FINISHED = 0,
		NONE = 1,
		PREPARED = 2,
		NOT_PREPARED = 3,
		NONE_AD = NOT_PREPARED,
		SUCCESS = 5,
		REWARD = SUCCESS,
		FINISH = SUCCESS,
		ERROR = 6,
		ERROR_PLAY = ERROR,
		INVALIDATED = 7,
		CLOSED = 8,
		SKIPPED = 9,
		OPEN = 10,
	}

	private GameObject srcObject;
	private bool loading;
	private bool prepared;

	void Awake()
	{
		// SDK のオブジェクトと同じく、シーンをまたいで残る
		DontDestroyOnLoad(gameObject);
	}

	public void setMovieRewardSrcObject(GameObject obj)
	{
		srcObject = obj;
	}

	public void initializeMovieReward()
	{
		load();
	}

	public void reloadMovieReward()
	{
		load();
	}

	public bool isPreparedMovieReward()
	{
		return prepared;
	}

	public void playMovieReward()
	{
		if (!prepared)
		{
			Host.NextFrame(() => report(ADF_MovieStatus.ERROR));
			return;
		}
		// 最後まで見られた
		prepared = false;
		Host.NextFrame(() => report(ADF_MovieStatus.SUCCESS));
	}

	private void load()
	{
		if (loading || prepared)
		{
			return;
		}
		loading = true;
		Host.NextFrame(() =>
		{
			loading = false;
			prepared = true;
			report(ADF_MovieStatus.PREPARED);
		});
	}

	private void report(ADF_MovieStatus status)
	{
		if (srcObject != null)
		{
			srcObject.SendMessage("MovieRewardCallback", new ArrayList { status });
		}
	}
}

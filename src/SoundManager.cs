/*
 * Plays looping BGM on one AudioSource and overlaid sound effects on a second one, both made in
 * AwakeAtOnce, so every other member needs that to have run first. Each fade runs as a coroutine
 * tagged with the value of fadeGeneration at its start. PlayBGM, StopBGM and FadeOutBGM each bump
 * that counter, so any older coroutine sees the mismatch on its next frame and quits without
 * touching the volume. A FadeInBGM call made while a fade-out runs is parked in waitingBgm and
 * waitingTime, and the fade-out starts it once it has stopped the music.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// BGM と効果音を鳴らす。音は Resources の Sounds/BGM/ と Sounds/SE/ から名前で読む。
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	/// <summary>
	/// 各画面のメインBGM（ConstValue の *SceneBGM と同じ）
	/// </summary>
	public string BG_BGM_NAME = "bgm_main";

	private const string bgmPath = "Sounds/BGM/";
	private const string sePath = "Sounds/SE/";

	private AudioSource bgmSource;
	private AudioSource seSource;

	// フェードの世代。新しいフェードや再生・停止で前のフェードを止める
	private int fadeGeneration;
	private bool fadingOut;
	private string waitingBgm;
	private float waitingTime;

	protected override void AwakeAtOnce()
	{
		bgmSource = gameObject.AddComponent<AudioSource>();
		bgmSource.loop = true;
		seSource = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// BGMが鳴っているか
	/// </summary>
	public bool IsPlay
	{
		get { return bgmSource.isPlaying; }
	}

	/// <summary>
	/// 鳴っているBGMの名前（鳴っていなければ空）
	/// </summary>
	public string CurrentBgm
	{
		get { return IsPlay ? bgmSource.clip.name : string.Empty; }
	}

	/// <summary>
	/// BGMを最初から鳴らす。空の名前は無音
	/// </summary>
	public void PlayBGM(string name)
	{
		fadeGeneration++;
		fadingOut = false;
		if (string.IsNullOrEmpty(name)) {
			bgmSource.Stop();
			return;
		}
		bgmSource.clip = Resources.Load<AudioClip>(bgmPath + name);
		bgmSource.volume = 1f;
		bgmSource.Play();
	}

	public void StopBGM()
	{
		fadeGeneration++;
		fadingOut = false;
		bgmSource.Stop();
	}

	public void FadeOutBGM(float time)
	{
		FadeOutBGM(time, null);
	}

	/// <summary>
	/// time 秒で無音まで下げて止め、done を呼ぶ
	/// </summary>
	public void FadeOutBGM(float time, Action done)
	{
		fadeGeneration++;
		fadingOut = true;
		// A new fade-out drops any fade-in queued behind an earlier one.
		waitingBgm = null;
		StartCoroutine(fadeOut(fadeGeneration, time, done));
	}

	/// <summary>
	/// name を無音から time 秒で上げる。フェードアウト中なら、それが終わってから始める
	/// </summary>
	public void FadeInBGM(string name, float time)
	{
		if (fadingOut) {
			// Null becomes empty because null in waitingBgm means nothing is queued; a queued ""
			// later reaches PlayBGM, which stops the music, so no fade-in follows.
			waitingBgm = name ?? string.Empty;
			waitingTime = time;
			return;
		}
		PlayBGM(name);
		// With an empty name PlayBGM has stopped the source, so there is nothing to fade in.
		if (IsPlay) {
			bgmSource.volume = 0f;
			StartCoroutine(fadeIn(fadeGeneration, time));
		}
	}

	/// <summary>
	/// 効果音を一つ、BGMに重ねて鳴らす。空の名前は何もしない
	/// </summary>
	public void PlaySE(string name)
	{
		if (string.IsNullOrEmpty(name)) {
			return;
		}
		seSource.PlayOneShot(Resources.Load<AudioClip>(sePath + name));
	}

	private IEnumerator fadeOut(int generation, float time, Action done)
	{
		float start = bgmSource.volume;
		// With start 1 and time 2, the volume is 0.75 after 0.5 s. A time of 0 or less skips the
		// loop and stops the music at once.
		for (float t = 0f; t < time; t += Time.deltaTime) {
			if (generation != fadeGeneration) {
				yield break;
			}
			bgmSource.volume = Mathf.Lerp(start, 0f, t / time);
			yield return null;
		}
		if (generation != fadeGeneration) {
			yield break;
		}
		// StopBGM also bumps the generation and clears fadingOut, so the queued FadeInBGM below
		// starts its own fade instead of being parked again.
		StopBGM();
		if (done != null) {
			done();
		}
		if (waitingBgm != null) {
			string name = waitingBgm;
			waitingBgm = null;
			FadeInBGM(name, waitingTime);
		}
	}

	private IEnumerator fadeIn(int generation, float time)
	{
		for (float t = 0f; t < time; t += Time.deltaTime) {
			if (generation != fadeGeneration) {
				yield break;
			}
			bgmSource.volume = Mathf.Lerp(0f, 1f, t / time);
			yield return null;
		}
		// The loop ends before t reaches time, so full volume is set here unless a newer call has
		// taken over.
		if (generation == fadeGeneration) {
			bgmSource.volume = 1f;
		}
	}
}

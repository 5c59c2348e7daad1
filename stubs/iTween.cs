// 外部のトゥイーンライブラリ iTween の小さな代わり（replacement）: 呼ばれているメンバーだけ。
// 動かす相手に付けたコンポーネントが、エンジンのフレームごとに値や位置を進める（直線補間）。
// コールバックはエンジンの SendMessage で呼ぶ（受け手がなければ無視）。
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private enum Kind
	{
		Value,
		Move,
		Shake,
	}

	private Kind kind;
	private Hashtable args;
	private float time;
	private float delay;
	private float elapsed;
	private bool running;
	private bool stopped;
	private Vector3 from;
	private Vector3 to;

	/// <summary>
	/// An odd trailing argument is dropped here, unlike iTween, which logs an error and returns
	/// null for an odd count.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>
	/// from から to までの値を毎フレーム onupdate に渡し、最後に oncomplete を呼ぶ
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Value, args);
	}

	/// <summary>
	/// ワールド座標の x, y まで動かす（指定のない軸はそのまま）
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		// Only x and y are read for the target; iTween's position, z, islocal and easetype keys
		// have no effect in this stub.
		Launch(target, Kind.Move, args);
	}

	/// <summary>
	/// amount だけ動かす。time 0 ならすぐに
	/// </summary>
	public static void MoveAdd(GameObject target, Vector3 amount, float time)
	{
		if (time <= 0f) {
			target.transform.position = target.transform.position + amount;
			return;
		}
		Launch(target, Kind.Move, Hash("amount", amount, "time", time));
	}

	/// <summary>
	/// x, y の幅で揺らし、最後は元の位置に戻す
	/// </summary>
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Shake, args);
	}

	/// <summary>
	/// その相手のトゥイーンをすべて止める
	/// </summary>
	public static void Stop(GameObject target)
	{
		if (target == null) {
			return;
		}
		foreach (Component c in target.components.ToArray()) {
			if (c is iTween tween) {
				tween.stopped = true;
				Destroy(tween);
			}
		}
	}

	private static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = number(args, "time", 1f);
		tween.delay = number(args, "delay", 0f);
	}

	private static float number(Hashtable args, string key, float defaultValue)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : defaultValue;
	}

	private void Update()
	{
		if (stopped) {
			return;
		}
		if (!running) {
			delay -= Time.deltaTime;
			if (0f < delay) {
				return;
			}
			begin();
		}
		elapsed += Time.deltaTime;
		float t = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		apply(t);
		if (1f <= t && !stopped) {
			stopped = true;
			callback("oncomplete", null);
			Destroy(this);
		}
	}

	private void begin()
	{
		running = true;
		Vector3 position = transform.position;
		switch (kind) {
		case Kind.Value:
			from = new Vector3(number(args, "from", 0f), 0f, 0f);
			to = new Vector3(number(args, "to", 0f), 0f, 0f);
			break;
		case Kind.Move:
			from = position;
			to = args.ContainsKey("amount")
				? position + (Vector3)args["amount"]
				: new Vector3(number(args, "x", position.x), number(args, "y", position.y), position.z);
			break;
		case Kind.Shake:
			from = position;
			to = new Vector3(number(args, "x", 0f), number(args, "y", 0f), 0f);
			break;
		}
		callback("onstart", null);
	}

	private void apply(float t)
	{
		switch (kind) {
		case Kind.Value:
			callback("onupdate", Mathf.Lerp(from.x, to.x, t));
			break;
		case Kind.Move:
			transform.position = from + (to - from) * t;
			break;
		case Kind.Shake:
			float fade = 1f - t;
			transform.position = from + new Vector3(to.x * (UnityEngine.Random.value * 2f - 1f) * fade, to.y * (UnityEngine.Random.value * 2f - 1f) * fade, 0f);
			break;
		}
	}

	// <名前>target があればそこへ、なければ動かしている相手へ送る
	private void callback(string key, object value)
	{
		if (!args.ContainsKey(key)) {
			return;
		}
		var target = args.ContainsKey(key + "target") ? (GameObject)args[key + "target"] : gameObject;
		target.SendMessage((string)args[key], value);
	}
}

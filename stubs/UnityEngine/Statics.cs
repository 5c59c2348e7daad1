// Unity エンジンの代用品（stand-in）: Time, Random, Screen, Application, Input, PlayerPrefs, Debug,
// Resources, WWW, GUI。時間はフレームごとに Host.FrameTime ずつ進む（DateTime.Now は時計のまま）。
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return Host.time; } }
		/// <summary>
		/// This is a fixed value in the stub, unlike Unity, where deltaTime is the real time the
		/// last frame took.
		/// </summary>
		public static float deltaTime { get { return Host.FrameTime; } }
		public static float fixedDeltaTime { get { return Host.FrameTime; } }
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		public static float value { get { return (float)random.NextDouble(); } }

		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		LandscapeLeft = 3,
	}

	public static class Screen
	{
		/// <summary>
		/// Both sizes are fixed in this stub, while Unity reports the actual screen or window size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = string.Empty;

		// デスクトップのプレイヤーとして動く（マウスの分岐を通る）
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "alchemist");

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		// シーンはフレームの終わりに読み込まれる
		public static void LoadLevel(string name)
		{
			Host.pendingLevel = name;
		}

		// 何も開かない: ログに書き、最後のアドレスを覚える
		public static void OpenURL(string url)
		{
			Host.lastUrl = url;
			Debug.Log("OpenURL: " + url);
		}
	}

	public enum TouchPhase
	{
		Began,
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	// タッチはなく、マウスだけ（Host.Tap が押して離す）
	public static class Input
	{
		public static Vector3 mousePosition { get { return Host.mousePosition; } }
		public static int touchCount { get { return 0; } }

		public static bool GetMouseButtonDown(int button) { return button == 0 && Host.mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Host.mouseUp; }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException(nameof(index)); }
	}

	// 値はメモリに置き、Save で persistentDataPath の下のファイルに書く。起動後の最初の読み書きでファイルから戻す
	public static class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> values;

		private static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, JsonElement> prefs
		{
			get {
				if (values == null) {
					values = File.Exists(file)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		internal static void Unload() { values = null; }

		public static void SetInt(string key, int value) { prefs[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetFloat(string key, float value) { prefs[key] = JsonSerializer.SerializeToElement((double)value); }
		public static void SetString(string key, string value) { prefs[key] = JsonSerializer.SerializeToElement(value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return prefs.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return prefs.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return prefs.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }

		public static void DeleteAll() { prefs.Clear(); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			string line = Convert.ToString(message);
			Host.Log.Add(line);
			if (Host.Echo) {
				Console.WriteLine(line);
			}
		}

		/// <summary>
		/// Errors go into the same log list with an "Error: " prefix, rather than being logged at a
		/// separate error level as in Unity.
		/// </summary>
		public static void LogError(object message) { Log("Error: " + message); }
	}

	// アセットはない: 絵と音はパスの最後の部分を名前にした空の代わり（同じパスには同じもの）
	public static class Resources
	{
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>
		/// A missing asset never happens here, unlike Unity, where Load returns null when no asset
		/// exists at the path.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			string key = typeof(T).Name + ":" + path;
			if (!loaded.TryGetValue(key, out Object asset)) {
				string name = path.Substring(path.LastIndexOf('/') + 1);
				if (typeof(T) == typeof(Sprite)) {
					asset = Sprite.Blank(name);
				} else if (typeof(T) == typeof(AudioClip)) {
					asset = new AudioClip { name = name };
				} else {
					asset = (Object)Activator.CreateInstance(typeof(T), true);
					asset.name = name;
				}
				loaded[key] = asset;
			}
			return (T)asset;
		}
	}

	public static class WWW
	{
		public static string EscapeURL(string s, Encoding e)
		{
			return System.Web.HttpUtility.UrlEncode(s, e);
		}
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;

		// 描画はしない
		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}
}

// Stand-in for the outside Soomla store SDK (not rebuilt): its logging, written through the
// engine stand-in's UnityEngine.Debug.
namespace Soomla
{
	public static class SoomlaUtils
	{
		public static void LogDebug(string tag, string message)
		{
			UnityEngine.Debug.Log(tag + ": " + message);
		}

		public static void LogError(string tag, string message)
		{
			UnityEngine.Debug.LogError(tag + ": " + message);
		}
	}
}

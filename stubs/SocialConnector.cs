// Stand-in for SocialConnector, the phone's share sheet (an outside plugin, not rebuilt): nothing
// is posted; each post is written to the log and the last one is kept for tests to read.
using UnityEngine;

public static class SocialConnector
{
	/// <summary>
	/// 投稿先 (SnsUtil.SnsType から数値でキャストされる)
	/// </summary>
	public enum ServiceType
	{
		Twitter = 0,
		Facebook = 1
	}

	// 最後の投稿。なければ null
	public static ServiceType? LastService { get; private set; }
	public static string LastMessage { get; private set; }
	public static string LastUrl { get; private set; }
	public static string LastImagePath { get; private set; }

	static SocialConnector()
	{
		Host.Cleared += clear;
	}

	public static void PostMessage(ServiceType service, string message, string url)
	{
		PostMessage(service, message, url, null);
	}

	public static void PostMessage(ServiceType service, string message, string url, string imagePath)
	{
		LastService = service;
		LastMessage = message;
		LastUrl = url;
		LastImagePath = imagePath;
		Debug.Log("SocialConnector: post to " + service + ": " + message + " " + url
			+ (imagePath == null ? string.Empty : " image " + imagePath));
	}

	private static void clear()
	{
		LastService = null;
		LastMessage = null;
		LastUrl = null;
		LastImagePath = null;
	}
}

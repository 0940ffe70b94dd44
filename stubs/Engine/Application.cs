// Stand-in of the Unity engine: Application (a desktop player), Screen and Social (signed out).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isEditor { get { return false; } }

		// Sends OnApplicationQuit; the host sees Engine.HasQuit and stops running frames.
		public static void Quit() { Engine.Quit(); }
	}

	public static class Screen
	{
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	// The game services' player: signed out, unless the host (the start's account argument) signs an account in (SignIn, until Engine.Reset).
	public static class Social
	{
		static string account;

		static Social() { Engine.OnReset += () => account = null; }

		public static ILocalUser localUser { get; } = new LocalUser();

		// Host API: the next Authenticate succeeds with this account id (null: signed out).
		public static void SignIn(string accountId) { account = accountId; }

		class LocalUser : ILocalUser
		{
			public bool authenticated { get { return account != null; } }
			public string id { get { return account ?? ""; } }
			public void Authenticate(Action<bool> callback) { callback?.Invoke(account != null); }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string id { get; }
		void Authenticate(System.Action<bool> callback);
	}
}

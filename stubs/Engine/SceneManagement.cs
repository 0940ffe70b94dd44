// Stand-in of the Unity engine: SceneManager, whose scenes are built by loaders that the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> loaders = new Dictionary<string, Action>();

		// The host tells how a scene is built (its objects, as Engine.BuildScene takes them).
		public static void RegisterLoader(string name, Action build) { loaders[name] = build; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		// Builds the scene at once; Single first destroys what is not kept with DontDestroyOnLoad.
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (!loaders.TryGetValue(sceneName, out Action build)) throw new ArgumentException("Scene '" + sceneName + "' has no loader.");
			Engine.LoadScene(sceneName, build, mode == LoadSceneMode.Additive);
		}

		// Destroys the objects that the scene's loader made.
		public static bool UnloadScene(string sceneName)
		{
			Engine.UnloadScene(sceneName);
			return true;
		}
	}
}

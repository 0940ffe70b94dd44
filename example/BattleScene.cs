// The "battle" scene, loaded additively by MainController.ToBattleScene: its objects as the scene file holds them.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	public static class BattleScene
	{
		public const string Name = "battle";

		public static void Register()
		{
			SceneManager.RegisterLoader(Name, Build);
		}

		public static void Build()
		{
		}
	}
}

// Stands in for the game engine's scene loading (scenes are host-registered builders) and its assertion namespace.
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	// Loads and unloads run at the start of the next frame, as in the engine.
	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.QueueSceneOp(sceneName, mode == LoadSceneMode.Additive, false);
		public static AsyncOperation UnloadSceneAsync(string sceneName) => Engine.QueueSceneOp(sceneName, true, true);
	}
}

namespace UnityEngine.Assertions
{
	public static class Assert {}
}

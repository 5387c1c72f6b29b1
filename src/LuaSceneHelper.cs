/*
 * Stores the requested scene name, then loads the "Temporary" scene asynchronously; empty names
 * are ignored.
 */
using UnityEngine;

public class LuaSceneHelper
{
	public static string LoadSceneName;

	public static void LoadScene(string sceneName)
	{
		if (string.IsNullOrEmpty(sceneName))
		{
			return;
		}
		LuaSceneHelper.LoadSceneName = sceneName;
		UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Temporary");
	}
}

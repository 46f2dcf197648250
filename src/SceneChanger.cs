/*
 * Coroutines that leave the current scene: each records the target in currentScene, turns off chat
 * if one exists, locks the screen, waits out the caller's fade-out and then loads a scene. Three
 * of them store the target in a loader's static scene field and load that loader scene, which
 * later loads the target. LoadLevelSkipLoading loads the target directly and leaves the popup
 * stack as it is.
 */
using UnityEngine;
using System.Collections;

public class SceneChanger {
    private const string LOADER_SIMPLE = "sceneLoader";
    public const string LOADER_TIP = "sceneLoaderTip";
    public const string LOADER_PPL = "sceneLoaderPPL";
    public static string currentScene = string.Empty;

    public static IEnumerator LoadLevel(SceneManager sm, string scene) {
        ScreenLock.ErasePopupStackAll();

        currentScene = scene;
        if (ChatManager.isMakedChat())
			ChatManager.Instance.DisableChat();

		ScreenLock.Instance.LockWithoutImg();
		// With no SceneManager there is no fade, but the coroutine still yields once before
		// loading.
		if (sm == null) {
			yield return new WaitForSeconds(0.0f);
		}
		else {
        	yield return new WaitForSeconds(sm.FadeOut());
		}

        SceneLoader.scene = scene;

        // prevScene is recorded only on this path, and without a SceneManager it keeps whatever it
        // held before.
        if (sm != null) {
            SceneLoader.prevScene = sm.SceneName;
        }

        Application.LoadLevel(LOADER_SIMPLE);
    }

    public static IEnumerator LoadLevelTip(SceneManager sm, string scene) {
        ScreenLock.ErasePopupStackAll();

        currentScene = scene;
        if (ChatManager.isMakedChat())
			ChatManager.Instance.DisableChat();

		ScreenLock.Instance.LockWithoutImg();
		if (sm == null) {
			yield return new WaitForSeconds(0.0f);
		}
		else {
        	yield return new WaitForSeconds(sm.FadeOut());
		}

        // SceneLoaderTip.Start schedules a load of this field, so it must be set before LOADER_TIP
        // loads.
        SceneLoaderTip.scene = scene;

        Application.LoadLevel(LOADER_TIP);
    }

    public static IEnumerator LoadLevelPPL(SceneManager sm, string scene) {
        ScreenLock.ErasePopupStackAll();

        currentScene = scene;
        if (ChatManager.isMakedChat())
			ChatManager.Instance.DisableChat();

		ScreenLock.Instance.LockWithoutImg();
		if (sm == null) {
			yield return new WaitForSeconds(0.0f);
		}
		else {
        	yield return new WaitForSeconds(sm.FadeOut());
		}

        SceneLoaderPPL.scene = scene;

        Application.LoadLevel(LOADER_PPL);
    }

    public static IEnumerator LoadLevelSkipLoading(SceneManager sm, string scene) {
        currentScene = scene;

        if (ChatManager.isMakedChat())
			ChatManager.Instance.DisableChat();

		ScreenLock.Instance.LockWithoutImg();
		if (sm == null) {
			yield return new WaitForSeconds(0.0f);
		}
		else {
        	yield return new WaitForSeconds(sm.FadeOut());
		}

        Application.LoadLevel(scene);
    }
}

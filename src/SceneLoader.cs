using UnityEngine;
using System.Collections;

/// <summary>
/// Script of the "sceneLoader" scene: SceneChanger.LoadLevel leaves the target in scene (and the
/// scene it came from in prevScene) and loads this scene, which then loads the target.
/// </summary>
public class SceneLoader : MonoBehaviour {
    public static string scene;
    public static string prevScene = string.Empty;

    void Start(){
        StartCoroutine(ChangeSceneDelay());
    }
    IEnumerator ChangeSceneDelay() {
        yield return new WaitForSeconds(0.0f);
        Application.LoadLevel(scene);
    }
}

/*
 * Starts the scene with music, then loads the register scene when a tween completes or Exit runs.
 */
using UnityEngine;

public class IntroStory : SceneManager 
{
	
	
	void Start () 
	{
		InitScene();
		ESoundManager.Instance.PlayBgm("bgm_8");
	}
	
	private void CompleteAni(UITweener tween)
	{
 		StartCoroutine(SceneChanger.LoadLevel(this, "register"));
	}
	
	private void Exit()
	{
		CompleteAni(null);
	}
}

/*
 * Drives the hero-creation scene: after the fade-in, OnCreateHero waits one second and sets state
 * 1, then the next Update shows the "register" screen or, if Show returns false, loads the village
 * scene.
 */
using System.Collections;
using UnityEngine;

public class CreateHeroManager : SceneManager
{
	private int mState;

	private IEnumerator Start()
	{
		InitScene();
		this.mState = -1;
		yield return new WaitForSeconds(base.FadeIn());
		this.mState = 0;
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Villiage.AndroidCPIObject.CallStatic("EndSessionImmediate", new object[0]);
			Application.Quit();
		}
		switch (this.mState)
		{
		case 0:
			return;
		case 1:
			// Reset to 0 first so the register attempt runs only once.
			this.mState = 0;
			if (!ATManager.getInstance().Show("register", this))
			{
				StartCoroutine(SceneChanger.LoadLevel(this, "village"));
			}
			break;
		default:
			return;
		}
	}

	private void OnCreateHero()
	{
		StartCoroutine(this.createHero());
	}

	private IEnumerator createHero()
	{
		yield return new WaitForSeconds(1f);
		this.mState = 1;
	}
}

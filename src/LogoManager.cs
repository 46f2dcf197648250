/*
 * Runs the splash scene: Awake sets fullscreen and default values, and Start keeps the screen
 * awake, fades the logo in, waits three more seconds, then sets GO_INTRO and starts the intro
 * music.
 */
using System.Collections;
using UnityEngine;

public class LogoManager : SceneManager
{
	private enum State
	{
		ERROR = -1,
		WAIT,
		GO_INTRO,
		END
	}

	public GameObject logo1;

	private State mState;

	private void Awake()
	{
		Screen.fullScreen = true;
		SecInt.MakeDefault();
		SecFloat.MakeDefault();
		LabelTextConvert.buildText();
		Screen.fullScreen = true;
	}

	private IEnumerator Start()
	{
		Screen.sleepTimeout = -1;
		GameInfo.Instance.checkIPad();
		logo1.SetActive(true);
		InitScene();
		CreateFade();
		mState = State.WAIT;
		yield return new WaitForSeconds(FadeIn(0.4f));
		yield return new WaitForSeconds(3f);
		mState = State.GO_INTRO;
		ESoundManager.Instance.PlayBgm("bgm_intro");
	}

	private void Update()
	{
		switch (mState)
		{
		case State.GO_INTRO:
			// END is set before the load starts so later frames don't start it again.
			mState = State.END;
			StartCoroutine(SceneChanger.LoadLevelSkipLoading(this, "intro"));
			break;
		}
	}
}

/*
 * Plays the boss-stone's visual and sound cues on request from StoneManager and SlaveManager. Most
 * methods restart a tween or play particles. The destroy sequence chains three ETweenBox
 * animations through onComplete callbacks: shine, then background shine, then the clear animation,
 * and the last reports back through main.SendEndStone. A coroutine stops each screen shake one
 * second after it starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 스톤 보스전에 쓰이는 스크린 효과들 컨트롤
/// </summary>
public class ScreenEffectManager : MonoBehaviour {
	
	public StoneManager main;
	
	public ParticleSystem[]	dusts;
	public ParticleSystem[]	stone_piece;
	public ParticleSystem	highDpsEffect;
	
	public ChapterFormStoneStart chapterStone;
	
	public TweenPosition tweenStoneShake;
	public TweenPosition tweenStoneHillDown;
	
	public TweenOrthoSize tweenCamera;
	public TweenPosition screenTween;
	
	public ETweenBox shineBGAni;
	public ETweenBox shineAni;
	public ETweenBox stoneClearAni;

	public void PlayChapterStone ()
	{
		chapterStone.Run(GameInfo.Instance.mUserInfo.GetCurrentHero());
		ESoundManager.Instance.Play("event_27");
	}
	
	public void PlayZoomInCamera ()
	{
		tweenCamera.enabled = true;
	}
	
	public void PlayStoneFall ()
	{
		// Reset before enabling makes the tween replay from its start on every call.
		tweenStoneHillDown.Reset ();
		tweenStoneHillDown.enabled = true;
	}
	
	public void PlayDustParticle ()
	{
		dusts[0].Play ();
		dusts[1].Play ();
	}
	
	public void PlayShakeScreen ()
	{		
		ESoundManager.Instance.Play ("shake");
		screenTween.Reset();
		screenTween.enabled = true;
		PlayDustParticle ();
		// Each shake starts its own one-second timer by name; with overlapping shakes, the first
		// timer to finish disables the tween.
		StartCoroutine("EndShake");
	}
	
	public void PlayStoneShake ()
	{
		tweenStoneShake.Reset ();
		tweenStoneShake.enabled = true;
	}
	
	public void PlayStonePieceParticle()
	{
			
		stone_piece[0].Play ();
		stone_piece[1].Play ();
		
		ESoundManager.Instance.Play ("stoneEx");
	}
		
	IEnumerator EndShake ()
	{
		yield return new WaitForSeconds(1f);
		screenTween.enabled = false;
	}
	
	public void PlayStoneDestroy ()
	{
		ESoundManager.Instance.StopBgm();		
		
		shineAni.gameObject.SetActive (true);
		shineAni.Run();
		
		// After a 3 s delay the stone sprite fades to invisible over 0.2 s, and then the shine
		// object is hidden.
		TweenAlpha tw = TweenAlpha.Begin(main.stone_sprite.gameObject, 0.2f, 0f);
		tw.delay = 3f;
		tw.onFinished = delegate (UITweener UITweener) { 
			shineAni.gameObject.SetActive (false);
		};
		
		// When the shine animation completes, control passes to ShineFadeOut, the second step of
		// the destroy chain.
		shineAni.onComplete = ShineFadeOut;
		
		ESoundManager.Instance.Play ("event_24");
	}
	
	void ShineFadeOut (ETweenBox box)
	{
		shineBGAni.gameObject.SetActive (true);
		shineBGAni.Run();
		shineBGAni.onComplete = ClearAniTween;
	}
	
	void ClearAniTween (ETweenBox t)
	{
		stoneClearAni.gameObject.SetActive (true);
		stoneClearAni.Run ();	
		stoneClearAni.onComplete = delegate (ETweenBox ETweenBox) {
			// Final step of the destroy chain: it reports the stone's end to StoneManager.
			main.SendEndStone ();
		};
		
		ESoundManager.Instance.Play ("event_32");
	}	
	
	public void PlayBurningSlave (bool burn)
	{
		if(burn)
		{
			ESoundManager.Instance.Play("slavefire");
			// Every slave is set alight; OnBurning and OffBurning ignore repeated calls, so
			// calling this twice does not restart any particles.
			foreach(SlaveActor ava in main.slaves){
				ava.OnBurning();
			}
		}
		else
		{
			foreach(SlaveActor ava in main.slaves){
				ava.OffBurning();
			}
		}
	}
	
	public void StoneFallFinish ()
	{
		// Called when the stone lands: it plays the third dust cloud, and the shake adds dusts 0
		// and 1.
		dusts[2].Play ();
		PlayShakeScreen ();
	}
	
	public void PlayHightDpsEff ()
	{
		highDpsEffect.Play ();
		ESoundManager.Instance.Play ("s_e_9003");
	}
}

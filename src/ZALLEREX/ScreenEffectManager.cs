/*
 * Plays the skill cut-in banner. The banner slides from x = -640 to 0 while fading in over 0.1 s.
 * After a 1 s hold it slides to 640 and fades out. It then fires onSkillEffFinished once and hides
 * itself.
 */
using UnityEngine;

namespace ZALLEREX
{
	public class ScreenEffectManager
	{
		BattleMain _main;
		UISprite _chapter;
		
		public ScreenEffectManager(BattleMain main)
		{
			_main = main;
		}
		
		
		
		public delegate void skillEffFinished();
		/// <summary>
		/// This is a one-shot callback: finishedMotion clears it after the call, so callers must
		/// set it again before each ShowSkillEff.
		/// </summary>
		public skillEffFinished onSkillEffFinished;
		public void ShowSkillEff(SkillButton skill)
		{
			_chapter = _main.skillScreenEff;
			_chapter.alpha = 0;
			_chapter.gameObject.SetActive(true);
			_chapter.gameObject.transform.localPosition = new Vector3(-640, 0, _chapter.gameObject.transform.localPosition.z);
			
			UITweener tween = TweenPosition.Begin(_chapter.gameObject, 0.1f, new Vector3(0, 0, _chapter.gameObject.transform.localPosition.z));
			tween.onFinished = finishedMotionStart;
			
			TweenAlpha.Begin(_chapter.gameObject, 0.1f, 1.0f);
		}
		
		void finishedMotionStart(UITweener tween)
		{
			UITweener tween1 = TweenPosition.Begin(_chapter.gameObject, 0.1f, new Vector3(640, 0, _chapter.gameObject.transform.localPosition.z));
			tween1.onFinished = finishedMotion;
			
			// The tween is disabled, given its 1 s delay, then re-enabled. This makes the hold
			// apply to the tween that was just begun.
			tween1.enabled = false;
			tween1.delay = 1.0f;
			tween1.enabled = true;
			
			
			UITweener tween2 = TweenAlpha.Begin(_chapter.gameObject, 0.1f, 0);
			
			tween2.enabled = false;
			tween2.delay = 1.0f;
			tween2.enabled = true;
		}
		
		void finishedMotion(UITweener tween)
		{
			if(onSkillEffFinished != null)
			{
				onSkillEffFinished();
				onSkillEffFinished = null;
			}
			// The banner is hidden even when no callback was set.
			_chapter.gameObject.SetActive(false);
		}
	}
}

/*
 * Plays the colosseum opening animation only while GameInfo.playClsOpenAni is false, then sets it,
 * so later calls just hide the object and return false. FadeShadow fades the shadow to alpha 0
 * over 0.4 s, then calls the callback that RunClsOpen stored, if any.
 */
using UnityEngine;

public class ClsOpenAnimation : MonoBehaviour
{
	public Animator			ani; 
	public UISprite			shadow_Sprite;
	public AniFinish		finish;

	public ParticleSystem	swordParticls;

	public delegate void	AniFinish();


	void Start () 
	{
	
	}

	public bool RunClsOpen(AniFinish del)
	{		
		if(GameInfo.Instance.playClsOpenAni == false)
		{	
			GameInfo.Instance.playClsOpenAni = true;

			ani.SetTrigger("cls_open");
			finish = del;

			return true;
		}
		else
		{
			gameObject.SetActive(false);
			return false;
		}
	}

	public void FadeShadow()
	{
		TweenAlpha t = TweenAlpha.Begin(shadow_Sprite.gameObject , 0.4f , 0f);
		
		if(finish != null)
		{
			t.onFinished = delegate {
				finish();
			};
		}
	}

	public void StartOpenSound()
	{
		ESoundManager.Instance.Play("s_b_ogreatk2");
		ESoundManager.Instance.Play("cls_open");
	}

	public void RunParticle()
	{

		swordParticls.Play();

		
	}
}

/*
 * Plays the wait animation, and on vanish resets the popup position and background alpha before
 * deactivating itself.
 */
using UnityEngine;

public class MatchWaitPopup : MonoBehaviour
{
	public TweenAlpha bg_alpha;
	public UISprite bg;
	public TweenPosition waitPopup;

	public ETweenBox ani;
	
	public void RunWait()
	{
		ani.Run();
	}
	
	public void VanishWaitPopup()
	{
		waitPopup.transform.localPosition = new Vector3(0,-452,0);
		bg.alpha = 0;
		gameObject.SetActive( false );
	}
}

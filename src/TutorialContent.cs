/*
 * Shows its object with a 0.1-second fade-in from alpha 0.1, or hides it at once.
 */
using UnityEngine;

public class TutorialContent : MonoBehaviour {
	
		
	public void On() {
		gameObject.SetActive(true);
		TweenAlpha.Begin(gameObject, 0.1f, 1f).from = 0.1f;
	}


	public void Off() {
		gameObject.SetActive(false);
	}
	
	
}

/*
 * Holds four sprite references for wave numbers and adds no behaviour.
 */
using UnityEngine;

public class ChapterFormWave : ETweenBox
{
	public UISprite noCurrent1;
	public UISprite noCurrent2;
	public UISprite noTotal1;
	public UISprite noTotal2;
}

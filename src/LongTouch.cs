/*
 * Detects a long press: once a press lasts 0.3 seconds of real time without the drag moving more
 * than 10 units on either axis, Update sends the message named by LongTouchFunctonName. The
 * message goes to eventReciver if it is set, and to this object otherwise.
 */
using System;
using UnityEngine;

public class LongTouch : MonoBehaviour
{
	public GameObject eventReciver;
	public string LongTouchFunctonName = "LongTouch";
	private UnityEngine.Object target;
	public void SetEventReciver(GameObject reciver, UnityEngine.Object sender)
	{
		eventReciver = reciver;
		target = sender;
	}
	bool _isPressed = false;
	float _touchTime = 0f;
	
	float _mouseX = 0f;
	float _mouseY = 0f;
	void OnPress(bool pressed)
	{
		if(ATManager.getInstance().IsTutorialPlaying())
		{
			return;
		}
		_isPressed = pressed;
		if(_isPressed)
		{
			// 롱터치 시간을 설정합니다.
			_touchTime = Time.realtimeSinceStartup + 0.3f;
			_mouseX = 0f;
			_mouseY = 0f;
			
		}
	}
	
	void Update()
	{
		if( !_isPressed )
			return;
		
		// Clearing _isPressed makes the message go out only once per press.
		if( _touchTime < Time.realtimeSinceStartup )
		{
			_isPressed = false;
			if(eventReciver != null)
			{
				// With no sender set, the message is sent with no argument.
				if (target == null)
				{
					eventReciver.SendMessage(LongTouchFunctonName);
				}
				else
				{
					eventReciver.SendMessage(LongTouchFunctonName, target);
				}
			}
			else
			{
				gameObject.SendMessage(LongTouchFunctonName);
			}
		}
	}
	
	void OnDrag( Vector2 delta )
	{
		if( !_isPressed )
			return;
		
		_mouseX += delta.x;
		_mouseY += delta.y;
		
		// Drag deltas add up from the start of the press. For example, x moves of 6 and 5 total
		// 11, which cancels the long touch.
		if( Mathf.Abs(_mouseX) > 10 || Mathf.Abs(_mouseY) > 10 )
		{
			_isPressed = false;
		}
	}
}

/*
 * Spins three targets, spaced 120 degrees apart on a circle of radius lineSize, about Y toward a
 * goal angle that TurnLeft and TurnRight shift by 120 degrees. Update eases toward that angle each
 * frame, and IsAction reports the motion. SetStar, SetNormal and SetTheme raise one target's
 * sprite depths above the other two.
 */
using UnityEngine;
using System;
using CYTENEX;

public class MerGroup : MonoBehaviour
{
	public MerShop _main;

	float _yAngle;
	float _goalAngle;
	float _currentAngle;

	public float _dirSpeed;
	public bool  _isShowButton;
	public GameObject[] _target = new GameObject[3];

	public float lineSize = 300f;

	public bool isProc = true;

	public void TurnLeft ()
	{
		_goalAngle -= 120f;
		_isShowButton = false;
	}

	public void TurnRight ()
	{
		_goalAngle += 120f;
		_isShowButton = false;
	}

	public void SetStar ()
	{
		NGUILayerDrawTop(_target[0]);
		NGUILayerDrawLow(_target[1]);
		NGUILayerDrawLow(_target[2]);
	}
	
	public void SetNormal ()
	{
		NGUILayerDrawTop(_target[1]);
		NGUILayerDrawLow(_target[0]);
		NGUILayerDrawLow(_target[2]);
	}

	public void SetTheme ()
	{
		NGUILayerDrawTop(_target[2]);
		NGUILayerDrawLow(_target[0]);
		NGUILayerDrawLow(_target[1]);
	}
	
	void InitTarget ()
	{
		int max = _target.Length;

		for (int i=0; i<max; i++)
		{
			// With lineSize 300, i = 1 gives x = sin 120° · 300 ≈ 259.8 and z = -150, stored as z
			// 150.
			float k = 120 * i * Mathf.Deg2Rad;

			float x = Mathf.Sin(k) * lineSize;
			float z = Mathf.Cos(k) * lineSize;
			_target[i].transform.localPosition = new Vector3(x,_target[i].transform.localPosition.y, -z );
		}
	}

	void Start () 
	{
		_currentAngle = 0f;

		InitTarget ();
		SetStar ();
    }
	
	void Update () 
	{
		// Each frame closes 4·deltaTime of the remaining gap, and the snap below lets IsAction
		// end.
		_currentAngle += (_goalAngle - _currentAngle) * Time.deltaTime * 4f;

		if (Mathf.Abs(_currentAngle - _goalAngle) <= 0.1f)
		{
			_currentAngle = _goalAngle;
		}

		if (isProc)
		{
			InitTarget ();
			gameObject.transform.localRotation = Quaternion.Euler(0f, _currentAngle, 0f);

			for (int i=0, max=_target.Length; i<max; i++)
			{
				// Subtracting the group's angle cancels its spin, so each target keeps its own
				// facing.
				_target[i].gameObject.transform.localRotation = Quaternion.Euler(0f, 360f - _currentAngle, 0f);
			}
		}
	}

	void NGUIControllDepth(GameObject g, int addValue)
	{
		UISprite[] list = g.GetComponents<UISprite>();
		for(int i=0; i<list.Length; i++)
		{
			list[i].depth += addValue;
		}
	}

	void NGUILayerDrawTop(GameObject g)
	{
		NGUILayerDraw ( g, 10);
	}

	void NGUILayerDrawMiddle(GameObject g)
	{
		NGUILayerDraw ( g, 5);
	}

	void NGUILayerDrawLow(GameObject g)
	{
		NGUILayerDraw ( g, 0);
	}

	void NGUILayerDraw(GameObject g, int addValue)
	{
		UISprite[] list = g.GetComponentsInChildren<UISprite>();
		for (int i=0; i<list.Length; i++)
		{
			// Boards take the base depth and objects one more, so Top gives 10 and 11; sprites
			// with other tags keep their depth.
			if(list[i].tag.Equals("ShopBoard"))
				list[i].depth = addValue;
			else if(list[i].tag.Equals("ShopObj"))
				list[i].depth = addValue+1;
		}
	}
	
	public bool IsAction ()
	{
		return (_currentAngle != _goalAngle);
	}
}

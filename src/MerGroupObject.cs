/*
 * Scales a child object toward a goal scale. Init sets the scale at once, while Select changes
 * only the goal, which Update eases toward each frame. The position tween runs only while
 * selected.
 */
using UnityEngine;
using CYTENEX;

public class MerGroupObject : MonoBehaviour
{
	public MerShop _main;
	
	Vector3 _goalScale;
	Vector3 _currentScale;

	public GameObject 		_obj;

	public TweenPosition _dirPosition;


	public void Init (bool isSelect)
	{
		if (isSelect)
		{
			_goalScale = _currentScale = Vector3.one;
		}
		else
		{
			_goalScale = _currentScale = new Vector3 (0.5f, 0.5f, 1f);
		}
		_obj.gameObject.transform.localScale = _goalScale;
		
		if (_dirPosition != null)
		_dirPosition.enabled = isSelect;
	}

	public void Select (bool isSelect)
	{
		if (isSelect)
		{
			_goalScale = Vector3.one;
		}
		else
		{
			_goalScale = new Vector3 (0.65f, 0.65f, 1f);
		}
		if (_dirPosition != null)
		_dirPosition.enabled = isSelect;
	}

	void Start () 
	{
	}
	
	void Update () 
	{
		// Before Init, the current scale is zero, so the easing is skipped.
		if (_currentScale == Vector3.zero) return;
		_currentScale += (_goalScale - _currentScale) * (Time.deltaTime * 4f);
		
		_obj.gameObject.transform.localScale = _currentScale;
	}
}

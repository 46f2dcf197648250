/*
 * Shakes the target, or its own GameObject if none is set, around the position captured by Run
 * after waiting delay seconds. Each step offsets it randomly within ±width and ±height, and it is
 * put back once duration has elapsed.
 */
using UnityEngine;
namespace ZALLEREX
{
public class ShakeEffect : MonoBehaviour {
	
	public GameObject target;
	public float width = 10;
	public float height = 10;
	public float duration = 1.0f;
	public float delay = 0.5f;
	public int skipValue = 0;

	
	
	private bool _isStarted = false;

	private float _dealyDs = 0.0f;
	private float _durationDs = 0.0f;
	private int _skipVlaueDs = 0;
	private Vector3 _defPos;
	
	public void Run()
	{
		Run(0.5f);
	}
	public void Run(float d)
	{
		this.delay = d;
		this._dealyDs = 0.0f;
		this._durationDs =0.0f;
		this._skipVlaueDs =0;
		// Restoring the position before capturing it again keeps a restarted shake from taking a
		// shaken offset as home.
		if(this._isStarted && this.target != null)
		{
			this.target.transform.localPosition = this._defPos ;
		}
		this._isStarted =true ;
		
		if(this.target == null)
		{
			this.target = this.gameObject ;
		}
		
		this._defPos = this.target.transform.localPosition ;
		
		
	}
	
	// Update is called once per frame
	void Update () {

		if(this._isStarted == false)
		{
			return ;
		}		
		if(Time.deltaTime <= 0)
		{
			return ;
		}
		if(this.delay > this._dealyDs )
		{
			this._dealyDs = this._dealyDs + Time.deltaTime ;
			return ;
		}
		// With skipValue 2, counter values 0 and 1 return early and 2 moves on, so the target
		// moves every third frame; duration only accumulates on frames that move.
		if(this._skipVlaueDs++ < this.skipValue)
		{
			return ;
		}
		else
		{
			this._skipVlaueDs = 0;
		}
		
		
		this._durationDs = this._durationDs + Time.deltaTime ;
		
		if(this.duration < this._durationDs)
		{
			this._isStarted = false ;
			
			this.target.transform.localPosition = this._defPos ;
		}
		else
		{
			this.target.transform.localPosition = new Vector3(this._defPos.x + Random.value * width * 2 - width,this._defPos.y + Random.value * height * 2 - height,this._defPos.z);
		}
		
	}
}
}

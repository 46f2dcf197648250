/*
 * Drives the attached camera's orthographic size through timed zooms and pans it toward points of
 * interest. Eff_ZoomIn and Eff_ZoomOut take the current size as the start, set a target size and
 * three durations, and choose the first phase. Update then advances a four-state machine each
 * frame: ZoomIn and ZoomOut interpolate linearly, and ZoomHold waits before heading back to
 * baseFOV. Start must run before either zoom call, because it fetches the Camera and allocates the
 * durations array those calls write into.
 */
using UnityEngine;

public class BattleCamera : UnityEngine.MonoBehaviour {

	public enum STATE{
		Idle = 0,
		ZoomIn,
		ZoomHold,
		ZoomOut,
	}

	public class ZoomOption{
		public bool auto = false;
		public float destFOV = 0.79f;
		/// <summary>
		/// times[0], times[1] and times[2] are the seconds spent in ZoomIn, ZoomHold and ZoomOut.
		/// </summary>
		public float[] times = new float[3];

		public int type = 0;

		public ZoomOption(bool a, float dest){
			auto = a;
			destFOV = dest;
			times[0] = 0.1f;
			times[1] = 0.55f;
			times[2] = 0.1f;
			type = 0;
		}

		public ZoomOption(bool a, float dest, float t0, float t1, float t2){
			auto = a;
			destFOV = dest;
			times[0] = t0;
			times[1] = t1;
			times[2] = t2;	
			type = 0;
		}	

		public ZoomOption(bool a, float dest, float t0, float t1, float t2, int tp){
			auto = a;
			destFOV = dest;
			times[0] = t0;
			times[1] = t1;
			times[2] = t2;	
			type = tp;
		}	
	}

	/// <summary>
	/// As a struct field, its times array stays null until Start allocates it.
	/// </summary>
	public struct ZoomEffParam{
		public float srcFOV;
		public float destFOV;
		public float[] times;		
	}

	/// <summary>
	/// Shared by every instance; the end of ZoomHold makes it the target of the following ZoomOut.
	/// </summary>
	private static float _baseFOV = 1.1f;
	public static float baseFOV{
		set{ _baseFOV = value;}
		get{ return _baseFOV;}
	}

	private Camera camera;

	private STATE curState = STATE.Idle;
	private STATE nextState;
	private float stateTimer = 0f;
	private ZoomEffParam curZoomEffParam;

	public void Eff_Focus(Vector3 targetPos){
		Eff_Focus (targetPos, 0);
	}

	/// <summary>
	/// The tween goes to 40% of the offset from the camera to targetPos, with z set to the camera's
	/// own z, over 0.3 s. Example: camera (0,0,-10) and target (5,2,0) give (5,2,10), scaled to
	/// (2,0.8,4), then (2,0.8,-10).
	/// </summary>
	public void Eff_Focus(Vector3 targetPos, float delay){
		Vector3 a = targetPos - this.transform.position;
		a *= 0.40f;
		a.z = this.transform.position.z;
		TweenPosition tp = TweenPosition.Begin(this.gameObject, 0.3f, a);
		tp.method = UITweener.Method.EaseOut;
		tp.delay = delay;
	}

	public void Eff_ZoomIn(ZoomOption option){
		curState = STATE.ZoomIn;
		stateTimer = 0f;

		curZoomEffParam.srcFOV = this.camera.orthographicSize;
		if(option != null) curZoomEffParam.destFOV = option.destFOV;

		// A null option keeps the previous destFOV and uses 0.1/0.55/0.1 s, the same as the
		// two-argument ZoomOption constructor.
		if(option == null){
			nextState = STATE.ZoomHold;
			curZoomEffParam.times[0] = 0.1f;
			curZoomEffParam.times[1] = 0.55f;
			curZoomEffParam.times[2] = 0.1f;
		}else{
			// auto goes on through ZoomHold and back to baseFOV; otherwise the camera stays at
			// destFOV.
			if(option.auto)
				nextState = STATE.ZoomHold;
			else
				nextState = STATE.Idle;
			curZoomEffParam.times[0] = option.times[0];
			curZoomEffParam.times[1] = option.times[1];
			curZoomEffParam.times[2] = option.times[2];
		}
	}

	public void Eff_ZoomOut(ZoomOption option){
		curState = STATE.ZoomOut;
		stateTimer = 0f;
	
		curZoomEffParam.srcFOV = this.camera.orthographicSize;
		if(option != null) curZoomEffParam.destFOV = option.destFOV;

		if(option == null){
			nextState = STATE.ZoomHold;
			curZoomEffParam.times[0] = 0.1f;
			curZoomEffParam.times[1] = 0.55f;
			curZoomEffParam.times[2] = 0.1f;
		}else{
			if(option.auto)
				nextState = STATE.ZoomHold;
			else
				nextState = STATE.Idle;
			curZoomEffParam.times[0] = option.times[0];
			curZoomEffParam.times[1] = option.times[1];
			curZoomEffParam.times[2] = option.times[2];
		}
	}

	// Use this for initialization
	void Start () {
		camera = this.gameObject.GetComponent<Camera>();	
		if(camera == null){
			Debug.LogError("Not Found Camera@MainCamera.");
			return;
		}

		curState = STATE.Idle;
		stateTimer = 0f;

		curZoomEffParam.times = new float[3];
	}
	
	// Update is called once per frame
	void Update () {
		UpdateState(Time.deltaTime);
	}
	void LateUpdate(){
		
	}

	private void UpdateState(float delta){
		if(curState == STATE.Idle){
			UpdateState_Idle(delta);
		}else if(curState == STATE.ZoomIn){
			UpdateState_ZoomIn(delta);
		}else if(curState == STATE.ZoomHold){
			UpdateState_ZoomHold(delta);
		}else if(curState == STATE.ZoomOut){
			UpdateState_ZoomOut(delta);
		}
	}

	private void UpdateState_Idle(float delta){

	}

	/// <summary>
	/// With src 1.1, dest 0.95 and times[0] 0.1, after 0.05 s per is 0.5 and the size is 1.1 -
	/// 0.15*0.5 = 1.025; once the duration is reached the size is set exactly to destFOV.
	/// </summary>
	private void UpdateState_ZoomIn(float delta){
		stateTimer += delta;

		if(stateTimer >= curZoomEffParam.times[0]){
			//Finish
			if(nextState == STATE.Idle){
				curState = STATE.Idle;
			}else{
				curState = STATE.ZoomHold;
				nextState = STATE.ZoomOut;
			}
			nextState = STATE.ZoomOut;
			stateTimer = 0f;
			camera.orthographicSize = curZoomEffParam.destFOV;

		}else{
			//Transition
			float per = stateTimer / curZoomEffParam.times[0];
			float diff = curZoomEffParam.destFOV - curZoomEffParam.srcFOV;
			camera.orthographicSize = curZoomEffParam.srcFOV + (diff * per);
		}
	}

	/// <summary>
	/// When times[1] is reached, the current target becomes the start and baseFOV the new target,
	/// so ZoomOut returns to the base size.
	/// </summary>
	private void UpdateState_ZoomHold(float delta){
		stateTimer += delta;

		if(stateTimer >= curZoomEffParam.times[1]){
			//Finish
			curState = STATE.ZoomOut;

			nextState = STATE.Idle;
			stateTimer = 0f;

			curZoomEffParam.srcFOV = curZoomEffParam.destFOV;
			curZoomEffParam.destFOV = _baseFOV;

		}
	}

	/// <summary>
	/// A nextState of Idle ends the sequence here; any other value loops back into ZoomHold.
	/// </summary>
	private void UpdateState_ZoomOut(float delta){
		stateTimer += delta;

		if(stateTimer >= curZoomEffParam.times[2]){
			//Finish
			if(nextState == STATE.Idle){
				curState = STATE.Idle;
			}else{
				curState = STATE.ZoomHold;
				nextState = STATE.ZoomIn;
			}

			stateTimer = 0f;
			camera.orthographicSize = curZoomEffParam.destFOV;

		}else{
			//Transition
			float per = stateTimer/ curZoomEffParam.times[2];
			float diff = curZoomEffParam.destFOV - curZoomEffParam.srcFOV;
			camera.orthographicSize = curZoomEffParam.srcFOV + (diff * per);
		}
	}

	/********* other method *********/
	public void SetZoom(float diff)
	{
		// A zoom in progress overwrites this size on its next frame.
		camera.orthographicSize = diff;
	}
}

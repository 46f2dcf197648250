/*
 * Plays short attack trail lines from a shared pool of TrailRenderers. Instance finds the scene
 * object named "Trails" or creates it from a prefab, and RunTrail takes pool entries in turn, so
 * the oldest trail is reused once all of them have been handed out.
 */
using UnityEngine;
using System.Collections;

public class TrailManager : MonoBehaviour {
	public TrailRenderer[] trails;
	private int trailCnt;
	
	public static TrailManager Instance {
		get{
			// The lookup runs on every access; the new object is named "Trails" so later lookups
			// find it instead of creating another.
			GameObject obj = GameObject.Find("Trails");
			if(obj == null) {
				GameObject load = Resources.Load("effect_FX/Trails") as GameObject;
				GameObject go = Instantiate(load) as GameObject;
				go.name = "Trails";
				TrailManager ret = go.GetComponent<TrailManager>();
				return ret;
			}else{
				TrailManager ret = obj.GetComponent<TrailManager>();
				return ret;
			}
		}
	}	

	private Vector3 _currentFrom;
	private Vector3 _currentTo;
	
	public void RunTrail(Vector3 from, Vector3 to) {
		// Round-robin index: with 3 trails, calls use 0, 1, 2, 0, and so on.
		if(trailCnt >= trails.Length) trailCnt = 0;
		TrailRenderer tr = trails[trailCnt++];
		StartCoroutine(RunTrail(tr,from, to));
	} 
	/// <summary>
	/// The renderer is placed at the start, moved to the end 0.1 s later so it draws a line between
	/// the two points, and hidden after 0.2 s more.
	/// </summary>
	private IEnumerator RunTrail(TrailRenderer t, Vector3 from, Vector3 to) {
		t.gameObject.SetActive(true);
		t.transform.position = from;
		yield return new WaitForSeconds(0.1f);
		t.transform.position = to;
		yield return new WaitForSeconds(0.2f);
		t.gameObject.SetActive(false);
	}
}

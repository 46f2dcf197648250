/*
 * Every effDelay seconds plays the next explosion, wrapping to the first after the last, at a
 * random local position with x within ±1.5 and y between -1.3 and -1.
 */
using UnityEngine;

public class Canibal : MonoBehaviour {
	public ParticleSystem[] explosions;
	private float effTime;
	private int exIndex;
	public float effDelay = 5f;
	private float horizonLimit = 1.5f;
	private float verticalLimit = -1.3f;
	
	void Start () {
		effTime = 0f;
		exIndex = 0;
	}
	
	void Update () {
		effTime += Time.deltaTime;
		if (effTime >= effDelay)
		{
			effTime = 0f;
			if (exIndex >= explosions.Length)
				exIndex = 0;
				
			float x = Random.Range(-horizonLimit, horizonLimit);
			float y = Random.Range(verticalLimit, -1f);
			explosions[exIndex].transform.localPosition = new Vector3( x , y, 0);
			explosions[exIndex].Play();
			exIndex ++;
		}
	}
}

/*
 * Lights one more dot every 0.2 seconds, then hides all and restarts; nowTime starts at 0.2 so the
 * first dot shows on the first frame.
 */
using UnityEngine;

public class CantSkill : MonoBehaviour {

	public GameObject[] dots = new GameObject[3];
	private float nowTime = 0.2f;
	private int index;
	// Use this for initialization
	void Start () 
	{
		DotReset();
	}
	
	// Update is called once per frame
	void Update () 
	{
		nowTime += Time.deltaTime;
		if (nowTime >= 0.2f) DotOn();
	}

	void DotOn()
	{
		if (index >= dots.Length)
		{
			DotReset();
		}

		dots[index].SetActive(true);
		nowTime = 0;
		index ++;
	}

	void DotReset()
	{
		index = 0;
		foreach(var dot in dots)dot.SetActive(false);
	}
}

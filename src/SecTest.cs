using UnityEngine;

/// <summary>
/// Logs SecInt and SecFloat round trips through their casts: 0, 100, 130 and 0, 100.5, 131.068.
/// </summary>
public class SecTest : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
		SecInt	s	= 0;
		
		
		int a	= (int)s;
		Debug.Log(a);
		
		s		= 100;
		a		= (int)s;
		Debug.Log(a);
		
		s		= (int)s + 30;
		a		= (int)s;
		Debug.Log(a);
		
		
		
		SecFloat	sf = 0.0f;
		
		float fs	= (float)sf;
		Debug.Log(fs);

		sf	= 100.5f;
		fs	= (float)sf;
		Debug.Log(fs);
		
		sf	= (float)sf + 30.568f;
		fs	= (float)sf;
		Debug.Log(fs);
		
		
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

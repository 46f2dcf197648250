/*
 * A lazily created singleton that loads a weather prefab from Resources/weather by name, spawns
 * it, and places it at a fixed world position chosen by name.
 */
using UnityEngine;

public class WeatherManager : MonoBehaviour {
	
	Vector3 weatherPositionUp = new Vector3 (10f, 5f, -1f);
	Vector3 weatherPositionDown = new Vector3 (10f, 1f, -1f);
	
	private static WeatherManager _instance;
	
	public static WeatherManager Instance {
		// The first access creates a new GameObject that holds the instance.
		get{ if (_instance == null) {
				GameObject obj = new GameObject ("WeatherManager");
				_instance = obj.AddComponent<WeatherManager>();
			} return _instance;}
	}
	
	public void SetWeather (string weatherName) 
	{		
		// "none" means no weather effect.
		if(weatherName == "none") return;
		
		GameObject weatherObj = Resources.Load ("weather/" + weatherName , typeof (GameObject)) as GameObject;		
		GameObject go = Instantiate (weatherObj) as GameObject;
		
		// Names not listed keep the prefab's own position; each call spawns a new object, and this
		// method does not remove earlier ones.
		if (weatherName == "cloud" || weatherName == "sand") {
			go.transform.position = new Vector3 (10f, 1f, -1f);
		} else if (weatherName == "greenLeaf" || weatherName == "pinkLeaf" || weatherName == "snow") {
			go.transform.position = new Vector3 (10f, 6f, -1f);
		} else if (weatherName == "tweenkle") {
			go.transform.position = new Vector3 (10f, 4f, -1f);
		} else if (weatherName == "fire_dust") {
			go.transform.position = new Vector3 (9.94679f, 3.620496f, -0.6f);
		}
	}
	
}

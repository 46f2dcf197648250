/*
 * Relays a click to the Villiage object by sending it the message named in methodName, either at
 * once or after a trigger animation.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode()]
public class VillageClsBtn : MonoBehaviour
{
	public Villiage main;
	public string methodName;
	public Animator ani;
	bool isClick=false;

	void OnClick()
	{
		main.gameObject.SendMessage(methodName);
	}

	IEnumerator PlayButtonAni()
	{
		ani.SetTrigger("GoCls");
		ESoundManager.Instance.Play("event_9");
		yield return new WaitForSeconds(0.6f);
		ESoundManager.Instance.Play("event_35");
		GoCls();
	}

	public void GoCls()
	{
		main.gameObject.SendMessage(methodName);
	}
}

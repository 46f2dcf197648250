/*
 * One attacking unit beside the stone. AttackStone plays avatar action 8, and half a second later
 * the unit sparks and deals its damage to the stone through StoneManager. A flag guards the
 * burning effect.
 */
using UnityEngine;
using System.Collections;

public class SlaveActor : MonoBehaviour {

	public ParticleSystem burning;
	
	public StoneManager main;
	public ParticleSystem spark;
	public ParticleSystem slaveFire;

	public EAvatar ava;
	/// <summary>
	/// Spark offsets for back-row (first entry) and front-row (second entry) units, chosen by
	/// SetParticle.
	/// </summary>
	Vector3 [] particlePosition = {new Vector3(52f, 48f, -5f), new Vector3(-34f, 25f, -5f)};
	
	/// <summary>
	/// The damage is stored as SecInt and converted to and from int by the property.
	/// </summary>
	SecInt _damage;
	
	public void SetParticle (bool isBack) {
		if(isBack){
			spark.transform.localPosition = particlePosition[0];
		}else {
			spark.transform.localPosition = particlePosition[1];
		}
	}
	
	public int damage {
		get { return _damage ; }
		set { _damage = value; }
	}

	public void AttackStone ()
	{		
		ava.act (8) ;
		StartCoroutine("PlaySpark");
	}
	
	IEnumerator PlaySpark ()
	{
		yield return new WaitForSeconds(0.5f);
		spark.Play();
		main.DoDamageStone (damage);
		
		ESoundManager.Instance.Play("spark");
	}
	
	bool isBurning;
	public void OnBurning ()
	{
		// The flag stops repeated calls from restarting the particles; OffBurning stops only the
		// burning system and leaves slaveFire alone.
		if(!isBurning)
		{
			isBurning = true;
			burning.Play();
			slaveFire.Play();
		}
	}
	
	public void OffBurning ()
	{
		if(isBurning)
		{
			isBurning = false;
			burning.Stop();
		}
	}
}

/*
 * Builds and drives the units attacking the stone. InitSlave clears earlier units. SetSlave spawns
 * one SlaveActor per battle location at fixed positions, gives each an avatar and a damage value,
 * fades it in once its shadow is ready, optionally adds a friend avatar, and then starts the
 * stone's fall. AttackSlave calls units in turn. While the game is not paused, Update shows the
 * friend's talk box at random intervals, and FriendAttack hits the stone for friendDamage with
 * extra screen effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlaveManager : MonoBehaviour {
	
	public StoneManager main;
	
	private bool isGamePause
	{
		get{ return main.isGamePause; }
	}
	
	public Transform SlaveParent;
	public Transform friendPosition;
	
	public List<SlaveActor> slaves;

	private int slaveIndex;
	/// <summary>
	/// Six spawn points indexed by location order, so at most six locations are expected; the first
	/// three are back row.
	/// </summary>
	Vector3 [] slavePosions = {new Vector3(-110f,-130f,-6), new Vector3(-168f, -65.6f,-5), new Vector3(-179.5f, 17f, -4), new Vector3(204f,7.3f,-2), new Vector3(174.5f,110.2f,-1), new Vector3(85f,163.3f, 0)};
	
	IAvatar friendAvatar;
	bool isFriend;
	
	public ETweenBox talkBox;
	
	SecInt _friendDamage = 1500;

	/// <summary>
	/// The full 1500 applies only when friend data exists and isRecommendFriend is 0; otherwise
	/// integer halving gives 750.
	/// </summary>
	public int friendDamage
	{
		get{ 
			if (GlobalPlacement.Instance().friendData!=null && GlobalPlacement.Instance ().friendData.isRecommendFriend == 0) {
				return _friendDamage;
			}else{
				return _friendDamage / 2;
			}
		} 
	}
	
	public void InitSlave ()
	{
		slaveIndex = 0;
		slaves = new List<SlaveActor>();

		foreach(Transform t in SlaveParent){
			Destroy(t.gameObject);
		}
	}
	
	public void SetSlave ()
	{
		slaves = new List<SlaveActor>();
		List<BattleLocationInfo> info = GlobalPlacement.Instance().GetLocations();
		
		bool isBack = true;
		int count = 0;
		
		GameObject obj = (GameObject)Resources.Load("UI_LV1/slaveActor");
		foreach (BattleLocationInfo loc in info) {
			
			// Locations 0 to 2 face back. From the fourth on (count 3), isBack turns false and
			// stays false.
			if (count > 2) {
				isBack = false;
			}
			
			GameObject slave = (GameObject)Instantiate(obj);
			slave.transform.parent = SlaveParent;
			slave.transform.localPosition = slavePosions[count];
			slave.transform.localScale = Vector3.one;
			SlaveActor p = slave.GetComponent<SlaveActor>();
			p.main = main;
			
			p.SetParticle(isBack);
			
			// Heroes deal a flat 6 damage per hit; other units deal their form's grade as damage.
			if (loc.dataHero != null) {
								
				IAvatar ava = AvatarUtil.MakeAvatar(loc.dataHero.mForm.avaid, p.transform, isBack);
				p.ava = (EAvatar)ava;
				p.damage = 6;
			}else{				
				
				IAvatar ava = AvatarUtil.MakeAvatar(loc.dataMer.mForm.avaid, p.transform, isBack);
				p.ava = (EAvatar)ava;
				p.damage = loc.dataMer.mForm.grade;
			}
			
			// The avatar starts invisible until MakeShadow fades it in.
			p.ava.mSpr.alpha = 0f;
			// A coroutine started by name takes a single argument, so the avatar and its parent
			// are packed into one array.
			StartCoroutine("MakeShadow", new object [2] {p.ava , p.transform});
			
			slaves.Add(p);
			
			count++;
		}
		
		if(GlobalPlacement.Instance().friendData != null)
		{
			Debug.Log("friend set");
			IAvatar friend = AvatarUtil.MakeAvatar(GlobalPlacement.Instance().friendData.mForm.avaid, friendPosition, false);
			StartCoroutine("MakeShadow", new object [2] {friend , friendPosition});
			friendAvatar = friend;
			isFriend = true;
		}
		
		main.screenEffManager.PlayStoneFall ();
	}
	
	IEnumerator MakeShadow (object [] temp)
	{
		EAvatar ava = (EAvatar)temp[0];
		Transform parent = (Transform)temp[1];
		
		// Waits frame by frame until the avatar has loaded, because the shadow needs its atlas.
		while(!ava.isDone){
			yield return new WaitForSeconds(0);
		}
		
		GameObject shadow = new GameObject( "shadow" );
		UISprite sp = (UISprite)shadow.AddComponent<UISprite>();
		sp.transform.parent = parent;
		sp.transform.localPosition = Vector3.zero;
		sp.atlas = ava.mSpr.atlas;
		sp.spriteName = "chara_shadow";
		// Depth -1 draws the shadow behind the avatar.
		sp.depth = -1;
		sp.MakePixelPerfect();
		
		TweenAlpha.Begin(ava.mSpr.gameObject, 1f, 1f);
		
	}

	public void AttackSlave ()
	{
		// Wraps around: with four units, calls hit 0, 1, 2, 3, 0 and so on; an empty list throws
		// on the index.
		if (slaveIndex >= slaves.Count) {
			slaveIndex = 0;
		}
		slaves[slaveIndex].AttackStone ();
		
		slaveIndex++;
	}
	
	/// <summary>
	/// The first talk box appears after 35 s; later gaps are random.
	/// </summary>
	float friendTime = 0f;
	float friendLimit = 35f;
	
	void Update () 
	{
		if(isGamePause) return;
		
		if(isFriend){
			CalculateFriendTime ();
		}
	}
		
	void CalculateFriendTime ()
	{
		friendTime += Time.deltaTime;
		
		if(friendTime >= friendLimit){
			friendTime = 0f;
			// Random.Range with int arguments excludes the maximum, giving a whole number of
			// seconds from 15 to 39.
			friendLimit = Random.Range(15, 40);
			talkBox.gameObject.SetActive (true);
			talkBox.Run ();
			talkBox.onComplete = delegate (ETweenBox ETweenBox) {
				talkBox.gameObject.SetActive (false);				
			};
		}
	}
	
	public void FriendAttack ()
	{
		if(!isFriend)return;		
		
		talkBox.gameObject.SetActive(false);
		
		friendAvatar.act(8) ;				
		// The friend dashes to a fixed point in 0.2 s; DoDamage moves it back 1.5 s after its hit,
		// over 0.1 s.
		TweenPosition tw = TweenPosition.Begin(friendPosition.gameObject, 0.2f, new Vector3(136f, -34.6f, 0f));
		tw.delay = 0;
		StartCoroutine("DoDamage");
	}
	
	IEnumerator DoDamage ()
	{
		yield return new WaitForSeconds(0.5f);
		// The hit lands 0.5 s after the attack starts, the same delay as a unit's spark.
		main.DoDamageStone (friendDamage);
		main.screenEffManager.PlayShakeScreen ();
		main.screenEffManager.PlayStonePieceParticle();
		
		TweenPosition tw2 =	TweenPosition.Begin(friendPosition.gameObject, 0.1f, Vector3.zero);
		tw2.delay = 1.5f;
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NGUI4ZENRERO;

/// <summary>
/// A fighter's figure drawn frame by frame with one sprite (mSpr, on the avatar's own object, so
/// the object's scale is the frame's pixel size) from the avatar's atlas.
/// Each avatar id has its art in the downloaded bundle "Avatar/source/{avaid}.png": the texture
/// {avaid} and the text json_{avaid}, the sprite sheet and animation data NGUIJson reads (the same
/// pair the tool version, EAvatar4Tool, reads from files). Atlases and action lists are kept per
/// avatar id for the whole scene (atlases, actions) until ResetAvatarData; makeAtlasFromList
/// loads a list of them ahead, as the battle does before it starts.
/// The animation data ("data") is a list of actions, indexed by the action ids (ACT_STAY ...).
/// An action is a list of frames, or a table with that list under "frames"; a frame is a sprite
/// name, or a table with "name", "delay" (seconds the frame shows, 0.1 when not given) and
/// "trigger" (an event handed to the actor, e.g. the moment a blow lands, when the frame shows).
/// The base action loops; any other action plays once and then the base action resumes and
/// onActFinished is called; ACT_DIE stays on its last frame. An action with no frames ends at
/// the next frame.
/// </summary>
public class EAvatar : MonoBehaviour, IAvatar
{
	public delegate void avatarMaked();

	public const string BUNDLE_PATH = "Avatar/source/";
	public const string BUNDLE_EXT = ".png";
	public const string JSON_PREFIX = "json_";
	private const float FRAME_DELAY = 0.1f;

	public UISprite mSpr;

	/// <summary>Called once when makeAvatar has the art in place (isDone).</summary>
	public avatarMaked onAvatarMaked;

	[HideInInspector]
	public bool isDone;

	// avatar id -> UIAtlas, and avatar id -> ArrayList of actions, shared by every avatar.
	protected static Hashtable atlases = new Hashtable();
	protected static Hashtable actions = new Hashtable();
	// avatar id -> the MonoBehaviour whose coroutine loads its art now.
	private static Hashtable loading = new Hashtable();

	private string _avaid;
	private ArrayList _aniData = new ArrayList();
	private int _baseAct;
	private int _currentAct;
	private int _frame;
	private float _frameTime;
	private bool _holding;
	private bool _paused;
	private bool _isBack;
	private bool _mouseEnabled = true;
	private BoxCollider _collider;

	private IActor.actFinished _onActFinished;
	private avatarTouchEvent _onTouchEvent;
	private EActor _actor;

	#region action ids

	public int ACT_STAY { get { return 0; } }
	public int ACT_TIRED { get { return 1; } }
	public int ACT_DAMAGED { get { return 2; } }
	public int ACT_ATTACK { get { return 3; } }
	public int ACT_SKILL { get { return 4; } }
	public int ACT_DIE { get { return 5; } }

	#endregion

	#region properties

	/// <summary>
	/// Setting it while the old base action plays switches to the new one at once.
	/// </summary>
	public int baseAct
	{
		get { return _baseAct; }
		set
		{
			bool inBase = _currentAct == _baseAct && !_holding;
			_baseAct = value;
			if (inBase && _currentAct != value)
			{
				act(value);
			}
		}
	}

	public int currentActNo
	{
		get { return _currentAct; }
	}

	public IActor.actFinished onActFinished
	{
		get { return _onActFinished; }
		set { _onActFinished = value; }
	}

	public avatarTouchEvent onTouchEvent
	{
		get { return _onTouchEvent; }
		set { _onTouchEvent = value; }
	}

	public EActor actor
	{
		get { return _actor; }
		set { _actor = value; }
	}

	public float alpha
	{
		get { return sprite.alpha; }
		set { sprite.alpha = value; }
	}

	/// <summary>An avatar seen from the back faces the other way: its frames are mirrored.</summary>
	public bool isBack
	{
		get { return _isBack; }
		set
		{
			_isBack = value;
			applyFacing();
		}
	}

	#endregion

	#region builtin method

	void Awake()
	{
		mSpr = sprite;
		_baseAct = ACT_STAY;
		_currentAct = _baseAct;
	}

	/// <summary>
	/// Moves the current action on by the frame time; nothing plays before the art is in place or
	/// while paused.
	/// </summary>
	void Update()
	{
		if (!isDone || _paused || _holding)
		{
			return;
		}

		ArrayList frames = getFrames(_currentAct);
		if (frames.Count == 0)
		{
			if (_currentAct != _baseAct)
			{
				endAct();
			}
			return;
		}

		_frameTime += Time.deltaTime;
		float delay = getDelay(frames[_frame]);
		while (_frameTime >= delay)
		{
			_frameTime -= delay;
			if (_frame + 1 < frames.Count)
			{
				_frame++;
			}
			else if (_currentAct == _baseAct)
			{
				_frame = 0;
			}
			else
			{
				endAct();
				return;
			}
			showFrame(frames[_frame]);
			delay = getDelay(frames[_frame]);
			if (delay <= 0f)
			{
				break;
			}
		}
	}

	/// <summary>A tap on the avatar goes to whoever listens (the battle's click manager).</summary>
	public void OnClick()
	{
		if (_onTouchEvent != null)
		{
			_onTouchEvent(this);
		}
	}

	#endregion

	#region public method

	/// <summary>
	/// Shows the avatar of that id: at once when its art is loaded, else when the load ends;
	/// isDone tells which, and onAvatarMaked is called when it is in place.
	/// </summary>
	public void makeAvatar(string avaid)
	{
		_avaid = avaid;
		isDone = false;
		if (atlases.ContainsKey(avaid))
		{
			applyAvatar(avaid);
		}
		else
		{
			StartCoroutine(loadAvatar(avaid));
		}
	}

	/// <summary>
	/// The avatar of the village: made as any other, and once in place its shadow is drawn with
	/// the shadow sprite of the same atlas.
	/// </summary>
	public void makeVillageAvatar(string avaid, GameObject shadow)
	{
		avatarMaked before = onAvatarMaked;
		onAvatarMaked = delegate() {
			if (shadow != null)
			{
				UISprite sp = shadow.GetComponent<UISprite>();
				if (sp == null)
				{
					sp = shadow.AddComponent<UISprite>();
				}
				sp.atlas = mSpr.atlas;
				sp.spriteName = "chara_shadow";
				sp.depth = mSpr.depth - 1;
				sp.MakePixelPerfect();
			}
			if (before != null)
			{
				before();
			}
		};
		makeAvatar(avaid);
	}

	/// <summary>
	/// Plays the action of that id from its first frame. The base action loops; another one ends
	/// with onActFinished.
	/// </summary>
	public void act(int actNo)
	{
		_currentAct = actNo;
		_frame = 0;
		_frameTime = 0f;
		_holding = false;
		ArrayList frames = getFrames(actNo);
		if (isDone && frames.Count > 0)
		{
			showFrame(frames[0]);
		}
	}

	public void setAniData(ArrayList aniData)
	{
		_aniData = aniData != null ? aniData : new ArrayList();
		act(_currentAct);
	}

	public void ChangeAvatarColor(Color color)
	{
		sprite.color = color;
	}

	public void PauseAvatar(bool pause)
	{
		_paused = pause;
	}

	/// <summary>Whether the avatar takes taps (its collider is on).</summary>
	public void SetMoudeEnabeld(bool enabled)
	{
		_mouseEnabled = enabled;
		if (_collider != null)
		{
			_collider.enabled = enabled;
		}
	}

	GameObject IAvatar.GameObject()
	{
		return gameObject;
	}

	Transform IAvatar.Transform()
	{
		return transform;
	}

	#endregion

	#region static method

	/// <summary>
	/// Forgets every loaded avatar art (each scene that shows avatars starts with it).
	/// </summary>
	public static void ResetAvatarData()
	{
		foreach (object at in atlases.Values)
		{
			UIAtlas atlas = at as UIAtlas;
			if (atlas != null)
			{
				Destroy(atlas.gameObject);
			}
		}
		atlases.Clear();
		actions.Clear();
		loading.Clear();
	}

	/// <summary>
	/// Starts loading, on the owner, the art of every avatar of the list not loaded yet; it does
	/// not wait for the loads (checkCompleteLoad tells when they are done).
	/// </summary>
	public static IEnumerator makeAtlasFromList(MonoBehaviour owner, List<string> avaids)
	{
		foreach (string avaid in avaids)
		{
			if (string.IsNullOrEmpty(avaid) || atlases.ContainsKey(avaid) || isLoading(avaid))
			{
				continue;
			}
			loading[avaid] = owner;
			owner.StartCoroutine(makeAtlas(owner, avaid));
		}
		yield return null;
	}

	/// <summary>Whether the art of every avatar of the list is loaded.</summary>
	public static bool checkCompleteLoad(List<string> avaids)
	{
		foreach (string avaid in avaids)
		{
			if (!string.IsNullOrEmpty(avaid) && !atlases.ContainsKey(avaid))
			{
				return false;
			}
		}
		return true;
	}

	#endregion

	#region private method

	/// <summary>The avatar's sprite: the one on its object, which it gets when it has none.</summary>
	private UISprite sprite
	{
		get
		{
			if (mSpr == null)
			{
				mSpr = GetComponent<UISprite>();
				if (mSpr == null)
				{
					mSpr = gameObject.AddComponent<UISprite>();
				}
			}
			return mSpr;
		}
	}

	/// <summary>
	/// Loads one avatar's art into atlases and actions. An avatar with no art (no bundle, or
	/// nothing in it) gets an atlas with no sprites and no actions, so that waiting for it ends.
	/// </summary>
	private static IEnumerator makeAtlas(MonoBehaviour owner, string avaid)
	{
		loading[avaid] = owner;

		GameObject go = new GameObject("atlas_" + avaid);
		DontDestroyOnLoad(go);
		go.SetActive(false);
		UIAtlas at = go.AddComponent<UIAtlas>();
		at.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));

		ABManager.AssetLoader loader = ABManager.ABManager.Instans.GetLoader();
		yield return owner.StartCoroutine(loader.LoadAsset(BUNDLE_PATH + avaid, BUNDLE_EXT));

		ArrayList aniArr = null;
		if (loader.error == null)
		{
			at.spriteMaterial.SetTexture("_MainTex", loader.ExtracT<Texture2D>(avaid));
			TextAsset json = loader.ExtracT<TextAsset>(JSON_PREFIX + avaid);
			if (json != null)
			{
				Hashtable aniData = NGUIJson.LoadSpriteData(at, json.text);
				aniArr = aniData["data"] as ArrayList;
			}
		}
		loader.Unload();

		atlases[avaid] = at;
		actions[avaid] = aniArr != null ? aniArr : new ArrayList();
		loading.Remove(avaid);
	}

	/// <summary>
	/// Waits for a load of the same art already running, or runs one, then shows the avatar if it
	/// has not been given another id meanwhile.
	/// </summary>
	private IEnumerator loadAvatar(string avaid)
	{
		while (isLoading(avaid))
		{
			yield return null;
		}
		if (!atlases.ContainsKey(avaid))
		{
			yield return StartCoroutine(makeAtlas(this, avaid));
		}
		if (_avaid == avaid && atlases.ContainsKey(avaid))
		{
			applyAvatar(avaid);
		}
	}

	/// <summary>
	/// Whether a load of that art is running: one whose owner was destroyed (with its scene) has
	/// stopped.
	/// </summary>
	private static bool isLoading(string avaid)
	{
		MonoBehaviour owner = loading[avaid] as MonoBehaviour;
		return owner != null;
	}

	private void applyAvatar(string avaid)
	{
		sprite.atlas = atlases[avaid] as UIAtlas;
		isDone = true;
		setAniData(actions[avaid] as ArrayList);
		applyFacing();

		_collider = NGUITools.AddWidgetCollider(gameObject);
		if (_collider != null)
		{
			_collider.enabled = _mouseEnabled;
		}

		if (onAvatarMaked != null)
		{
			avatarMaked fn = onAvatarMaked;
			onAvatarMaked = null;
			fn();
		}
	}

	/// <summary>
	/// A one-shot action is over: the base action resumes (ACT_DIE stays on its last frame) and
	/// the finish callback, set for this action, is called once.
	/// </summary>
	private void endAct()
	{
		if (_currentAct == ACT_DIE)
		{
			_holding = true;
		}
		else
		{
			act(_baseAct);
		}

		IActor.actFinished fn = _onActFinished;
		_onActFinished = null;
		if (fn != null)
		{
			fn();
		}
	}

	private ArrayList getFrames(int actNo)
	{
		if (_aniData == null || actNo < 0 || actNo >= _aniData.Count)
		{
			return new ArrayList();
		}
		object action = _aniData[actNo];
		if (action is Hashtable)
		{
			action = ((Hashtable)action)["frames"];
		}
		ArrayList frames = action as ArrayList;
		return frames != null ? frames : new ArrayList();
	}

	private static float getDelay(object frame)
	{
		Hashtable table = frame as Hashtable;
		if (table != null && table["delay"] is double)
		{
			return (float)(double)table["delay"];
		}
		return FRAME_DELAY;
	}

	private void showFrame(object frame)
	{
		string name = frame as string;
		string trigger = null;
		Hashtable table = frame as Hashtable;
		if (table != null)
		{
			name = table["name"] as string;
			trigger = table["trigger"] as string;
		}

		if (!string.IsNullOrEmpty(name))
		{
			sprite.spriteName = name;
			sprite.MakePixelPerfect();
			applyFacing();
		}

		if (!string.IsNullOrEmpty(trigger) && _actor != null)
		{
			_actor.OnTrigger(trigger, transform);
		}
	}

	private void applyFacing()
	{
		Vector3 scale = transform.localScale;
		float x = Mathf.Abs(scale.x);
		transform.localScale = new Vector3(_isBack ? -x : x, scale.y, scale.z);
	}

	#endregion
}

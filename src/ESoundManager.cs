/*
 * Plays sound effects and background music through one persistent AudioSource. Clips are looked up
 * by id in a cache, then in Resources under 'sound/', then in an asset bundle, and are cached once
 * found. Effects play as one-shots over the looping music clip. Music and effects each have an
 * on/off flag, read from PlayerPrefs at startup and changed through SetBgm and SetSound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ESoundManager : MonoBehaviour
{
	private const string PATH = "sound/";
    private static ESoundManager _instance = null;
	private AudioSource audioEff;
	private string curremtBgm = string.Empty;
	
	private bool bgm = true;
	private bool sound = true;

	private Dictionary<string, AudioClip> _list = new Dictionary<string, AudioClip>();

	/// <summary>
	/// Reuses an existing object named 'SoundManager' if there is one and takes its ESoundManager
	/// component, which is null if that object has none.
	/// </summary>
	public static ESoundManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = GameObject.Find("SoundManager");
				if (go == null)
				{
					go = new GameObject("SoundManager");
					_instance = go.AddComponent<ESoundManager>();
				}
				else
				{
					_instance = go.GetComponent<ESoundManager>();
				}
			}
			
			return _instance;
		}
	}
	
	void Awake()
	{
		if(_instance == null)
		{
			DontDestroyOnLoad(this.gameObject);
			audioEff = this.gameObject.AddComponent<AudioSource>();
			
			audioEff.playOnAwake = false;
			audioEff.loop = true;
			this.gameObject.AddComponent<AudioListener>();
			
			
			// A stored value of 0, or no stored value at all since GetInt then returns 0, means
			// the setting is on.
			bgm = (PlayerPrefs.GetInt(PlayerPrefsString.GetBGM()) == 0);
			sound = (PlayerPrefs.GetInt(PlayerPrefsString.GetSound()) == 0);
		}
		else
		{
			Debug.LogWarning("error");
			Destroy(this);
		}
	}

	public AudioSource GetAudioSource()
	{
		return audioEff;
	}

	/// <summary>
	/// The one AudioSource carries both music and effects, so this volume applies to both.
	/// </summary>
	public void SetVolume(float value)
	{
		audioEff.volume = value;
	}

	public void Play(string id)
	{
		if(!sound)
			return;

		StartCoroutine(GetAudioClip(id, false));
	}
	
	/// <summary>
	/// Returns early only when the same id is already loaded; StopBgm clears the clip, so the same
	/// id then loads again. With music turned off the clip is still assigned, ready for
	/// SetBgm(true).
	/// </summary>
	public void PlayBgm(string id) 
	{
		if(curremtBgm == id && audioEff.clip != null)
			return;

		curremtBgm = id;
		StartCoroutine(GetAudioClip(id, true));
	}
	
	public void StopBgm()
	{
		audioEff.Stop();
		audioEff.clip = null;
	}
	
	public void SetBgm(bool on)
	{
		bgm = on;
		// Restarts whatever clip is assigned, which may be none after StopBgm.
		if(on)
		{
			audioEff.Play();
		}
		else
		{
			audioEff.Stop();
		}
	}
	
	public void SetSound(bool on)
	{
		sound = on;
	}
	
	/// <summary>
	/// Clears only the cache; a clip already assigned to the AudioSource keeps playing.
	/// </summary>
	public void UnLoadMemory()
	{
		_list.Clear();
	}
	
	private IEnumerator GetAudioClip(string id, bool isBGM)
	{
		if(id == string.Empty)
			yield break;
		
		AudioClip audioClip = null;
		
		if(!_list.ContainsKey(id))
		{
            audioClip = Resources.Load(PATH + id, typeof(AudioClip)) as AudioClip;

            if (audioClip == null)
            {
                ABManager.AssetLoader loader = ABManager.ABManager.Instans.GetLoader();

                // The bundle is tried only when Resources has no clip, and Resources is tried once
                // more if extraction from the bundle yields nothing.
                yield return StartCoroutine(loader.LoadAsset(PATH + id, ".ogg"));
                while (loader.isDone == false)
                {
                    yield return new WaitForSeconds(0.0f);
                }

                audioClip = loader.ExtracT<AudioClip>(id);
                loader.Unload();

                if (null == audioClip)
                {
                    audioClip = Resources.Load(PATH + id, typeof(AudioClip)) as AudioClip;
                }
            }
            if (null != audioClip)
            {
                // Another coroutine may have cached the same id while this one waited on the
                // bundle. The key is therefore checked again before Add, which would throw on a
                // duplicate.
                if (!_list.ContainsKey(id))
                {
                    _list.Add(id, audioClip);
                }
            }
            else
            {
                Debug.Log("Not Exist AudioClip...id:" + id);
            }
        }
        else
        {
            audioClip = _list[id];
        }

		if(null == audioClip)
		{
			Debug.LogWarning("AudioClip[" + id + "] is null !!");
			yield break;
		}


        // Effects use PlayOneShot, so they neither replace the music clip nor loop.
        if (!isBGM)
        {
            audioEff.PlayOneShot(audioClip);
        }
		else
		{
			audioEff.clip = audioClip;
			if(bgm)
				audioEff.Play();
		}
    }

    public void PlayStreamingVideo(string path)
    {
        StartCoroutine(_PlayStreamingVideo(path)); 
    }

    /// <summary>
    /// After starting the movie, it waits for the end of the frame and then 2 more seconds before
    /// the final log line.
    /// </summary>
    private IEnumerator _PlayStreamingVideo(string path)
    {
        Debug.Log("PlayStreamingVideo !!!");
        Handheld.PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);

        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(2.0f);

        Debug.Log("Video playback completed.");
    }
}

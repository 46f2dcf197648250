/*
 * Loads a cutscene prefab from Resources for a data record, instantiates it under the UI root just
 * in front of the active panels, fades it in and then calls its Play. The fade-in uses either a
 * bloom post effect on the UI camera with a background music volume ramp, or an alpha tween on the
 * prefab's panel. End fades the cutscene out and Skip stops it at once; both restore music volume
 * and call the end delegate. targetCutscene marks the one cutscene in progress, and m_endDelegate
 * is called once and then cleared.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class CutSceneManager : MonoBehaviour {
	
	public delegate void CutSceneDelegate();
	
	//싱글턴
	public static CutSceneManager instance;
	
	/// <summary>
	/// The data record's resName fills the placeholder to form the Resources path.
	/// </summary>
	private const string CUT_SCENE_DIR = "cutscenes/{0}";
	private const string CUT_SCENE_NAME = "cs_{0}_{1}_{2}_{3}";
	
	/// <summary>
	/// Both durations are in seconds and drive both the WaitForSeconds calls and the tweens.
	/// </summary>
	private float fxInDuration = 1;
	private float fxOutDuration = 2;
	
	//컷씬 이펙트 사용여부
	//카툰렌더와 같은 환경에서 플레이할때 사용
	private bool usePostProcess = true;	
	/// <summary>
	/// Scales the bloom effect's returned time into the wait before Play; if the effect returns 2
	/// seconds, the cutscene starts after 0.5 seconds.
	/// </summary>
	private float InnerFXDelayPercentage = 0.25f;
	
	//외부 위임 함수
	public CutSceneDelegate	m_endDelegate;
	
	//타겟 컷씬 객체
	public CutScene targetCutscene;
	
	//포스트 이펙트
	private CSVignetting postfx_vignetting;		
	private CSBloomAndLensFlares postfx_bloomAndLensFlares;	
	
	//싱글턴 Awake 초기화
	void Awake()
	{
		// The most recent Awake overwrites the shared reference.
		instance = this;
	}
	
	public void Begin(DataFormCutscene dataFormCutscene, CutSceneDelegate del)
	{
		// A null delegate keeps whatever end delegate is already stored.
		if(del != null)
			m_endDelegate = del;
			
		Begin(dataFormCutscene);
	}
	
	public GameObject GetCutSceneGo(DataFormCutscene dataFormCutscene)
	{
		//경로 설정
		string path = string.Format(CUT_SCENE_DIR, dataFormCutscene.resName);
		GameObject go = (GameObject)Resources.Load(path);
		
		return go;
	}
		
	void Begin(DataFormCutscene dataFormCutscene)
	{
		// Only one cutscene can run at a time; the reference is set further down and cleared on
		// finish.
		if(targetCutscene != null)
		{
			Debug.LogWarning("Already exist playing cutScene movie");
			return;
		}
		
		if(dataFormCutscene != null)
		{
			//Resource에서 프리팹을 가져옴
			UIRoot uiRoot = GetUIRoot();
			
			GameObject go = InstantiateGameObject(GetCutSceneGo(dataFormCutscene), uiRoot.transform);
			if(go != null)
			{		
				Vector3 pos = go.transform.position;
				// Places the cutscene one unit below the largest panel z; with active panels at
				// -10 and -3 the maximum stays 0, so z becomes -1.
				pos.z = GetTopMenuZ() - 1;
				go.transform.position = pos;
				
				//컷씬정보 가져와서 던져줌
				CutScene cutscene = go.GetComponent<CutScene>();
				
				//에러처리
				if(cutscene == null)
				{
					Debug.LogWarning("Component data does not exist. check the prefab");
					// The reference is left null here, so a later Begin is still accepted.
					Destroy(go);					
					return;
				}
				
				targetCutscene = cutscene;
				targetCutscene.usePostProcess = usePostProcess;
				targetCutscene.dataFormCutscene = dataFormCutscene;
				
				//나타나는 효과
				BeginFX(go);
			}
			else
			{
				Debug.LogWarning("prefab data does not exist. check the resources folder");
			}
		}
		else
		{
			// With no data, the caller's continuation runs straight away instead of waiting for a
			// cutscene.
			if(m_endDelegate != null)
			{
				m_endDelegate();
				m_endDelegate = null;
			}
		}
	}
	
	
	//복합 동작 종료 : 효과 + 사라짐
	public void End(GameObject targetGo)
	{
		EndFX(targetGo);
	}
	
	//동작 스킵 : 모든 동작 삭제
	public void Skip(GameObject targetGo)
	{		
		// iTween.Stop halts every tween, including the volume ramp, before the volume is reset to
		// full.
		iTween.Stop();
		ESoundManager.Instance.StopBgm();
		ESoundManager.Instance.SetVolume(1f);
		
		if(targetCutscene != null && !targetCutscene.usePostProcess)
		{
			targetCutscene = null;
			Destroy(targetGo);
		}
		
		if(m_endDelegate != null)
		{
			m_endDelegate();
			m_endDelegate = null;
		}		
	}
	
	void BeginFX(GameObject targetGo)
	{
		StartCoroutine(PanelInFX(targetGo));
	}
	
	void EndFX(GameObject targetGo)
	{
		StartCoroutine(PanelOutFX(targetGo));
	}
	
	IEnumerator PanelInFX(GameObject targetGo)
	{
		UIRoot uiRoot = GetUIRoot();
		UICamera cam = UICamera.FindCameraForLayer(uiRoot.gameObject.layer);
		
		ESoundManager.Instance.StopBgm();
		ESoundManager.Instance.PlayBgm(targetCutscene.dataFormCutscene.bgmName);
		
		if(targetCutscene != null)
		{
			if(targetCutscene.usePostProcess)
			{
				// An invalue of 0 makes the bloom call return 0, so the cutscene plays at once and
				// the ramp lasts only fxInDuration.
				float fxDelay = AddBloomAndLensFlaresPFX(cam.gameObject, targetCutscene.dataFormCutscene.invalue, true, (iTween.EaseType)targetCutscene.dataFormCutscene.easetype_in) * InnerFXDelayPercentage;
				
				//볼륨 조절
				//lerp값을 계산
				iTween.ValueTo(gameObject, iTween.Hash( "from", 0f, "to", 1f, "time", fxInDuration + fxDelay, "onupdate", "volumeChange" ));
				
				// The volume ramp calls volumeChange by name on each update, rising from 0 to 1
				// over fxInDuration plus the delay.
				yield return new WaitForSeconds(fxDelay);	
			}
			else
			{
				UIPanel panel = targetGo.GetComponent<UIPanel>();
				// The panel starts almost transparent and reaches full alpha just as the wait ends
				// and Play is called.
				panel.alpha = .1f;
				
				TweenAlpha.Begin(targetGo, fxInDuration, 1.0f);
				
				yield return new WaitForSeconds(fxInDuration);
			}
			
			targetCutscene.Play();
		}
		else
		{
			if(m_endDelegate != null)
			{
				m_endDelegate();
				m_endDelegate = null;
			}
		}
	}
	
	/// <summary>
	/// Reached only through iTween's onupdate string, so renaming it breaks the volume ramp.
	/// </summary>
	void volumeChange(float value){
		ESoundManager.Instance.SetVolume(value);
	}
	
	IEnumerator PanelOutFX(GameObject targetGo)
	{
		UIRoot uiRoot = GetUIRoot();
		UICamera cam = UICamera.FindCameraForLayer(uiRoot.gameObject.layer);
		
		// In the alpha path the delegate runs after 2 + 2 = 4 seconds; with post effects it runs
		// after 2 + fxDelay + 2 seconds.
		yield return new WaitForSeconds(fxOutDuration);
		
		if(targetCutscene != null)
		{
			if(targetCutscene.usePostProcess)
			{
				// Unlike the fade-in, the out path waits the effect's full returned time.
				float fxDelay = AddBloomAndLensFlaresPFX(cam.gameObject, targetCutscene.dataFormCutscene.outvalue, false, (iTween.EaseType)targetCutscene.dataFormCutscene.easetype_out);
				iTween.ValueTo(gameObject, iTween.Hash( "from", 1f, "to", 0f, "time", fxOutDuration + fxDelay, "onupdate", "volumeChange" ));
				
				yield return new WaitForSeconds(fxDelay);	
			}
			else
			{
				TweenAlpha.Begin(targetGo, fxOutDuration, 0.0f);
			}
		}
		
		yield return new WaitForSeconds(fxOutDuration);
		
		iTween.Stop();
		ESoundManager.Instance.StopBgm();
		ESoundManager.Instance.SetVolume(1f);
		
		// The end delegate runs before the cutscene object is destroyed.
		if(m_endDelegate != null)
		{
			m_endDelegate();
			m_endDelegate = null;
		}
		
		if(targetCutscene != null && !targetCutscene.usePostProcess)
		{
			targetCutscene = null;
			Destroy(targetGo);
		}
	}
	
	
	/// <summary>
	/// The component is added and played only once; later calls return 0 while it exists.
	/// </summary>
	float AddVignettingPFX(GameObject go=null)
	{
		UIRoot uiRoot = GetUIRoot();
		UICamera cam = UICamera.FindCameraForLayer(uiRoot.gameObject.layer);
		
		if(go == null)
			go = cam.gameObject;
		
		if(postfx_vignetting == null)
		{
			postfx_vignetting = go.AddComponent<CSVignetting>();			
			float wait = postfx_vignetting.Play(-40f);			
			return wait;
		}
		return 0;
	}
	
	float AddBloomAndLensFlaresPFX(GameObject go, float val, bool isIn, iTween.EaseType easetype)
	{
		UIRoot uiRoot = GetUIRoot();
		UICamera cam = UICamera.FindCameraForLayer(uiRoot.gameObject.layer);
		
		if(go == null)
			go = cam.gameObject;
		
		// A value of 0 adds no effect and asks for no wait; an existing component is reused for
		// each later call.
		if(val != 0)
		{
			if(postfx_bloomAndLensFlares == null )
			{
				postfx_bloomAndLensFlares = go.AddComponent<CSBloomAndLensFlares>();
			}
			
			float wait = postfx_bloomAndLensFlares.Play(val, isIn, easetype);
			
			return wait;
		}
		return 0;
	}
	
	void RemovePostProcessFX()
	{		
		if(postfx_bloomAndLensFlares != null)
			Destroy(postfx_bloomAndLensFlares);
			
		if(postfx_vignetting!=null)
			Destroy(postfx_vignetting);
	}
	
	public UIRoot GetUIRoot()
	{
		// Looks up the root by its exact name first and falls back to any UIRoot in the scene.
		GameObject uiRootGo = GameObject.Find("UI Root (2D)");
		UIRoot uiRoot = null;
		if(uiRootGo != null)
		{
			uiRoot = uiRootGo.GetComponent<UIRoot>();
		}
		else
		{
			uiRoot = FindObjectOfType(typeof(UIRoot)) as UIRoot;
		}	
		return uiRoot;
	}
	
	public float GetTopMenuZ()
	{
		float z = 0f;
		// Unlike GetUIRoot, this finds any UIRoot, and the result never drops below 0.
		UIRoot uiRoot = FindObjectOfType(typeof(UIRoot)) as UIRoot;
		UIPanel[] panels = uiRoot.GetComponentsInChildren<UIPanel>();
		foreach(UIPanel panel in panels)
		{
			// activeSelf checks only the panel's own flag, so a panel under an inactive parent
			// still counts.
			if(panel.gameObject.activeSelf)
			{
				float depth = panel.transform.position.z;
				if(depth > z )
					z = depth;
			}
		}
		return z;
	}
	
	public GameObject InstantiateGameObject(GameObject go, Transform parent = null)
	{
		GameObject newGameObject = Instantiate(go) as GameObject;
		
		if(parent != null)
		{			
			Transform transform = newGameObject.transform;
			// Reparenting keeps the world position, so the prefab's local rotation and position
			// are copied back, and the scale is reset to one.
			transform.parent = parent;
			transform.localScale = Vector3.one;
			
			transform.localRotation = go.transform.localRotation;
			transform.localPosition = go.transform.localPosition;
		}
		return newGameObject;
	}
}

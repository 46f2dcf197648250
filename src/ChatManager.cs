/*
 * Keeps one persistent chat panel alive across scenes. On its first Awake it reads the server key
 * from the 'key' text resource into ChatConnector, and Init then instantiates the 'UI/chat' prefab
 * under this object and parks it off screen. EnableChat and DisableChat show or hide the panel by
 * moving it and change its refresh interval.
 */
using UnityEngine;
using LitJson;

public class ChatManager : MonoBehaviour
{

    private static ChatManager _instance;
    private GameObject _chat;

    /// <summary>
    /// True only after Instance has created the manager; unlike Instance, calling this never
    /// creates one.
    /// </summary>
    public static bool isMakedChat()
    {
        return _instance != null;
    }

    public static ChatManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("ChatManager");
                Vector3 scale = Vector3.one;
                scale *= 0.002777778f;
                go.transform.localScale = scale;
                go.transform.position = new Vector3(0, 0, -1);
                _instance = go.AddComponent<ChatManager>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            DontDestroyOnLoad(gameObject);

            string jsonData = Resources.Load<TextAsset>("key").text;
            JsonData jd = LitJson.JsonMapper.ToObject(jsonData);
            ChatConnector.Instance.Key = (string)jd["data"]["etmServerKey"];
        }
        else
        {
            Debug.LogWarning("error");
            Destroy(this);
        }

        // Init runs here and again in Start. It does nothing until an object named 'Camera'
        // exists, and the null check on _chat keeps the prefab from being instantiated twice.
        Init();
    }

    public Chat chat
    {
        get
        {
            if(_chat != null)
                return _chat.GetComponent<Chat>();
            return null;
        }
    }

    void Start()
    {
		Init ();
	}

	public void Init()
	{
		GameObject camera = GameObject.Find ("Camera");
		if (camera == null) {
			Debug.Log("why don't camera exist?");
			return;
		}
		
        if (_chat == null)
        {
            GameObject prefab = Resources.Load("UI/chat") as GameObject;
            _chat = Instantiate(prefab) as GameObject;
            _chat.transform.parent = gameObject.transform;
            _chat.transform.localScale = Vector3.one;
            DontDestroyOnLoad(_chat);
        }

        _chat.GetComponent<Chat>().FindChatOutput();
        DisableChat();
    }

    public void EnableChat()
    {
        // _chat stays null until Init has succeeded, so calling this before then throws.
        _chat.transform.localPosition = new Vector3(0, 0, -40);
        _chat.GetComponent<Chat>().OnUpdateMessage();
        _chat.GetComponent<Chat>().CHAT_UPDATE_TIME = 5;
    }

    public void DisableChat()
    {
        if (_chat != null)
        {
            // The panel is hidden by moving it to x = int.MaxValue rather than by deactivating it,
            // and its refresh interval rises from the 5 used while shown to 10.
            _chat.transform.localPosition = new Vector3(int.MaxValue, 0, -40);
            _chat.GetComponent<Chat>().CHAT_UPDATE_TIME = 10;
        }
    }

}	// ChatManger

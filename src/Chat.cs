/*
 * Drives an in-game chat panel that polls a remote chat server and shows channel chat, notices and
 * alarms. Start restores the last regular channel and connects. Each request is a LitJson object
 * handed to ChatConnector.Instance.Query, naming one of the Result handlers as the callback.
 * Update polls chat and the notify feed every few seconds while isConnected is true, passing the
 * last received sequence numbers. Replies are stored in capped history lists and shown as NGUI
 * labels in mOutput, mNotiOutput and the top line _chatOutput. Tabs decide which history fills
 * mOutput and which channel is joined, so tab changes may trigger reconnects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class Chat : MonoBehaviour
{
	/// <summary>
	/// One stored chat line. nick stays null for system lines, which FillChatMessage uses to pick
	/// the ChatAppend overload.
	/// </summary>
	class ChatMessage
	{
		public string nick;
		public string msg;
		public Color clr = Color.white;
	}

	class NotiMessage
	{
		public int type;
		public string target;
		public string msg;
	}

	/// <summary>
	/// Values written into the "cmd" field of each request. Chat updates and notify updates share
	/// UPDATE and differ only by channel and score.
	/// </summary>
	enum ChatCmd
	{
		CONNECT = 10500,
		SEND    = 10000,
		UPDATE  = 10300,
	}

	/// <summary>
	/// MAX_NOTIFY caps the notify grid and is also the send cooldown that Update and ResultConnect
	/// add to lastSendDT.
	/// </summary>
	const int MAX_NOTIFY = 10;
	const int MAX_MESSAGE = 50;
	/// <summary>
	/// Channel sent by OnUpdateNotify to poll the notify feed instead of a chat channel.
	/// </summary>
	const int mNotifyChannelNo     = -1;
	const int mAdvertChannelNo     = 10000000;
	/// <summary>
	/// Base for guild channels, which are this plus the guild number. Channels below it are regular
	/// channels, the only ones saved to PlayerPrefs or echoed into mInputChannel.
	/// </summary>
	const int mGuildChannelNo      = 10000;

	const string			STRING_GM_NANE = "[FFFF00][GM]{0}[-]";

	/// <summary>
	/// Seconds accumulated by Update since the last poll, reset to zero on each poll.
	/// </summary>
	float				mTime = 0.0f;
	string				mChatSession;
	int					mChannelNo = 0;
	/// <summary>
	/// mChatSeq and mNotifySeq hold the last sequence ("score") received for chat and for the
	/// notify feed, sent back so the server can return only newer messages.
	/// </summary>
	int					mChatSeq = 0;
	int					mNotifySeq = 0;

	string[]			_gmList = new string[] { "GmAlpha", "GmBravo", "GmCharlie", "GmDelta", "GmEcho", "GmFoxtrot", "GmGolf", "GmHotel", "GmIndia", "GmJuliet" };

	int					_CHAT_UPDATE_TIME = 5;

	/// <summary>
	/// Poll interval in seconds, compared with mTime in Update.
	/// </summary>
	public int			CHAT_UPDATE_TIME{ set{ _CHAT_UPDATE_TIME = value;}}
	public UIInput		mInputChannel;
	public UIInput		mInputMessage;
	public new UIGrid	mOutput;
	public new UIGrid	mNotiOutput;
	public UIFont		mFont;
	public UIDraggablePanel	mDrag;
	public GameObject	btnGuildChannel;

	private UILabel		_chatOutput;

	Color				colorOrange = new Color(0.9411765f, 0.5803922f, 0.1607843f);
	Color				colorBlue = new Color(0, .5803922f, 1);

	//UI
	public delegate void displayTopMessage( string name, string msg );
	public displayTopMessage OnTopMessage;

	int					retryConnectCnt = 0;

	/// <summary>
	/// mChannelNo starts at 0 so the first OnConnect passes its same-channel check. The send and
	/// channel buttons stay disabled until ResultConnect gets status 200.
	/// </summary>
	void Start ()
	{
		mChannelNo = 0;
		int channelNo = PlayerPrefs.GetInt(PlayerPrefsString.GetLastChatCh());

		// GetInt returns 0 when nothing is stored, so a first run joins channel 1.
		if(channelNo == 0)
		{
			channelNo = 1;
		}

		mInputChannel.text = channelNo.ToString();
		sendBtn.isEnabled = false;
		channelBtn.isEnabled = false;

		OnConnect();

		ClearChatOutput();
		ClearNotiOutput();

		// _oldTabState is still 0 (NOTIFY), so UpdateChatState refills mOutput from history.
		// mChannelNo is still 0, so the ALL branch does not reconnect.
		_tabState = (int)TAB_TYPE.ALL;
		UpdateTabState();
		UpdateChatState();

		btnGuildChannel.SetActive(false);
	}

	public Color defaultColor = new Color( 216/255f, 233/255f, 238/255f );
	public Color defaultMyColor = new Color( 53/255f, 255/255f, 199/255f );
	public Color rankColor = new Color( 251/255f, 151/255f, 254/255f );

	/// <summary>
	/// SetTopMessage and SetTopNotify write to _chatOutput, so this must have found the label
	/// before they run. If no "chat_Label" object exists, _chatOutput keeps its old value.
	/// </summary>
	public void FindChatOutput() {
		GameObject chatLabel = GameObject.Find( "chat_Label" );
		
		if ( null == chatLabel ) {
			return;
		}
		
		_chatOutput = chatLabel.GetComponent<UILabel>();
	}
	
	/// <summary>
	/// Shows one line on the top label, tinted with defaultMyColor when the sender is the local
	/// player. An empty name shows msg alone. OnTopMessage is raised after the label changes.
	/// </summary>
	void SetTopMessage( string name, string msg ) {
		if ( name == GameInfo.Instance.mUserInfo.mNick ) {
			_chatOutput.color = defaultMyColor;  
		}
		else {
			_chatOutput.color = defaultColor;
		}
		
		if(name != String.Empty)
		{
			_chatOutput.text = name + ":" +msg ;	
		}
		else
		{
			_chatOutput.text = msg;
		}
		
		if ( OnTopMessage != null ) {
			OnTopMessage( name, msg );
		}
	}

	/// <summary>
	/// Same as the two-argument overload but with a caller-chosen colour and no own-nick check.
	/// </summary>
	void SetTopMessage( string name, string msg, Color color) {
		_chatOutput.color = color;
		

		if(name != String.Empty)
		{
			_chatOutput.text = name + ":" +msg ;	
		}
		else
		{
			_chatOutput.text = msg;
		}

		if ( OnTopMessage != null ) {
			OnTopMessage( name, msg );
		}
	}

	/// <summary>
	/// Type 100 is a notice shown in red. Any other type is an alarm, blue for 203 and yellow
	/// otherwise. OnTopMessage is not raised here.
	/// </summary>
	void SetTopNotify( int type, String msg ) {
		if( type == 100) {	// notify
			_chatOutput.color = Color.red;
			_chatOutput.text = DataString.Get("NOTIFY_TAG") + msg ;
		}else {	// alarm
			if (type == 203)
				_chatOutput.color = colorBlue;
			else 
				_chatOutput.color = Color.yellow;
			_chatOutput.text = DataString.Get("ALARM_TAG") + msg ;
		}
	}

	void Update () 
	{
		// While a connect is pending or has failed, nothing polls and mTime stops growing.
		if ( isConnected == false ) {
			return;
		}

		mTime += Time.deltaTime;

		if( mTime >= _CHAT_UPDATE_TIME)
		{
			mTime = 0.0f;
			OnUpdateMessage();

			// The notify feed is not polled while the current scene is "MerShop". Chat is still
			// polled there.
			if(SceneChanger.currentScene != "MerShop")
				OnUpdateNotify();
		}

		// Re-enables sending once the cooldown has passed and only on tabs that allow sending.
		// Example: a send at time 1000 re-enables the button on the first frame where the current
		// time exceeds 1010.
		if (sendBtn.isEnabled == false && lastSendDT + MAX_NOTIFY < GameInfo.Instance.GetCurrentUnixTime()) 
		{
			if (_tabState == (int)TAB_TYPE.ALL || _tabState == (int)TAB_TYPE.ADVERT || _tabState == (int)TAB_TYPE.GUILD)
			sendBtn.isEnabled = true;
		}

		// This local position means the panel is on screen, since OnClose hides it by moving it
		// far along x. While shown, the panel is pushed to the popup stack every frame.
		if (gameObject.transform.localPosition == new Vector3(0f, 0f, -40f))
		{
			ScreenLock.PushPopupStack(this);

			// Escape with an empty input closes the panel. Escape with text only clears the text,
			// so a second press is needed to close.
			if(mInputMessage.text.Length <= 0 && Input.GetKeyUp(KeyCode.Escape))
			{
				mInputMessage.text = "";
				
				OnClose();
			}
			else if(mInputMessage.text.Length > 0 && Input.GetKeyUp(KeyCode.Escape))
			{
				mInputMessage.text = "";
			}
		}
	}
	
	void connectorError (string err) {}

	// 재접속 시도
	#region

	IEnumerator RetryConnect() {
		// Counts attempts since the last non-timeout connect reply, where ResultConnect resets it.
		// The fourth call stops, shows an error and unlocks the channel button so the user can
		// retry by hand.
		retryConnectCnt++;
		if ( retryConnectCnt > 3 ) {
			ChatAppend( DataString.Get("CHAT_CANT_CONNECT2"), Color.red );
			channelBtn.isEnabled = true;
			yield break;
		}
		
		yield return new WaitForSeconds( 5.0f );
		
		// Reconnects using whatever channel is in mInputChannel.
		OnConnect();
	}

	#endregion
	// 채팅 UI 조작
	#region

	void OnClose()
	{
		GameInfo.Instance.PressedEscapeKey();

		transform.localPosition = new Vector3(2147483647f, 0f, 0);
	}

	/// <summary>
	/// Removes the oldest rows until fewer than MAX_MESSAGE remain, so the append that follows
	/// leaves at most 50. Each removed row scrolls the panel back one cellHeight so the view keeps
	/// its place.
	/// </summary>
	void UpdateChatOutput()
	{
		while( mOutput.transform.childCount >= MAX_MESSAGE)
		{
			Transform trns = mOutput.transform.GetChild(0);
			
			if(trns)
			{
				trns.parent = null;
				DestroyImmediate(trns.gameObject);
				mDrag.MoveRelative(new Vector3(0f, -mOutput.cellHeight, 0f));
			}
		}
	}

	void UpdateNotifyOutput()
	{
		while( mNotiOutput.transform.childCount >= MAX_NOTIFY)
		{
			Transform trns = mNotiOutput.transform.GetChild(0);
			
			if(trns)
			{
				trns.parent = null;
				DestroyImmediate(trns.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Picks defaultMyColor for the local player's own lines and defaultColor for everyone else.
	/// </summary>
	void ChatAppend(string name, string msg)
	{
		if ( name == GameInfo.Instance.mUserInfo.mNick ) {
			ChatAppend(name, msg, defaultMyColor);
		}else {
			ChatAppend(name ,msg, defaultColor );
		}
	}
	
	/// <summary>
	/// The name goes through ProcName first, so GM names get NGUI colour markup, which
	/// supportEncoding lets the label render. Pointing UITargetTo at the new label makes it the
	/// target of the output grid's UITargetTo.
	/// </summary>
	public void ChatAppend(string name, string msg, Color clr)
	{
		name = ProcName(name);
		UpdateChatOutput();
		
		UILabel l = NGUITools.AddWidget<UILabel>(mOutput.gameObject);
		l.supportEncoding = true;
		l.maxLineCount = 1;
		l.lineWidth = 820;
		l.text = GameInfo.GetVaildString(name + " : " + msg);
		l.color = clr;
		l.font = mFont;
		l.transform.localScale = new Vector3(22,22, 0);
		l.pivot = UIWidget.Pivot.TopLeft;
		l.gameObject.AddComponent<UIDragPanelContents>();
		NGUITools.AddWidgetCollider(l.gameObject);

		UIDragPanelContents comp = l.gameObject.GetComponent<UIDragPanelContents>();
		comp._isUsedViewHide = false;
		mOutput.Reposition();

		UITargetTo targetView = mOutput.gameObject.GetComponent<UITargetTo>();
		targetView.targetObject = l.gameObject;
	}
	
	/// <summary>
	/// Adds a notify-grid row using the same type colours as ChatAppend(int, string, string).
	/// Notices (type 100) also open PopupInfo. target is accepted but not shown.
	/// </summary>
	void NotifyAppend(int type, string target, string msg)
	{
		UpdateNotifyOutput();

		UILabel l = NGUITools.AddWidget<UILabel>(mNotiOutput.gameObject);
		if( type == 100) {	// notify
			l.text =  DataString.Get("NOTIFY_TAG") + msg;
			l.color = Color.red;	
			PopupInfo.Show(l.text);
		}
		else {		// alarm
			l.text = DataString.Get("ALARM_TAG") + msg;
			if (type == 200)
				l.color = Color.yellow;
			else if (type == 201)
				l.color = Color.green;
			else if (type == 203)
				l.color = colorBlue;
			else
				l.color = colorOrange;
		}
		l.font = mFont;
		l.transform.localScale = new Vector3(22,22, 0);
		l.pivot = UIWidget.Pivot.TopLeft;
		l.gameObject.AddComponent<UIDragPanelContents>();
		NGUITools.AddWidgetCollider(l.gameObject);
		
		UIDragPanelContents comp = l.gameObject.GetComponent<UIDragPanelContents>();
		comp._isUsedViewHide = false;
		mNotiOutput.Reposition();
		
		UITargetTo targetView = mNotiOutput.gameObject.GetComponent<UITargetTo>();
		targetView.targetObject = l.gameObject;
	}
	
	/// <summary>
	/// supportEncoding is false here, so any markup in msg is shown as plain text.
	/// </summary>
	void NotifyAppend(string msg, Color clr)
	{
		UpdateNotifyOutput();
		
		UILabel l = NGUITools.AddWidget<UILabel>(mNotiOutput.gameObject);
		l.supportEncoding = false;
		l.text = msg;
		l.color = clr;
		l.font = mFont;
		l.transform.localScale = new Vector3(22,22, 0);
		l.pivot = UIWidget.Pivot.TopLeft;
		l.gameObject.AddComponent<UIDragPanelContents>();
		NGUITools.AddWidgetCollider(l.gameObject);
		
		UIDragPanelContents comp = l.gameObject.GetComponent<UIDragPanelContents>();
		comp._isUsedViewHide = false;
		mNotiOutput.Reposition();
		
		UITargetTo targetView = mNotiOutput.gameObject.GetComponent<UITargetTo>();
		targetView.targetObject = l.gameObject;
	}
	
	/// <summary>
	/// Type 100 is a red notice. Alarms are yellow for 200, green for 201, blue for 203 and orange
	/// for any other type.
	/// </summary>
	void ChatAppend(int type, string target, string msg)
	{
		UpdateChatOutput();
		
		UILabel l = NGUITools.AddWidget<UILabel>(mOutput.gameObject);
		l.supportEncoding = true;
		if( type == 100) {	// notify
			l.text = DataString.Get("NOTIFY_TAG") + msg;
			l.color = Color.red;	
		}
		else {		// alarm
			l.text = DataString.Get("ALARM_TAG") + msg;
			if (type == 200)
				l.color = Color.yellow;
			else if (type == 201)
				l.color = Color.green;
			else if (type == 203)
				l.color = colorBlue;
			else
				l.color = colorOrange;
		}
		l.font = mFont;
		l.transform.localScale = new Vector3(22,22, 0);
		l.pivot = UIWidget.Pivot.TopLeft;
		l.gameObject.AddComponent<UIDragPanelContents>();
		NGUITools.AddWidgetCollider(l.gameObject);
		
		UIDragPanelContents comp = l.gameObject.GetComponent<UIDragPanelContents>();
		comp._isUsedViewHide = false;
		mOutput.Reposition();
		
		UITargetTo targetView = mOutput.gameObject.GetComponent<UITargetTo>();
		targetView.targetObject = l.gameObject;
	}

	/// <summary>
	/// System line in mOutput with no name prefix and no GM processing.
	/// </summary>
	void ChatAppend(string msg, Color clr)
	{
		UpdateChatOutput();
		
		UILabel l = NGUITools.AddWidget<UILabel>(mOutput.gameObject);
		l.supportEncoding = true;
		l.text = msg;
		l.color = clr;
		l.font = mFont;
		l.transform.localScale = new Vector3(22,22, 0);
		l.pivot = UIWidget.Pivot.TopLeft;
		l.gameObject.AddComponent<UIDragPanelContents>();
		NGUITools.AddWidgetCollider(l.gameObject);
		
		UIDragPanelContents comp = l.gameObject.GetComponent<UIDragPanelContents>();
		comp._isUsedViewHide = false;
		mOutput.Reposition();
		
		UITargetTo targetView = mOutput.gameObject.GetComponent<UITargetTo>();
		targetView.targetObject = l.gameObject;
	}

	#endregion
	// 채팅 버튼 조작
	#region

	void OnSendMessage()
	{
		// Checks run in order: connected, non-empty, banned words, then recommended words. The
		// recommended-word check is skipped on the ADVERT tab. Any failure leaves the input text
		// in place.
		if( !isConnected ) {
			return;
		}
		if(mInputMessage.text.Length<=0)
			return;

		if(DataBadWord.hasBadWord(mInputMessage.text))
		{
			Popup.Show( DataString.Get("BAD_WORD"), Popup.Type.OK );
			return;
		}
		if( _tabState != (int)TAB_TYPE.ADVERT && DataBadWord.hasRecoomadWord(mInputMessage.text) ) {
			Popup.Show( DataString.Get("BAD_RECOMMANDWORD"), Popup.Type.OK );
			return;
		}

		// Disabling the button and stamping lastSendDT starts the cooldown that Update later
		// lifts.
		sendBtn.isEnabled = false;
		lastSendDT = GameInfo.Instance.GetCurrentUnixTime();

		LitJson.JsonWriter wr = new LitJson.JsonWriter();
		
		wr.WriteObjectStart();
		wr.WritePropertyName("cmd");
		wr.Write((int)ChatCmd.SEND);
		wr.WritePropertyName("user_no");
		wr.Write(GameInfo.Instance.mUserInfo.mUserNo);
		wr.WritePropertyName("session");
		wr.Write(mChatSession);
		wr.WritePropertyName("channel");
		wr.Write(mChannelNo);
		wr.WritePropertyName("score");
		// The current chat sequence goes with the message, so the reply can carry the messages the
		// client has not seen yet.
		wr.Write(mChatSeq);
		wr.WritePropertyName("name");
		wr.Write(GameInfo.Instance.mUserInfo.mNick);
		wr.WritePropertyName("msg");
		wr.Write(mInputMessage.text);
		wr.WriteObjectEnd();
		
		StartCoroutine( ChatConnector.Instance.Query(wr.ToString(), gameObject, "ResultSendMessage") );
	}

	#endregion
	// 채널 조작
	#region

	void OnConnect()
	{
		// When TryParse fails it sets channel to 0, so the 1 is overwritten. OnConnect(0) then
		// rejects the input and shows CHAT_CANT_CHANGE_CH.
		int channel = 1;

		int.TryParse(mInputChannel.text, out channel);

		if(OnConnect(channel))	
		{
			// Only regular channels are remembered, so Start never restores an advert or guild
			// channel.
			if ( channel < mGuildChannelNo ) {
				PlayerPrefs.SetInt(PlayerPrefsString.GetLastChatCh(), channel);
			}
		}
	}

	/// <summary>
	/// Called from ResultSendMessage with the old channel number after mChannelNo has been
	/// incremented. Example: on channel 5, mChannelNo becomes 6 and 5 is passed, so the
	/// same-channel check in OnConnect lets the reconnect to 5 through.
	/// </summary>
	void OnExpireReConnect(int channelNo)
	{
		Debug.Log("OnExpireReConnect ch:" + channelNo + " mCh:" + mChannelNo);
		mInputChannel.text = channelNo.ToString();

		if(OnConnect(channelNo))	
		{
			if ( channelNo < mGuildChannelNo ) {
				PlayerPrefs.SetInt(PlayerPrefsString.GetLastChatCh(), channelNo);
			}
		}
	}

	/// <summary>
	/// Returns false when the player has no guild. Otherwise it switches to the GUILD tab, whose
	/// UpdateChatState branch connects to the guild channel.
	/// </summary>
	public	bool OnConnectGuildCh() {
		GuildInfo myGuild = GameInfo.Instance.mUserInfo.mGuild;

		if ( myGuild == null ) {
			return false;
		}

		// 길드 채널에 들어간다
		_tabState = (int)TAB_TYPE.GUILD;
		UpdateTabState();
		UpdateChatState();

		return true;
	}

	/// <summary>
	/// Returns true only when a connect query was sent. The "trying" lines are shown even when the
	/// request is then rejected for being the current channel or not positive.
	/// </summary>
	bool OnConnect(int channelNo)
	{
		Debug.Log("OnConnect ch:" + channelNo + " mCh:" + mChannelNo);
		ChatAppend( DataString.Get("CHAT_CONNECT_TRY"), Color.white );
		SetTopMessage( string.Empty, DataString.Get("CHAT_CONNECT_TRY") );

		if(mChannelNo == channelNo || channelNo <= 0)
		{
			ChatAppend( DataString.Get("CHAT_CANT_CHANGE_CH"), Color.red );
			return false;
		}	

		Debug.Log("OnConnect Send Query !! channelNo:" + channelNo);
		
		sendBtn.isEnabled = false;
		channelBtn.isEnabled = false;

		// Clearing isConnected stops Update polling and blocks sending until ResultConnect sets it
		// again.
		isConnected = false;
		
		LitJson.JsonWriter wr = new LitJson.JsonWriter();
		
		wr.WriteObjectStart();
		wr.WritePropertyName("cmd");
		wr.Write((int)ChatCmd.CONNECT);
		wr.WritePropertyName("user_no");
		wr.Write(GameInfo.Instance.mUserInfo.mUserNo);
		wr.WritePropertyName("channel");
		wr.Write(channelNo);
		wr.WriteObjectEnd();
		
		StartCoroutine( ChatConnector.Instance.Query(wr.ToString(), gameObject, "ResultConnect") );
		return true;
	}

	/// <summary>
	/// A negative responseTime is treated as a timeout and retried. Any reply with a status resets
	/// the retry count, including error statuses, which are not retried.
	/// </summary>
	void ResultConnect( Result res )
	{
		// parse error
		if(res.responseTime < 0)	// timeout notify
		{
			ChatAppend( DataString.Get("CHAT_CANT_CONNECT") , Color.red);
			StartCoroutine( RetryConnect() );
			return;
		}

		retryConnectCnt = 0;
		
		int status = (int)res.output["status"];
		switch(status)
		{
			case 200:
				isConnected = true;
				// The channel button is unlocked only on the ALL tab, since the other tabs use
				// fixed channels.
				if (_tabState == (int)TAB_TYPE.ALL)
					channelBtn.isEnabled = true;
				if (sendBtn.isEnabled == false && lastSendDT + MAX_NOTIFY < GameInfo.Instance.GetCurrentUnixTime()) 
					sendBtn.isEnabled = true;

				// The channel comes from the server, not from the request, and becomes the channel
				// used by later sends and polls.
				mChannelNo = (int)res.output["data"]["channel"];
				if ( mChannelNo > 0 && mChannelNo < mGuildChannelNo ) {
					mInputChannel.text = mChannelNo.ToString();
				}

				mChatSession = (string)res.output["data"]["session"];
				mChatSeq = (int)res.output["data"]["score"];
				mNotifySeq = (int)res.output["data"]["notify_score"];
				
				// The advert channel is tested first because its number is also above
				// mGuildChannelNo. Each result line is stored in history and shown in mOutput and
				// on the top label.
				if(mChannelNo == mAdvertChannelNo)
				{
					AddChatMessage( DataString.Get("CHAT_CONNECT_ADVERT_CH"), Color.yellow );
					ChatAppend( DataString.Get("CHAT_CONNECT_ADVERT_CH"), Color.yellow );
					SetTopMessage( string.Empty, DataString.Get("CHAT_CONNECT_ADVERT_CH") );
				}
				else if( mChannelNo > mGuildChannelNo ){
					AddChatMessage( DataString.Get("CHAT_CONNECT_GUILD_CH"), Color.yellow );
					ChatAppend( DataString.Get("CHAT_CONNECT_GUILD_CH"), Color.yellow );
					SetTopMessage( string.Empty, DataString.Get("CHAT_CONNECT_GUILD_CH") );
				}
				else {
					AddChatMessage( DataString.Get("CHAT_CONNECT_CH", "<>CH<>", mChannelNo), Color.yellow );
					ChatAppend( DataString.Get("CHAT_CONNECT_CH", "<>CH<>", mChannelNo), Color.yellow );
					SetTopMessage( string.Empty, DataString.Get("CHAT_CONNECT_CH", "<>CH<>", mChannelNo) );
				}
				break;

			default:
				ChatAppend( DataString.Get("CHAT_CANT_CONNECT"), Color.red );
				break;
		}
	}

	#endregion
	// 채팅 업데이트 조작
	#region

	public void OnUpdateMessage()
	{
		if( !isConnected ) {
			return;
		}

		LitJson.JsonWriter wr = new LitJson.JsonWriter();
		
		wr.WriteObjectStart();
		wr.WritePropertyName("cmd");
		wr.Write((int)ChatCmd.UPDATE);
		wr.WritePropertyName("user_no");
		wr.Write(GameInfo.Instance.mUserInfo.mUserNo);
		wr.WritePropertyName("session");
		wr.Write(mChatSession);
		wr.WritePropertyName("channel");
		wr.Write(mChannelNo);
		wr.WritePropertyName("score");
		wr.Write(mChatSeq);
		wr.WriteObjectEnd();
		
		StartCoroutine( ChatConnector.Instance.Query(wr.ToString(), gameObject, "ResultUpdateMessage") );
	}

	/// <summary>
	/// Same request shape as OnUpdateMessage, but aimed at the notify channel with mNotifySeq.
	/// </summary>
	void OnUpdateNotify()
	{
		if( !isConnected ) {
			return;
		}
		
		LitJson.JsonWriter wr = new LitJson.JsonWriter();
		
		wr.WriteObjectStart();
		wr.WritePropertyName("cmd");
		wr.Write((int)ChatCmd.UPDATE);
		wr.WritePropertyName("user_no");
		wr.Write(GameInfo.Instance.mUserInfo.mUserNo);
		wr.WritePropertyName("session");
		wr.Write(mChatSession);
		wr.WritePropertyName("channel");
		wr.Write(mNotifyChannelNo);
		wr.WritePropertyName("score");
		wr.Write(mNotifySeq);
		wr.WriteObjectEnd();
		
		StartCoroutine( ChatConnector.Instance.Query(wr.ToString(), gameObject, "ResultUpdateNotify") );
	}

	#endregion
	// 실제 채팅처리
	#region

	void ResultSendMessage( Result res )
	{	
		// parse error
		if(res.responseTime < 0)	// timeout notify
		{
			ChatAppend( DataString.Get("CHAT_CANT_SEND") , Color.red);
			return;
		}
		
		int status = (int)res.output["status"];
		
		switch(status)
		{
			// On success the input is cleared and the reply's messages are added to history. They
			// appear in mOutput only on the chat tabs. The last one also goes to the top label.
			case 200:
				mInputMessage.text = "";
				mChatSeq = (int)res.output["data"]["score"];
				IList msgList = res.output["data"]["msgs"];
				
				if(msgList.Count > 0)
				{
					for(int i = 0 ; i < msgList.Count ; i ++)
					{
						LitJson.JsonData data = (msgList[i] as LitJson.JsonData);
						
						AddChatMessage( (string)data["name"], (string)data["msg"] );
						if ( _tabState == (int)TAB_TYPE.ALL || _tabState == (int)TAB_TYPE.ADVERT || _tabState == (int)TAB_TYPE.GUILD ) {
							ChatAppend( (string)data["name"], (string)data["msg"] );
						}
						
						if(i == (msgList.Count-1))
						{
							SetTopMessage( (string)data["name"], (string)data["msg"] );
						}
					}
				}
				break;
			
			// A block reply carries the time it ends. The remaining time is due_to minus now, for
			// example 1600 − 1000 = 600, formatted by UIUtil.
			case 403:
				// 이미 어뷰저 체크 걸림
			
				int	dueto = (int)res.output["data"]["due_to"];
			string due = UIUtil.GetTimeStringMiddle(dueto - GameInfo.Instance.GetCurrentUnixTime());

			ChatAppend( DataString.Get("CHAT_BLOCKED", "<>TIME<>", due), Color.red );

			break;

			// Session expired: reconnect to the current channel to get a fresh session. The
			// message that was being sent is not resent.
			case 700:
				Debug.Log("Expire Chat Session...!!");
				NotifyAppend( DataString.Get("CHAT_CANT_UPDATE"), Color.red );

				OnExpireReConnect(mChannelNo++);
				break;
			
			default:
				ChatAppend( DataString.Get("CHAT_CANT_SEND"), Color.red);
				break;
		}	

	}

	void ResultUpdateMessage( Result res )
	{
		// 파싱 오륲
		if(res.responseTime < 0)	// timeout notify
		{
			ChatAppend( DataString.Get("CHAT_CANT_UPDATE"), Color.red);
			return;
		}
		
		int status = (int)res.output["status"];
		
		switch(status)
		{
			// The reply's score becomes the new mChatSeq, so the next poll asks only for newer
			// messages.
			case 200:
				mChatSeq = (int)res.output["data"]["score"];
				IList msgList = res.output["data"]["msgs"];
				
				if(msgList.Count > 0)
				{
					for(int i = 0 ; i < msgList.Count ; i ++)
					{
						LitJson.JsonData data = (msgList[i] as LitJson.JsonData);

						int market = ( data.Keys.Contains("market") ) ? (int)data["market"] : 0;
						int type   = ( data.Keys.Contains("type") ) ? (int)data["type"] : 0;
						string name = (string)data["name"];
						string msg  = (string)data["msg"];
						string msg2  = (data.Keys.Contains("msg2")) ? (string)data["msg2"] : string.Empty;

						// A missing market counts as 0. Messages are kept only when market is 0 or
						// matches MetaData.MARKET, so lines for other markets are dropped
						// silently.
						if(market == 0 || market == MetaData.MARKET)
						{
							AddChatMessage( name, msg );
							if ( _tabState == (int)TAB_TYPE.ALL || _tabState == (int)TAB_TYPE.ADVERT || _tabState == (int)TAB_TYPE.GUILD ) {
								// Live lines are drawn in white, but a tab refill from history
								// uses the own or default colour through the two-argument
								// ChatAppend.
								ChatAppend( name ,msg, Color.white);
							}
							if(i == (msgList.Count-1))
							{
								SetTopMessage( name, msg );
							}
						}
					}
				}
				break;
			
			default:
				ChatAppend( DataString.Get("CHAT_CANT_UPDATE"), Color.red);
				break;
		}
	}

	/// <summary>
	/// Handles the notify-feed reply. Its timeout and error lines go to the notify grid instead of
	/// mOutput.
	/// </summary>
	void ResultUpdateNotify( Result res )
	{
		// 파싱 오륲
		if(res.responseTime < 0)	// timeout notify
		{
			NotifyAppend( DataString.Get("CHAT_CANT_UPDATE"), Color.red);
			
			return;
		}
		
		int status = (int)res.output["status"];
		
		switch(status)
		{
			case 200:
				mNotifySeq = (int)res.output["data"]["score"];
				IList msgList = res.output["data"]["msgs"];
				
				if(msgList.Count > 0)
				{
					for(int i = 0 ; i < msgList.Count ; i ++)
					{
						LitJson.JsonData data = (msgList[i] as LitJson.JsonData);
						
						int market = ( data.Keys.Contains("market") ) ? (int)data["market"] : 0;
						int type   = ( data.Keys.Contains("type") ) ? (int)data["type"] : 0;
						string target = ( data.Keys.Contains("target") ) ? (string)data["target"] : string.Empty;
						string msg  = (string)data["msg"];
						string msg2 = (data.Keys.Contains("msg2")) ? (string)data["msg2"] : string.Empty;
						
						if(market == 0 || market == MetaData.MARKET)
						{
							// Notices (type 100) and all other types go to separate histories.
							// Each reaches mOutput only when its own tab is open, while the notify
							// grid always gets every kept message.
							if(type == 100) // 노티피
							{
								AddNotiMessage( type, target, msg );
								if(_tabState == (int)TAB_TYPE.NOTIFY)
								{
									ChatAppend( type, target, msg );
								}
							}
							else // 알림
							{
								AddAlarmMessage( type, target, msg );
								if(_tabState == (int)TAB_TYPE.ALARM)
								{
									ChatAppend( type, target, msg );
								}
							}

							NotifyAppend( type, target, msg );
							
							if(i == (msgList.Count-1))
							{
								// The top label prefers msg2 when the message has one and falls
								// back to msg.
								SetTopNotify( type, (msg2.Length > 0)? msg2 : msg );
							}
						}
					}
				}
				break;
			
			default:
				NotifyAppend( DataString.Get("CHAT_CANT_UPDATE"), Color.red);
				break;
		}
	}
	
	#endregion
	// 탭 조작
	#region

	public ChannelButton[]		tabs;
	public UIImageButton		sendBtn;
	public UIImageButton		channelBtn;

	/// <summary>
	/// The UpdateChatState switch labels the tab numbers: 0 NOTIFY, 1 ALARM, 2 ADVERT, 3 ALL, 4
	/// GUILD. 3 starts on ALL.
	/// </summary>
	int							_tabState = 3;
	int							_oldTabState = 0;
	/// <summary>
	/// Time of the last send in GetCurrentUnixTime units. 0 lets the first send through at once.
	/// </summary>
	int							lastSendDT = 0;
	
	bool isConnected = false; // 접속여부
	
	/// <summary>
	/// Ignores a click on the tab that is already open. The GUILD tab needs a guild whose status is
	/// not NONE.
	/// </summary>
	void OnSelectTab(GameObject go)
	{
		ChannelButton	btn = go.GetComponent<ChannelButton>();
		
		if(_tabState == btn.mTabState)
		{
			return;
		}

		if ( btn.mTabState == (int)TAB_TYPE.GUILD ) {
			GuildInfo myGuild = GameInfo.Instance.mUserInfo.mGuild;

			if ( myGuild == null || myGuild.status == (int)Guild.RequestStatus.NONE ) {
				Popup.Show( DataString.Get("MSG_GUILD_CHAT_ONLY_MEMBER") );
				return;
			}
		}

		// The previous tab is kept so UpdateChatState knows whether mOutput holds a notify or
		// alarm list that must be replaced with chat history.
		_oldTabState = _tabState;
		_tabState = btn.mTabState;
		UpdateTabState();
		UpdateChatState();
	}
	
	void UpdateTabState()
	{
		int btnNum = tabs.Length;
		for(int i = 0 ; i < btnNum ; i ++)
		{
			ChannelButton btn = tabs[i];
			
			btn.SetSelect( (btn.mTabState == _tabState) );
		}
	}
	
	void UpdateChatState()
	{
		switch(_tabState)
		{
			// The NOTIFY and ALARM tabs only show history. Every input and button is disabled, and
			// the chat connection is left unchanged.
			case 0: // NOTIFY
				FillNotiMessage();
				sendBtn.isEnabled = false;
				channelBtn.isEnabled = false;
				mInputChannel.enabled = false;
				mInputMessage.enabled = false;
				break;

			case 1: // ALARM
				FillAlarmMessage();
				sendBtn.isEnabled = false;
				channelBtn.isEnabled = false;
				mInputChannel.enabled = false;
				mInputMessage.enabled = false;
				break;

			case 2: // ADVERT
				if(_oldTabState == (int)TAB_TYPE.NOTIFY || _oldTabState == (int)TAB_TYPE.ALARM)
				{
					FillChatMessage();
				}
				// Joining the advert channel happens asynchronously. sendBtn is re-enabled here
				// right away, though OnConnect has just disabled it.
				if(mChannelNo != mAdvertChannelNo)
				{
					OnConnect(mAdvertChannelNo);
				}
				sendBtn.isEnabled = true;
				channelBtn.isEnabled = false;
				mInputChannel.enabled = false;
				mInputMessage.enabled = true;
				break;
				
			case 3: // ALL
				if(_oldTabState == (int)TAB_TYPE.NOTIFY || _oldTabState == (int)TAB_TYPE.ALARM)
				{
					FillChatMessage();
				}
				// Leaving an advert or guild channel rejoins the channel typed in mInputChannel.
				if(mChannelNo == mAdvertChannelNo || mChannelNo > mGuildChannelNo)
				{
					OnConnect();					
				}
				sendBtn.isEnabled = true;
				channelBtn.isEnabled = true;
				mInputChannel.enabled = true;
				mInputMessage.enabled = true;
				break;

			case 4: // GUILD: its channel is mGuildChannelNo + the guild's number (chosen here)
				if(_oldTabState == (int)TAB_TYPE.NOTIFY || _oldTabState == (int)TAB_TYPE.ALARM)
				{
					FillChatMessage();
				}
				if(mChannelNo != mGuildChannelNo + GameInfo.Instance.mUserInfo.mGuild.No)
				{
					OnConnect(mGuildChannelNo + GameInfo.Instance.mUserInfo.mGuild.No);
				}
				sendBtn.isEnabled = true;
				channelBtn.isEnabled = false;
				mInputChannel.enabled = false;
				mInputMessage.enabled = true;
				break;
		}	
	}

	void ClearChatOutput()
	{
		// Destroy runs at the end of the frame, so the old children are still counted right after
		// this call returns.
		foreach( Transform child in mOutput.transform )
		{
			Destroy( child.gameObject );
		}
	}
	
	void ClearNotiOutput()
	{
		foreach( Transform child in mNotiOutput.transform )
		{
			Destroy( child.gameObject );
		}
	}

	#endregion
	// 메시지 처리
	#region
	
	// msg history
	List<ChatMessage>	_chatMessageList = new List<ChatMessage>();
	/// <summary>
	/// History is capped at MAX_MESSAGE, and the oldest entry is dropped first. nick is set, which
	/// marks a player line for FillChatMessage.
	/// </summary>
	void AddChatMessage(string name, string msg)
	{
		if(_chatMessageList.Count >= MAX_MESSAGE)
		{
			_chatMessageList.RemoveAt(0);
		}
		
		ChatMessage msgData = new ChatMessage();
		msgData.nick = name;
		msgData.msg = msg;
		
		_chatMessageList.Add(msgData);		
	}

	/// <summary>
	/// System line. nick stays null and the colour is kept so a refill reproduces it.
	/// </summary>
	void AddChatMessage(string msg, Color clr)
	{
		if(_chatMessageList.Count >= MAX_MESSAGE)
		{
			_chatMessageList.RemoveAt(0);
		}
		
		ChatMessage msgData = new ChatMessage();
		msgData.msg = msg;
		msgData.clr = clr;
		
		_chatMessageList.Add(msgData);		
	}

	// notify history
	List<NotiMessage>	_notiMessageList = new List<NotiMessage>();
	List<NotiMessage>	_alarmMessageList = new List<NotiMessage>();
	/// <summary>
	/// Notices and alarms have separate lists, each capped at MAX_MESSAGE.
	/// </summary>
	void AddNotiMessage(int type, string target, string msg)
	{
		if(_notiMessageList.Count >= MAX_MESSAGE)
		{
			_notiMessageList.RemoveAt(0);
		}
		
		NotiMessage msgData = new NotiMessage();
		msgData.type = type;
		msgData.target = target;
		msgData.msg = msg;
		
		_notiMessageList.Add(msgData);		
	}

	//alarm history
	void AddAlarmMessage(int type, string target, string msg)
	{
		if(_alarmMessageList.Count >= MAX_MESSAGE)
		{
			_alarmMessageList.RemoveAt(0);
		}
		
		NotiMessage msgData = new NotiMessage();
		msgData.type = type;
		msgData.target = target;
		msgData.msg = msg;
		
		_alarmMessageList.Add(msgData);		
	}
	
	/// <summary>
	/// Rebuilds mOutput from chat history after a notify or alarm list was shown there. Player
	/// lines take the own or default colour, and system lines keep their stored colour.
	/// </summary>
	void FillChatMessage()
	{
		ClearChatOutput();
		
		foreach(ChatMessage d in _chatMessageList)
		{
			if(d.nick != null)
				ChatAppend( d.nick, d.msg );
			else
				ChatAppend( d.msg, d.clr);
		}
	}
	
	/// <summary>
	/// FillNotiMessage and FillAlarmMessage replace mOutput with one notify history, drawn by the
	/// type colour rules of ChatAppend(int, string, string).
	/// </summary>
	void FillNotiMessage()
	{
		ClearChatOutput();
		
		foreach(NotiMessage d in _notiMessageList)
		{
			ChatAppend( d.type, d.target, d.msg );
		}
	}
	
	void FillAlarmMessage()
	{
		ClearChatOutput();
		
		foreach(NotiMessage d in _alarmMessageList)
		{
			ChatAppend( d.type, d.target, d.msg );
		}
	}
	 
	/// <summary>
	/// Exact, case-sensitive match against _gmList.
	/// </summary>
	bool IsGMNickName( string name ) {
		for( int i=0; i<_gmList.Length; ++i ) {
			if ( name.Equals( _gmList[i] ) ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Wraps a GM name in STRING_GM_NANE, giving "[FFFF00][GM]GmAlpha[-]" for "GmAlpha". Other
	/// names pass through unchanged.
	/// </summary>
	string ProcName( string name ) {
		if ( IsGMNickName(name) ) {
			return string.Format( STRING_GM_NANE, name );
		}
		return name;
	}

	#endregion
}

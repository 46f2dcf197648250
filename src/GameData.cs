/*
 * Holds every game table as one lazily created singleton component and drives their loading. Load
 * or SwapLanguage attaches a DBReaderManager, sets DbLoadComplete as its callback and starts its
 * Load coroutine. The callback marks the data loaded and removes the reader. The static helpers
 * LoadBytes, GetValue, GetInt and GetFloat let the reader classes turn a binary table asset into
 * rows of column-to-string dictionaries and read typed cells. The class also maps languages to
 * file codes, collects strings under numbered keys and caches profile textures.
 */
using UnityEngine;
using System.Collections.Generic;

// 게임 전체 데이터를 컨트롤하는 클래스
public partial class GameData : MonoBehaviour
{
	private const string DEFAULT_PICTURE_ID = "alrivex_d_oqim$#=$5th3@]-0t5|z";
	/// <summary>
	/// The single instance, assigned only inside the Instance getter.
	/// </summary>
	private static GameData _instance;

	private Language mCurLanguage = Language.english;
	/// <summary>
	/// This is true only between DbLoadComplete and the next SwapLanguage or MakeDefault. LoadDB
	/// reads it to skip a reload.
	/// </summary>
	private bool _isLoaded = false;

	// all DB Tables
	public DataAdditive mAdditives;
	public DataHero mHeros;
	public DataHeroSkill mHeroSkills;
	public DataItem mItems;
	public DataMercenary mMercenaries;
	public DataMercSkill mMercSkills;
	public DataSkill mSkills;
	public DataStage mStages;
	public DataWave mWaves;
	public DataSkillUp mSkillUp;
	public DataMercenaryEvo mMerEvo;
	public DataLevelUpExp mLevelUpExp;
	public DataLevelUpPattern mLevelUpParttern;
	public DataField mField;
	public DataSkillUpCost mSkillUpCost;
	public DataAchieve mAchieve;
	public DataMonBook mMonBook;
	public DataGuildLevelUpExp mGuildLevelUpExp;
	public DataGuildBuff mGuildBuff;
	public DataWorldStory mWorldStory;
	public DataCutscene mCutscene;
	
	// private
	private DBReaderManager mReader = null;

	public bool _isFlipPlayStage;

	public bool IsValidUser(string testerID)
	{
		return true;
	}

	public static GameData Instance
	{
		get
		{
			// The first access creates a "GameData" object, adds this component and builds empty
			// tables. Later accesses return the same component.
			if (GameData._instance == null)
			{
				GameObject obj = new GameObject("GameData");
				GameData._instance = obj.AddComponent<GameData>();

				GameData._instance.MakeDefault();
			}

			return GameData._instance;
		}
	}

	public enum Language
	{
		nothing = 0,
		korean = 1,
		english = 2,
		japanese = 3,
		taiwan = 4,
		indonesia = 5,
		thailand = 6,
		china = 7,
		germany = 8,
		france = 9,
		max,
	}

	public void SetLanguage(Language lang)
	{
		mCurLanguage = lang;
	}

	public Language CurLanguage {
		get {
			return mCurLanguage;
		}
		set {
			mCurLanguage = value;
		}
	}

	public Dictionary<string, string> GetDataStringList()
	{
		return DataString.list;
	}

	public string GetLangFileName()
	{
		string filename = "language-" + GetNationalCode(mCurLanguage);
		return filename;
	}

	public string GetNationalCode( )
	{
		return GetNationalCode(CurLanguage);
	}

	public string GetNationalCode( Language lang )
	{
		Debug.LogWarning("mCurLanguage >>"+ mCurLanguage);
		// The default label shares the korean branch, so nothing, max or any unlisted value
		// returns "kr".
		switch (lang) {
			default:
			case Language.korean:
				return "kr";
			case Language.english:
				return "en";
			case Language.japanese:
				return "jp";
			case Language.taiwan:
				return "tw";
			case Language.indonesia:
				return "id";
			case Language.thailand:
				return "th";
			case Language.china:
				return "ch";
			case Language.germany:
				return "gr";
			case Language.france:
				return "fr";
		}
	}

    // 언어 체인지
	public void SwapLanguage(Language lang)
	{
		Debug.LogWarning("SwapLanguage change lang:"+lang);

		// Asking for the current language reloads nothing and leaves isLoaded as it was.
		if( lang == mCurLanguage ){
			Debug.LogWarning("Can't Swap Language..curLang : "+lang);
			return;
		}

		CurLanguage = lang;

		// A reader left from an unfinished load is reused. LoadDB, by contrast, always adds a new
		// one.
		if (mReader == null) {
			mReader = gameObject.AddComponent<DBReaderManager>();
		}

		mReader.Prepare ();

		// This is cleared before the coroutine starts, so isLoaded stays false until the new load
		// calls DbLoadComplete.
		_isLoaded = false;
		mReader.onLoadComplete = new DBReaderManager.LoadComplete(DbLoadComplete);
		StartCoroutine(mReader.Load());
	}

	/// <summary>
	/// Fills numFormat with the prefix as {0} and a counter from 0 as {1}, and collects strings
	/// until the first missing key. For example, "{0}_{1}" with "tip", when tip_0, tip_1 and tip_3
	/// exist, returns two strings. If the _0 key is missing, the result is an empty array.
	/// </summary>
	public static string[] AddStringFormat(string prefix, string numFormat)
	{
		List<string> tempList = new List<string>();

		int cnt = 0;
		bool loop = true;
		while (loop)
		{
			string key = string.Format(numFormat, prefix, cnt);
			if (DataString.IsContainKey(key))
			{
				tempList.Add(DataString.Get(key));
				++cnt;
			}
			else
			{
				loop = false;
				break;
			}
		}

		return tempList.ToArray();
	}

	/// <summary>
	/// Returns null for a missing column instead of throwing, which is why callers check for null.
	/// </summary>
	public static string GetValue(Dictionary<string, string> rowDat, string key)
	{
		if (rowDat.ContainsKey(key) == false)
		{
			return null;
		}

		return rowDat[key];
	}

	public static float GetFloat(Dictionary<string, string> rowDat, string key)
	{
		string str = GetValue(rowDat, key);
		// A missing cell or the literal text "NULL" reads as 0.
		if (str == null || str.Equals("NULL"))	// #46080
			return 0;
		return float.Parse(str);
	}

	public static int GetInt(Dictionary<string, string> rowDat, string key)
	{
		string str = GetValue(rowDat, key);
		if (str == null || str.Equals("NULL"))	// #46080
			return 0;

		// The integer parse is tried first. On FormatException the value is parsed as a float and
		// truncated toward zero, so "3.7" gives 3 and "-2.5" gives -2. Text that is not numeric
		// makes float.Parse throw out of this method.
		try {
			return int.Parse(str);
		}
		catch ( System.FormatException ) {
			float f = float.Parse( str );
			return (int)f;
		}
	}

	// Bytes에 있는 값들을 읽어서 dataTable에 행 번호별 Dictionary<string, string> 형태로 채운다
	public static void LoadBytes(TextAsset textAsset, string id, ref Dictionary<string, Dictionary<string, string>> dataTable)
	{ 
		System.IO.MemoryStream ms = new System.IO.MemoryStream(textAsset.bytes);
		System.IO.BinaryReader br = new System.IO.BinaryReader(ms); 

		try
		{
			// Every value is a length-prefixed string read by BinaryReader: the row count, the
			// column count, the column names, then the cells row by row. One is subtracted from
			// the stored row count, so "5" reads 4 rows.
			int rowCount = System.Convert.ToInt32(br.ReadString()) - 1; // col과 row가 바이너리 파일에 몇개가 있는지를 미리 갖는다. 
			int colCount = System.Convert.ToInt32(br.ReadString());
			List<string> colStrList = new List<string>(); // 몇 가지의 컬럼이 있는지를 파악하여 저장한다.
			
			for (int i = 0; i < colCount; i++)
			{
				string dat = br.ReadString();
				colStrList.Add(dat);//string에 추가
			}
			
			for (int i = 0; i < rowCount; i++)
			{
				Dictionary<string, string> dict = new Dictionary<string, string>();
				for (int j = 0; j < colCount; j++)
				{
					// Column names are trimmed before use. A duplicate name makes Add throw, and
					// the catch below handles it.
					dict.Add(colStrList[j].Trim(), br.ReadString());
				}
				
				// Rows are keyed "0", "1" and so on by position, so readers get each id from the
				// row's own column.
				dataTable.Add(i.ToString(), dict);
			}
		}
		catch ( System.Exception ex)
		{
			// Any read failure is logged with the asset name and swallowed. Rows added before the
			// failure stay in dataTable, so the caller goes on with the partial table.
			Debug.LogError("Exception LoadBytes:"+ex.GetType().Name + " textAsset.name:"+textAsset.name);
		}
		finally
		{
			// Stream and reader are closed on both the success and the failure path.
			ms.Close();
			br.Close();
		}
	} 

	void Start()
	{
		// Keeps the singleton alive across scene loads.
		DontDestroyOnLoad(this.gameObject);
	}

	private void MakeDefault()
	{
		// MakeDefault swaps every table for a new instance and marks the data as not loaded.
		// Format calls it to discard what was loaded.
		_isLoaded = false;

		mAdditives = new DataAdditive();
		mHeros = new DataHero();
		mHeroSkills = new DataHeroSkill();
		mItems = new DataItem();
		mMercenaries = new DataMercenary();
		mMercSkills = new DataMercSkill();
		mSkills = new DataSkill();
		mStages = new DataStage();
		mWaves = new DataWave();
		mSkillUp = new DataSkillUp();
		mMerEvo = new DataMercenaryEvo();

		mLevelUpExp = new DataLevelUpExp();
		mLevelUpParttern = new DataLevelUpPattern();
		mField = new DataField();
		mSkillUpCost = new DataSkillUpCost();
		mAchieve = new DataAchieve();
		mMonBook = new DataMonBook();
		mGuildLevelUpExp = new DataGuildLevelUpExp();
		mGuildBuff = new DataGuildBuff();
		mWorldStory = new DataWorldStory();
		mCutscene = new DataCutscene();
	}

	public void Format()
	{
		MakeDefault();
	}

	// 데이터가 완전히 로드되었다면 true, 아니면 false
	public bool isLoaded {
		get {
			return _isLoaded;
		}
	}

	// 데이터 로드 진척도 ( 0 ~ 100 )
	public int progress {
		get {
			// Reports 0 before any load has started. Because DbLoadComplete destroys the reader,
			// it also reports 0 once loading has finished.
			if (mReader == null)
			{
				return 0;
			}

			return mReader.progress;
		}
	}

	public void Load()
	{
		LoadDB();
	}

	// DB 로드
	private void LoadDB()
	{
		// A completed load turns this into a no-op.
		if (_isLoaded)
			return;

		mReader = gameObject.AddComponent<DBReaderManager>();
		mReader.Prepare ();

		_isLoaded = false;
		mReader.onLoadComplete = new DBReaderManager.LoadComplete(DbLoadComplete);
		StartCoroutine(mReader.Load());
	}

	private void DbLoadComplete()
	{
		// This is set before the reader is removed, so isLoaded is already true when the reader
		// goes away.
		_isLoaded = true;

		// 리더 개체를 지운다.
		Destroy(mReader);
		// Nulling the reference lets progress and SwapLanguage see that no reader exists.
		mReader = null;
	}

	public List<DataFormStage> GetStages( int worldNo )
	{
		// Concatenates the stages of each field in the world, in the order GetFields returns the
		// fields.
		List<DataFormStage> result = new List<DataFormStage>();
		List<DataFormField> fields = Instance.mField.GetFields(worldNo);
		
		foreach (DataFormField field in fields)
		{
			result.AddRange(Instance.mStages.GetStages(field.fieldInfoNo));
		}
		
		return result;
	}

	// 필드 번호와, 스테이지 리스트가 딕셔너리식으로 들어있습니다.
	public Dictionary<int, List<DataFormStage>>  GetStagesByEachField( int worldNo )
	{
		// Keyed by field number. Dictionary.Add throws if two fields share a fieldInfoNo.
		Dictionary<int, List<DataFormStage>> result = new Dictionary<int, List<DataFormStage>>();
		List<DataFormField> fields = Instance.mField.GetFields(worldNo);
		
		foreach (DataFormField field in fields)
		{
			result.Add(field.fieldInfoNo,  Instance.mStages.GetStages(field.fieldInfoNo));
		}
		
		return result;
	}

	/// <summary>
	/// Textures are cached by image id. SetProfileTexture overwrites an existing entry, and
	/// GetProfileTexture returns null for an unknown id.
	/// </summary>
	private Dictionary<string, Texture2D> profileTextures = new Dictionary<string, Texture2D>();
	public Texture2D GetProfileTexture( string imageId )
	{
		if( profileTextures.ContainsKey(imageId) ){
			return profileTextures[imageId];
		}
		return null;
	}

	public void SetProfileTexture( string imageId, Texture2D tex ){
		if( profileTextures.ContainsKey(imageId) ){
			profileTextures[imageId] = tex;
		}else{
			profileTextures.Add(imageId, tex);
		}
	}

	public Texture2D GetDefaultProfileTexture(){
		// The default picture is loaded from Resources once and stored in the same cache under a
		// private constant key. Later calls return the cached texture, even a null one.
		if( !profileTextures.ContainsKey(DEFAULT_PICTURE_ID) )
		{
			Texture2D tex = Resources.Load("UI/default_picture", typeof(Texture2D)) as Texture2D;
			profileTextures.Add(DEFAULT_PICTURE_ID, tex);
		}
		return profileTextures[DEFAULT_PICTURE_ID];
	}
}

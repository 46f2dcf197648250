using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reads every table GameData holds out of the downloaded data bundle. Prepare makes one reader
/// per table; Load opens the bundle, runs the readers one per frame, moving progress from 0 to
/// 100, and calls onLoadComplete at the end.
/// </summary>
public class DBReaderManager : MonoBehaviour
{
	public delegate void LoadComplete();

	/// <summary>
	/// The bundle that holds the tables, the string table and the word lists.
	/// </summary>
	public const string DATA_BUNDLE = "data";

	public LoadComplete onLoadComplete;

	private List<IDBReader> mReaders = new List<IDBReader>();
	private int _progress = 0;

	// 데이터 로드 진척도 ( 0 ~ 100 )
	public int progress
	{
		get { return _progress; }
	}

	/// <summary>
	/// Makes the readers for the tables GameData holds now, so a GameData.Format before this is
	/// read into the new tables. The string table comes first: the readers after it take names from
	/// it.
	/// </summary>
	public void Prepare()
	{
		GameData data = GameData.Instance;

		_progress = 0;
		mReaders.Clear();

		mReaders.Add(new DBReaderString(new DataString()));
		mReaders.Add(new DBReaderTIP(new DataTIP()));
		mReaders.Add(new DBReaderBadWord(new DataTIP()));
		mReaders.Add(new DBReaderBadRecommandWord(new DataTIP()));

		mReaders.Add(new DBReaderAdditive(data.mAdditives));
		mReaders.Add(new DBReaderHero(data.mHeros));
		mReaders.Add(new DBReaderHeroSkill(data.mHeroSkills));
		mReaders.Add(new DBReaderItem(data.mItems));
		mReaders.Add(new DBReaderMercenary(data.mMercenaries));
		mReaders.Add(new DBReaderMercSkill(data.mMercSkills));
		mReaders.Add(new DBReaderSkill(data.mSkills));
		mReaders.Add(new DBReaderStage(data.mStages));
		mReaders.Add(new DBReaderWave(data.mWaves));
		mReaders.Add(new DBReaderSkillUp(data.mSkillUp));
		mReaders.Add(new DBReaderMercenaryEvo(data.mMerEvo));
		mReaders.Add(new DBReaderLevelUpExp(data.mLevelUpExp));
		mReaders.Add(new DBReaderLevelUpPattern(data.mLevelUpParttern));
		mReaders.Add(new DBReaderField(data.mField));
		mReaders.Add(new DBReaderSkillUpCost(data.mSkillUpCost));
		mReaders.Add(new DBReaderAchieve(data.mAchieve));
		mReaders.Add(new DBReaderMonBook(data.mMonBook));
		mReaders.Add(new DBReaderGuildLevelUpExp(data.mGuildLevelUpExp));
		mReaders.Add(new DBReaderGuildBuff(data.mGuildBuff));
		mReaders.Add(new DBReaderWorldStory(data.mWorldStory));
		mReaders.Add(new DBReaderCutscene(data.mCutscene));
		mReaders.Add(new DBReaderPPLMer(new DataPPLMer()));
	}

	/// <summary>
	/// A reader that returns false is logged and the others still run. When the bundle cannot be
	/// opened, loading stops there and onLoadComplete is not called.
	/// </summary>
	public IEnumerator Load()
	{
		_progress = 0;

		ABManager.AssetLoader loader = ABManager.ABManager.Instans.GetLoader();
		yield return StartCoroutine(loader.LoadAsset(DATA_BUNDLE));

		while (!loader.isDone)
		{
			yield return null;
		}

		if (loader.error != null)
		{
			Debug.LogError("DBReaderManager: data bundle not loaded: " + loader.error);
			yield break;
		}

		for (int i = 0; i < mReaders.Count; i++)
		{
			if (!mReaders[i].Read(loader))
			{
				Debug.LogError("DBReaderManager: " + mReaders[i].GetType().Name + " failed");
			}

			_progress = (i + 1) * 100 / mReaders.Count;
			yield return null;
		}

		loader.Unload();
		_progress = 100;

		if (onLoadComplete != null)
		{
			onLoadComplete();
		}
	}
}

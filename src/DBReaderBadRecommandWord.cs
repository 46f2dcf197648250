using UnityEngine;

/// <summary>
/// 비속어, 필터링, 단어마다 | 단일문자 로 구분 지어 집니다.
/// </summary>
public class DBReaderBadRecommandWord : DBReader<DataTIP> {
	
	public DBReaderBadRecommandWord(DataTIP data) : base(data)
	{
	}
	
	public override bool Read(ABManager.AssetLoader loader)
	{
		// The word list is static and loaded once; later reloads, including language swaps, keep
		// the first list.
		if( DataBadWord.recommand_words != null){
			CompleteLoad();
			return true;
		}

		TextAsset textAsset = loader.ExtracT<TextAsset>("badRecommandWord");

		// CRLF is first turned into LF so that no entry keeps a trailing CR. Empty lines stay in
		// the list as empty entries.
		string txtDat = textAsset.text.Replace("\r\n", "\n");
		DataBadWord.recommand_words = txtDat.Split(new string[1]{"\n"}, System.StringSplitOptions.None );
		
		CompleteLoad();
		return true;
	}
}

/// <summary>
/// 비속어, 필터링 할 단어를 로드하는 클래스
/// 비속어, 필터링, 단어마다 | 단일문자 로 구분 지어 집니다.
/// </summary>
public class DBReaderBadWord : DBReader<DataTIP> {
	
	public DBReaderBadWord(DataTIP data) : base(data)
	{
	}
	
	/// <summary>
	/// Loads badWord into a static list once per process in the same way; it is not reloaded when
	/// the language changes.
	/// </summary>
	public override bool Read(ABManager.AssetLoader loader)
	{
		if( DataBadWord.words != null){
			CompleteLoad();
			return true;
		}

		TextAsset textAsset = loader.ExtracT<TextAsset>("badWord");

		string txtDat = textAsset.text.Replace("\r\n", "\n");
		DataBadWord.words = txtDat.Split(new string[1]{"\n"}, System.StringSplitOptions.None );
		
		CompleteLoad();
		return true;
	}
}

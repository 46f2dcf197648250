/*
 * Loads world story entries from "world_info", keyed by "world_no". Each row's "desc" value is
 * used as a key into DataString, and SetStoryText splits the string found there into a title and a
 * body on the form before it is added to mData.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DBReaderWorldStory : DBReader<DataWorldStory>
{

	public DBReaderWorldStory(DataWorldStory data) : base(data) { }

	public override bool Read(ABManager.AssetLoader loader)
	{
		if (mData == null)
		{
			return false;
		}

		mData.Format();

		TextAsset file = (TextAsset)loader.ExtracT<TextAsset>("world_info");

		Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
		GameData.LoadBytes(file, "world_no", ref dictionary);

		foreach (Dictionary<string, string> d in dictionary.Values)
		{
			DataFormWorldStory form = new DataFormWorldStory();

			form.worldStoryNo = GameData.GetInt(d, "world_no");

			SetStoryText( form, GameData.GetValue(d, "desc") );

			mData.Add(form);
		}

		CompleteLoad();

		return true;
	}

	private void SetStoryText(DataFormWorldStory form, string filename)
	{
		string StringDB = DataString.Get(filename);

		form.storyTitle = "Title None !!";
		form.storyText = "Description None !!";

		if ( StringDB != null )
		{
			// A split limit of two puts everything after the first newline into the second part,
			// so "Dawn\nA\nB" gives title "Dawn" and text "A\nB". A string with no newline yields
			// one part, so both placeholders stay.
			string[] twoFormat = StringDB.Split(new string[] { "\n" }, 2, System.StringSplitOptions.None);
			if (twoFormat != null && twoFormat.Length > 1)
			{
				form.storyTitle = twoFormat[0];

				StringBuilder sb = new StringBuilder();
				for ( int i=1; i<twoFormat.Length; ++i )
				{
					sb.Append( twoFormat[i] );
				}

				form.storyText = sb.ToString();
			}
		}

	}

}

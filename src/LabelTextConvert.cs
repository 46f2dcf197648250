/*
 * Loads a per-language "key|text" table from Resources into a static dictionary. Each label swaps
 * its own text, used as the key, for the translation in Awake, and keys not in the table fall back
 * to DataString.Get. buildText must run before the labels wake for the table to be used, and
 * ClearList empties it so that the next buildText reloads it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LabelTextConvert : MonoBehaviour
{
	private static Dictionary<string, string> _textList = new Dictionary<string, string>();

	public UILabel mLabel;

	public static string GetString(string key)
	{
		if (!LabelTextConvert._textList.ContainsKey(key))
		{
			return DataString.Get(key);
		}
		return LabelTextConvert._textList[key];
	}

	public static void ClearList()
	{
		LabelTextConvert._textList.Clear();
	}

	public static void buildText()
	{
		// A non-empty table counts as already built, so repeated calls do nothing.
		if (LabelTextConvert._textList.Count > 0)
		{
			return;
		}
        string path = "labeltext." + GameData.Instance.GetNationalCode(GameData.Instance.CurLanguage);
        TextAsset textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        if (textAsset == null)
        {
            Debug.LogWarning("Target LabelText is not exist.....");
            return;
        }
		StringReader stringReader = new StringReader(textAsset.text);
		string text;
		while ((text = stringReader.ReadLine()) != null)
		{
			string[] array = text.Split(new char[]
			{
				'|'
			});
			// Lines that do not split into exactly two parts, including text that contains '|',
			// are skipped. A duplicate key makes Add throw.
			if (array.Length == 2)
			{
				array[1] = DataString.GetLineFeed(array[1]);
				LabelTextConvert._textList.Add(array[0], array[1]);
			}
		}
		stringReader.Close();
	}

	private void Awake()
	{
        if (this.mLabel == null || LabelTextConvert._textList == null)
        {
			return;
		}
		// The label's designed text serves as the lookup key.
		this.mLabel.text = LabelTextConvert.GetString(this.mLabel.text);
	}
}

/*
 * Downloads a manifest bundle from mUrl and checks each listed bundle's size and CRC against the
 * copy under persistentDataPath/download. Once the user confirms a popup, it downloads and saves
 * every bundle that differs or could not be read. StartPatch drives the flow as a coroutine,
 * calling checkPatch for the comparison and saveBundle for each write. mState, mPercent and the
 * file counters let other code follow progress.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class Patcher : MonoBehaviour
{
	public enum PatchState
	{
		STOP = 0,
		START = 1,
		CHECK = 2,
		CHECK_ERROR = -2,
		PATCH = 3,
		PATCH_ERROR = -3,
		COMPLETE = 99,
	}

	public PatchState mState;
	public int mPercent;
	int totalFileCnt;
	int currentFileCnt;
	public bool ignorePatch = false;

	public static string mUrlRoot = string.Empty;
	public static string mUrl = string.Empty;

	public string GetPatchCount()
	{
		return " (" + currentFileCnt + "/" + totalFileCnt + ")";
	}

	/// <summary>
	/// Resolves the download root and the candidate to full paths and throws ArgumentException when
	/// the candidate does not start with the root, as with a key whose parent-directory segments
	/// lead out of the folder. checkPatch and saveBundle both catch it.
	/// </summary>
	private static string getBundlePath(string name)
	{
		string filePath = Application.persistentDataPath + "/download/" + name + ".unity3d";

		string root = Path.GetFullPath(Application.persistentDataPath + "/download/");
		string full = Path.GetFullPath(filePath);
		if (!full.StartsWith(root, StringComparison.Ordinal))
			throw new ArgumentException("Bundle path is outside the download folder: " + name);

		return filePath;
	}
	/// <summary>
	/// Any failure for a key, such as a missing file, an absent field or a rejected path, adds that
	/// key to the download list. The coroutine yields once every 20 keys.
	/// </summary>
	IEnumerator checkPatch(List<string> list, string text)
	{
		int i = 0;
		JsonData json = JsonMapper.ToObject(text);

		foreach (string k in ((IDictionary)json).Keys)
		{
			FileStream fs;
			try
			{
				JsonData data = json[k];

				uint size;
				// LitJson reads a number as int or long depending on its size, so a value above
				// int.MaxValue arrives as long and is then cast to uint.
				if (data["size"].IsInt)
				{
					size = (uint)(int)data["size"];
				}
				else
				{
					size = (uint)(long)data["size"];
				}

				uint crc;
				if (data["crc"].IsInt)
				{
					crc = (uint)(int)data["crc"];
				}
				else
				{
					crc = (uint)(long)data["crc"];
				}

				fs = new FileStream(getBundlePath(k), FileMode.Open, FileAccess.Read);

				// A size mismatch already marks the file, so only same-size files are read whole
				// and checksummed.
				if (size != fs.Length)
				{
					list.Add(k);
				}
				else
				{
					byte[] buffer = new byte[fs.Length];
					fs.Read(buffer, 0, (int)fs.Length);

					if (crc != CRC.CalculateDigest(buffer, 0, (uint)fs.Length))
					{
						list.Add(k);
					}
				}

				fs.Flush();
				fs.Close();
			}
			catch (Exception )
			{
				list.Add(k);
				Debug.Log("There is no AssetBundle.. >>" + k);
			}
			if (++i % 20 == 0)
				yield return 0;
		}
	}

	bool saveBundle(byte[] b, string name)
	{
		try
		{
			string filePath = getBundlePath(name);

			string path = Path.GetDirectoryName(filePath);
			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);

			FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);

			fs.Seek(0, SeekOrigin.Begin);
			fs.Write(b, 0, b.Length);

			fs.Flush();
			fs.Close();
		}
		catch (Exception e)
		{
			Debug.Log(e);
			return false;
		}

		return true;
	}

	int agreePatch = 0;
	public IEnumerator StartPatch()
	{
		Debug.Log("public IEnumerator StartPatch() 0");
		Debug.Log("mUrl:[" + mUrl + "]");
		mState = PatchState.CHECK;

		WWW www = new WWW(mUrl + "patch.txt.unity3d");

		yield return www;

		if (www.error != null)
		{
			Debug.Log ("----------------"+www.error);
			// ERROR
			mState = PatchState.CHECK_ERROR;
			yield break;
		}

		AssetBundle bundle = www.assetBundle;
		TextAsset patch = (TextAsset)bundle.Load("patch");

		// Unload(false) releases the bundle while keeping the loaded TextAsset usable.
		bundle.Unload(false);

		List<string> update = new List<string>();
		Debug.Log("patch.text >> " + patch.text);
		yield return StartCoroutine(checkPatch(update, patch.text));

		if (update.Count == 0)
		{
			// 패치 할 필요 없다.
			mState = PatchState.COMPLETE;
			yield break;
		}

		agreePatch = 0;
		Popup p = Popup.Show(LabelTextConvert.GetString("PATCH_WARNNING"), Popup.Type.OK);
		Villiage.AndroidCPIObject.CallStatic("EndSession");
		p.clickOk = () =>
		{
			agreePatch = 1;
			Villiage.AndroidCPIObject.CallStatic("StartSession");
		};
		// Polls until the popup's OK callback sets agreePatch to 1.
		while (agreePatch == 0)
			yield return new WaitForSeconds(0.0f);

		mState = PatchState.PATCH;

		totalFileCnt = update.Count;
		currentFileCnt = 0;

		foreach (string name in update)
		{
			Debug.Log("patch : " + name);
			www = new WWW(mUrl + "download/" + name + ".unity3d");
			yield return www;

			if (www.error != null)
			{
				Debug.Log(www.error);
				mState = PatchState.PATCH_ERROR;
				yield break;
			}

			// A failed save stops the loop, and files saved earlier stay on disk.
			if (!saveBundle(www.bytes, name))
			{
				mState = PatchState.PATCH_ERROR;
				yield break;
			}

			// After 1 of 3 files, 100 * (1 / 3) gives 33.3, floored to 33; the last file gives
			// 100.
			mPercent = Mathf.FloorToInt(100 * ((float)++currentFileCnt / (float)totalFileCnt));
		}
		mState = PatchState.COMPLETE;
		Debug.Log("public IEnumerator StartPatch() end");
	}
}

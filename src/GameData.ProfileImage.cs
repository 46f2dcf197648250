using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// The profile picture loader Villiage_ZQ runs as a coroutine for the user's picture.
/// </summary>
public partial class GameData
{
	/// <summary>
	/// Shows the picture at url on target, looking in the same places ProfileTexture does: the
	/// profile texture pool, then the file cache (persistentDataPath/user/&lt;file name&gt;.bytes),
	/// then the url, whose bytes are written to the file cache. The picture found is kept in the
	/// pool; an empty url or file name, or a picture found nowhere, shows the default picture.
	/// </summary>
	public IEnumerator LoadImageFromCash(string url, UITexture target)
	{
		string pictureId = string.IsNullOrEmpty(url) ? string.Empty : Path.GetFileName(url);
		if (string.IsNullOrEmpty(pictureId))
		{
			target.mainTexture = GetDefaultProfileTexture();
			yield break;
		}

		Texture2D texture = GetProfileTexture(pictureId);
		if (texture == null)
		{
			string filePath = string.Format("{0}/user/{1}{2}", Application.persistentDataPath, pictureId, ProfileTexture.EXTENTION);
			using (WWW www = new WWW(string.Format("file://{0}", filePath)))
			{
				yield return www;
				if (www.error == null)
				{
					texture = www.texture;
				}
			}

			if (texture == null)
			{
				using (WWW www = new WWW(url))
				{
					yield return www;
					if (www.error == null)
					{
						texture = www.texture;
						string dir = Path.GetDirectoryName(filePath);
						if (!Directory.Exists(dir))
						{
							Directory.CreateDirectory(dir);
						}
						File.WriteAllBytes(filePath, www.bytes);
					}
				}
			}

			if (texture != null)
			{
				SetProfileTexture(pictureId, texture);
			}
		}

		target.mainTexture = texture != null ? (Texture)texture : GetDefaultProfileTexture();
	}
}

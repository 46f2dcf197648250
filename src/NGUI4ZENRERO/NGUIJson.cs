using UnityEngine;
using System.Collections;
using System.Text.Json;

namespace NGUI4ZENRERO
{
	/// <summary>
	/// Reads an avatar's sprite sheet description: a JSON document whose "frames" entry lists the
	/// sprites of the atlas texture (by name, each with its "frame" rectangle x, y, w, h in pixels;
	/// as an object keyed by name or as an array of entries with a "filename"), beside the
	/// avatar's animation data ("data"). Sprite names are taken without their image extension.
	/// </summary>
	public static class NGUIJson
	{
		/// <summary>
		/// Adds the sprites listed in the JSON to the atlas and returns the whole document as
		/// Hashtables (objects) and ArrayLists (arrays). Empty or unreadable text gives an empty
		/// Hashtable and adds nothing.
		/// </summary>
		public static Hashtable LoadSpriteData(UIAtlas atlas, string json)
		{
			Hashtable decoded = jsonDecode(json) as Hashtable;
			if (decoded == null)
			{
				if (!string.IsNullOrEmpty(json))
				{
					Debug.LogError("NGUIJson: the sprite data is not a JSON object");
				}
				return new Hashtable();
			}

			object frames = decoded["frames"];
			if (frames is Hashtable)
			{
				foreach (DictionaryEntry entry in (Hashtable)frames)
				{
					addSprite(atlas, entry.Key as string, entry.Value as Hashtable);
				}
			}
			else if (frames is ArrayList)
			{
				foreach (object item in (ArrayList)frames)
				{
					Hashtable table = item as Hashtable;
					if (table != null)
					{
						addSprite(atlas, table["filename"] as string, table);
					}
				}
			}
			return decoded;
		}

		/// <summary>
		/// The value of a JSON text: Hashtable, ArrayList, string, double, bool or null; null too when
		/// the text is not JSON.
		/// </summary>
		public static object jsonDecode(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return convert(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static void addSprite(UIAtlas atlas, string name, Hashtable data)
		{
			if (atlas == null || string.IsNullOrEmpty(name) || data == null)
			{
				return;
			}
			Hashtable frame = data["frame"] as Hashtable;
			if (frame == null)
			{
				return;
			}

			int dot = name.LastIndexOf('.');
			if (dot > 0)
			{
				name = name.Substring(0, dot);
			}

			UIAtlas.Sprite sprite = atlas.GetSprite(name);
			sprite.outer = new Rect(number(frame["x"]), number(frame["y"]), number(frame["w"]), number(frame["h"]));
			sprite.inner = sprite.outer;
		}

		private static float number(object value)
		{
			return value is double ? (float)(double)value : 0f;
		}

		private static object convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Hashtable table = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						table[p.Name] = convert(p.Value);
					}
					return table;
				case JsonValueKind.Array:
					ArrayList list = new ArrayList();
					foreach (JsonElement item in e.EnumerateArray())
					{
						list.Add(convert(item));
					}
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}

using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace ABManager
{
	/// <summary>
	/// Gives access to the asset bundles that Patcher downloads into persistentDataPath/download.
	/// A bundle named "X" is the file download/X.unity3d; a single-asset bundle is named after its
	/// source file with the extension, as the patch list's own bundle is "patch.txt".
	/// </summary>
	public class ABManager
	{
		private static ABManager _instans;

		// Bundles opened through Get stay open, since their prefabs are instantiated again and again.
		private Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();

		public static ABManager Instans
		{
			get
			{
				if (_instans == null)
				{
					_instans = new ABManager();
				}

				return _instans;
			}
		}

		public static string GetBundlePath(string name)
		{
			return Application.persistentDataPath + "/download/" + name + ".unity3d";
		}

		/// <summary>
		/// Opens the downloaded bundle of that name; null when it was not downloaded or is not a
		/// bundle.
		/// </summary>
		public static AssetBundle OpenBundle(string name)
		{
			string path = GetBundlePath(name);
			if (!File.Exists(path))
			{
				return null;
			}

			return AssetBundle.FromBytes(File.ReadAllBytes(path));
		}

		/// <summary>
		/// A loader for one bundle at a time: LoadAsset, then ExtracT, then Unload.
		/// </summary>
		public AssetLoader GetLoader()
		{
			return new AssetLoader();
		}

		/// <summary>
		/// Takes one asset out of a bundle that stays open. Null when the bundle or the asset is
		/// missing.
		/// </summary>
		public T Get<T>(string bundle, string asset) where T : Object
		{
			AssetBundle ab = null;
			if (!_bundles.TryGetValue(bundle, out ab))
			{
				ab = OpenBundle(bundle);
				if (ab == null)
				{
					Debug.LogError("ABManager: no bundle " + bundle);
					return null;
				}

				_bundles.Add(bundle, ab);
			}

			T result = ab.Load(asset, typeof(T)) as T;
			if (result == null)
			{
				Debug.LogError("ABManager: no " + asset + " in " + bundle);
			}

			return result;
		}
	}
}

using UnityEngine;
using System.Collections;
using System.IO;

namespace ABManager
{
	/// <summary>
	/// Loads one downloaded bundle: LoadAsset(path, ext) opens download/{path}{ext}.unity3d, then
	/// ExtracT takes assets out of it by name until Unload.
	/// </summary>
	public class AssetLoader
	{
		private AssetBundle _bundle;
		private bool _isDone = false;
		private string _error = null;

		public bool isDone
		{
			get { return _isDone; }
		}

		// null while loading or after a load that worked.
		public string error
		{
			get { return _error; }
		}

		public IEnumerator LoadAsset(string path)
		{
			return LoadAsset(path, string.Empty);
		}

		public IEnumerator LoadAsset(string path, string ext)
		{
			Unload();
			_isDone = false;
			_error = null;

			string name = path + ext;
			yield return null;

			if (!File.Exists(ABManager.GetBundlePath(name)))
			{
				_error = "AssetLoader: no bundle " + name;
			}
			else
			{
				_bundle = ABManager.OpenBundle(name);
				if (_bundle == null)
				{
					_error = "AssetLoader: bad bundle " + name;
				}
			}

			if (_error != null)
			{
				Debug.LogError(_error);
			}

			_isDone = true;
		}

		/// <summary>
		/// The named asset of the loaded bundle, or null when there is none.
		/// </summary>
		public T ExtracT<T>(string name) where T : Object
		{
			if (_bundle == null)
			{
				return null;
			}

			return _bundle.Load(name, typeof(T)) as T;
		}

		public void Unload()
		{
			if (_bundle != null)
			{
				_bundle.Unload(false);
				_bundle = null;
			}
		}
	}
}

using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace LorvaTor.SaveModule
{
	/// <summary>
	/// Saves objects as JSON files under Application.persistentDataPath, one file per
	/// SaveFileName.
	/// </summary>
	public class SaveManager : MonoSingleton<SaveManager>
	{
		private const string FILE_EXTENSION = ".json";

		/// <summary>
		/// Null when the file does not exist or cannot be read as a T.
		/// </summary>
		public T Load<T>(string aFileName) where T : BaseSave
		{
			string lPath = GetPath(aFileName);
			if (!File.Exists(lPath))
			{
				return null;
			}

			T lSave;
			try
			{
				lSave = JsonConvert.DeserializeObject<T>(File.ReadAllText(lPath));
			}
			catch (JsonException)
			{
				return null;
			}
			if (lSave != null)
			{
				lSave.SaveFileName = aFileName;
			}
			return lSave;
		}

		public void Save(BaseSave aSave)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(GetPath(aSave.SaveFileName), JsonConvert.SerializeObject(aSave, Formatting.Indented));
		}

		private static string GetPath(string aFileName)
		{
			return Path.Combine(Application.persistentDataPath, aFileName + FILE_EXTENSION);
		}
	}
}

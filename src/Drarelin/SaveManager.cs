using System.IO;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The player's save (game.save): saveData in memory, written to one file per player under
	/// saveGameFolder. Before any player is known it points at an anonymous file.
	/// </summary>
	public class SaveManager
	{
		/// <summary>Save files are stored Base64-encoded (see LocalSaveFile).</summary>
		public static bool ENCRYPT = true;

		public static string saveGameFolder
		{
			get { return Path.Combine(Application.persistentDataPath, "saves"); }
		}

		public SaveData saveData = new SaveData();
		public LocalSaveFile file;
		/// <summary>The player whose file this is; null for the anonymous file.</summary>
		public string userId;
		/// <summary>Set when the local file can't be trusted: the next online progression replaces it whatever its age.</summary>
		public bool overwritable;
		/// <summary>
		/// True from a swap or an online load until the game has read the data into its objects
		/// (GameController.LoadActivitiesData): writing the objects before that would overwrite
		/// the loaded data.
		/// </summary>
		public bool awaitingLoad;

		public SaveManager()
		{
			file = new LocalSaveFile(saveGameFolder, FileNameFor(null), ENCRYPT);
		}

		static string FileNameFor(string user)
		{
			return string.IsNullOrEmpty(user) ? "save.dat" : "save_" + user + ".dat";
		}

		/// <summary>A value of the loaded save, as text (null if absent), e.g. "usid".</summary>
		public string QuickValueTest(string key)
		{
			return saveData.FindValue(key);
		}

		/// <summary>Points the save at this player's file and loads it (empty if there is none).</summary>
		public void SwapFileTo(string user)
		{
			userId = user;
			file = new LocalSaveFile(saveGameFolder, FileNameFor(user), ENCRYPT);
			SaveData loaded = file.LoadFromFile() ? SaveData.FromString(file.content) : null;
			saveData = loaded ?? new SaveData();
			overwritable = false;
			awaitingLoad = true;
			Debug.Log("[SaveManager] save swapped to " + file.path + (loaded != null ? "" : " (new)"));
		}

		/// <summary>
		/// Points the save at a new player's file, empty: the game's objects, which hold the new
		/// player's state, are written into it next.
		/// </summary>
		public void MoveTo(string user)
		{
			userId = user;
			file = new LocalSaveFile(saveGameFolder, FileNameFor(user), ENCRYPT);
			saveData = new SaveData();
			overwritable = false;
			awaitingLoad = false;
		}

		public void MarkAsOverwritable()
		{
			overwritable = true;
		}

		/// <summary>
		/// Loads the progression kept by the back office. It replaces the local save when the local
		/// one is overwritable or when forced; otherwise it is merged over it unless the local save
		/// is more recent. Returns whether anything was loaded.
		/// </summary>
		public bool FromOnlineString(string online, bool force)
		{
			SaveData remote = SaveData.FromString(online);
			if (remote == null)
			{
				Debug.LogWarning("[SaveManager] no online progression, keeping the local save");
				return false;
			}
			if (force || overwritable || saveData.values.Count == 0)
			{
				remote.localKeys.Clear();
				saveData = remote;
				saveData.isDirty = true;
			}
			else if (remote.timestamp < saveData.timestamp)
			{
				Debug.Log("[SaveManager] local save is more recent than the online progression, keeping it");
				return false;
			}
			else
			{
				saveData.Merge(remote);
			}
			overwritable = false;
			awaitingLoad = true;
			Write();
			return true;
		}

		/// <summary>Deletes the current file and empties the save.</summary>
		public void DeleteFile()
		{
			file.DeleteFile();
			saveData = new SaveData();
		}

		public bool Write()
		{
			file.content = saveData.ToFileString();
			file.lastSavedTimestamp = saveData.timestamp;
			bool ok = file.WriteToFile();
			if (ok) saveData.isDirty = false;
			return ok;
		}
	}
}

using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// One file under a folder holding a text content with its version and timestamp. With
	/// encrypt, the file is stored Base64-encoded (a plain reversible encoding, not a secret).
	/// </summary>
	public class LocalSaveFile
	{
		public string folder;
		public string fileName;
		public bool encrypt;

		public int version;
		public long lastSavedTimestamp = -1;

		string _content;
		/// <summary>Setting the content marks the file dirty until the next write.</summary>
		public string content
		{
			get { return _content; }
			set { _content = value; isDirty = true; }
		}

		public bool isDirty;

		class FileFormat
		{
			public int version;
			public long lastSavedTimestamp;
			public string content;
		}

		public LocalSaveFile(string folder, string fileName, bool encrypt)
		{
			this.folder = folder;
			this.fileName = fileName;
			this.encrypt = encrypt;
		}

		public string path { get { return Path.Combine(folder, fileName); } }

		public bool Exists() { return File.Exists(path); }

		/// <summary>False when the file is missing or unreadable; the fields are then unchanged.</summary>
		public virtual bool LoadFromFile()
		{
			if (!File.Exists(path)) return false;
			try
			{
				string text = File.ReadAllText(path);
				// a file written without encryption still reads
				if (!text.TrimStart().StartsWith("{"))
				{
					text = Encoding.UTF8.GetString(Convert.FromBase64String(text.Trim()));
				}
				FileFormat f = JsonConvert.DeserializeObject<FileFormat>(text);
				if (f == null) return false;
				version = f.version;
				lastSavedTimestamp = f.lastSavedTimestamp;
				_content = f.content;
				isDirty = false;
				return true;
			}
			catch (Exception e)
			{
				Debug.LogError("[LocalSaveFile] couldn't read " + path + " : " + e.Message);
				return false;
			}
		}

		/// <summary>
		/// Writes the file (through a temporary file, so a failed write keeps the previous one).
		/// Without force, a file that isn't dirty is left as it is.
		/// </summary>
		public virtual bool WriteToFile(bool force = true)
		{
			if (!force && !isDirty) return true;
			try
			{
				Directory.CreateDirectory(folder);
				string text = JsonConvert.SerializeObject(new FileFormat { version = version, lastSavedTimestamp = lastSavedTimestamp, content = _content });
				if (encrypt) text = Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
				string tmp = path + ".tmp";
				File.WriteAllText(tmp, text);
				File.Copy(tmp, path, true);
				File.Delete(tmp);
				isDirty = false;
				return true;
			}
			catch (Exception e)
			{
				Debug.LogError("[LocalSaveFile] couldn't write " + path + " : " + e.Message);
				return false;
			}
		}

		public bool DeleteFile()
		{
			try
			{
				if (File.Exists(path)) File.Delete(path);
				return true;
			}
			catch (Exception e)
			{
				Debug.LogError("[LocalSaveFile] couldn't delete " + path + " : " + e.Message);
				return false;
			}
		}
	}
}

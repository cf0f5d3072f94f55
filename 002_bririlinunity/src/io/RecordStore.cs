using System.IO;
using UnityEngine;

namespace bririlin.unity.io
{
	/// <summary>
	/// Numbered stores of numbered records, each record a file in the save folder
	/// (persistentDataPath/productName/rs, the folder ActionReplay swaps).
	/// </summary>
	public class RecordStore
	{
		private static readonly object writing_ = new object();

		private readonly int storeId_;

		private RecordStore(int storeId)
		{
			storeId_ = storeId;
		}

		private static string GetFolder()
		{
			return Application.persistentDataPath + "/" + Application.productName + "/rs";
		}

		private static string GetPath(int storeId, int recordId)
		{
			return GetFolder() + "/rs" + storeId + "_" + recordId;
		}

		public static RecordStore OpenRecordStore(int storeId)
		{
			Directory.CreateDirectory(GetFolder());
			return new RecordStore(storeId);
		}

		public void CloseRecordStore()
		{
		}

		/// <summary>The record's bytes, or null when it was never written.</summary>
		public static byte[] ReadRecord(int storeId, int recordId)
		{
			string path = GetPath(storeId, recordId);
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}

		public void WriteRecord(int recordId, byte[] data)
		{
			// Written beside and then moved over, so a failed write leaves the old record whole; one
			// write at a time, as the start-up's worker saves beside the game.
			string path = GetPath(storeId_, recordId);
			lock (writing_) {
				File.WriteAllBytes(path + ".tmp", data);
				File.Move(path + ".tmp", path, true);
			}
		}
	}
}

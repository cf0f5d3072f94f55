using System.IO;

namespace bririlin.unity.io
{
	/// <summary>Files the program writes for the user, under the application's data folder.</summary>
	public static class Storage
	{
		/// <summary>Writes a file (its folders made as needed); append adds to its end.</summary>
		public static void Write(int place, bool append, string name, byte[] data)
		{
			string path = Path.Combine(UnityEngine.Application.persistentDataPath, name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (FileStream file = new FileStream(path, append ? FileMode.Append : FileMode.Create)) {
				file.Write(data, 0, data.Length);
			}
		}
	}
}

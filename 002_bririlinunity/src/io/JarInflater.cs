using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace bririlin.unity.io
{
	/// <summary>
	/// Reads the files of an archive: a zip given as bytes (no bytes: an empty archive), or one
	/// shipped beside the program by name, whose files are the folder res/name.
	/// </summary>
	public class JarInflater
	{
		private readonly Dictionary<string, byte[]> files_ = new Dictionary<string, byte[]>();
		private readonly string folder_;

		public JarInflater(byte[] archive)
		{
			if (archive == null) {
				return;
			}
			using (ZipArchive zip = new ZipArchive(new MemoryStream(archive), ZipArchiveMode.Read)) {
				foreach (ZipArchiveEntry entry in zip.Entries) {
					MemoryStream content = new MemoryStream();
					using (Stream stream = entry.Open()) {
						stream.CopyTo(content);
					}
					files_[entry.FullName] = content.ToArray();
				}
			}
		}

		public JarInflater(string archiveName)
		{
			folder_ = Path.Combine(AppContext.BaseDirectory, "res", archiveName);
		}

		public bool Exist(string name)
		{
			return folder_ == null ? files_.ContainsKey(name) : File.Exists(Path.Combine(folder_, name));
		}

		/// <summary>The file's bytes, or null when the archive has no such file.</summary>
		public byte[] GetData(string name)
		{
			if (!Exist(name)) {
				return null;
			}
			return folder_ == null ? files_[name] : File.ReadAllBytes(Path.Combine(folder_, name));
		}

		public void Close()
		{
			files_.Clear();
		}
	}
}

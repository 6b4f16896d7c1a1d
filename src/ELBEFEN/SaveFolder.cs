using System;
using System.IO;

namespace ELBEFEN
{
	/// <summary>
	/// The folder of saved games.
	/// </summary>
	public class SaveFolder
	{
		/// <summary>
		/// Lists the names of the saved games, creating the folder if it is missing.
		/// </summary>
		/// <param name="path">The folder of saved games.</param>
		/// <param name="pattern">The search pattern of saved games.</param>
		/// <returns>The file names without the folder.</returns>
		public static string[] Files(string path, string pattern)
		{
			// This does nothing if the folder exists, so the listing never fails on a missing
			// folder.
			Directory.CreateDirectory(path);
			string[] files = Directory.GetFiles(path, pattern);
			for(int i = 0; i < files.Length; i++)
				files[i] = Path.GetFileName(files[i]);
			// Sorting makes the order independent of how the file system returns entries.
			Array.Sort(files);
			return files;
		}
	}
}

using System.Text;
using System.IO;

namespace Battle
{
	// Represents a skin in an md2 file.
	public struct Skin
	{
		// Name of the skin.
		private string name;

		// Read-only property for names.
		public string Name
		{
			get { return name; }
		}

		// Reads a skin from an md2 file.
		public void Read(BinaryReader reader)
		{
			// Read the name.
			byte[] letters = reader.ReadBytes(64);
			Decoder d = System.Text.Encoding.ASCII.GetDecoder();
			char[] chars = new char[64];
			d.GetChars(letters, 0, 64, chars, 0);
			StringBuilder builder = new StringBuilder();
			builder.Append(chars, 0, 64);
			// The field is a fixed 64 bytes; only the text before the first null character is kept
			// as the name.
			name = builder.ToString().Split('\0')[0];
		}
	}
}

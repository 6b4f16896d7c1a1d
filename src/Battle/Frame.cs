using System.Text;
using System.IO;

namespace Battle
{
	// Represents a keyframe in an md2 file.
	public struct Frame
	{
		// The name of the keyframe.
		private string name;

		// Represents the world-position of the vertices.
		private float[] vertices;

		// Represents the normals of the vertices.
		private float[] normals;

		// Read-only properties.
		public float[] Vertices { get { return vertices; } }
		public float[] Normals { get { return normals; } }

		// Reads the frame from an md2 file.
		public void Read(BinaryReader reader, int vertexCount)
		{
			// Read the scale factors.
			Vector scale = new Vector(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());

			// Read the translation factors.
			Vector translate = new Vector(
				reader.ReadSingle(),
				reader.ReadSingle(),
				reader.ReadSingle());

			// Read the name.
			byte[] letters = reader.ReadBytes(16);
			System.Text.Decoder d = System.Text.Encoding.ASCII.GetDecoder();
			char[] chars = new char[16];
			// All 16 bytes are decoded, so any padding after the name stays in the string.
			d.GetChars(letters, 0, 16, chars, 0);
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append(chars, 0, 16);
			name = builder.ToString();

			// Initialize the vertex and normal arrays.
			vertices = new float[vertexCount * 3];
			normals = new float[vertexCount * 3];

			// Read the vertices.
			Vertex v = new Vertex();
			for(int i = 0; i < vertexCount; i++)
			{
				// Read the vertex.
				v.Read(reader);

				// Calculate the world position.
				vertices[i * 3 + 0] = v.Coordinates[0] * scale.X + translate.X;
				vertices[i * 3 + 1] = v.Coordinates[1] * scale.Y + translate.Y;
				vertices[i * 3 + 2] = v.Coordinates[2] * scale.Z + translate.Z;

				// Get the normal.
				Vector normal = MD2Normals.GetNormal(v.NormalIndex);
				normals[i * 3 + 0] = normal.X;
				normals[i * 3 + 1] = normal.Y;
				normals[i * 3 + 2] = normal.Z;
			}
		}

		// Gives each corner of the triangles its own vertex and normal, in the order of the corners,
		// so that a vertex shared by triangles can take other texture coordinates in each.
		public void SplitCorners(ushort[] vertexIndices)
		{
			// Call once after Read: afterwards the arrays no longer follow the original vertex
			// numbering.
			float[] cornerVertices = new float[vertexIndices.Length * 3];
			float[] cornerNormals = new float[vertexIndices.Length * 3];
			// Index i covers corner i / 3 and component i % 3, so i = 7 is the Y of corner 2.
			for(int i = 0; i < cornerVertices.Length; i++)
			{
				cornerVertices[i] = vertices[vertexIndices[i / 3] * 3 + i % 3];
				cornerNormals[i] = normals[vertexIndices[i / 3] * 3 + i % 3];
			}
			vertices = cornerVertices;
			normals = cornerNormals;
		}
	}
}

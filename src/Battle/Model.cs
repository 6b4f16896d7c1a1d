using System;
using System.IO;
using System.Drawing;
using Tao.OpenGl;

namespace Battle
{
	/// <summary>
	/// Class to hold a model.
	/// </summary>
	public class Model
	{
		/// <summary>
		/// The first two header ints must match these, or loading throws before any data is read.
		/// </summary>
		private const int headerId = 844121161;
		private const int version = 8;

		private Skin[] skins;
		private Frame[] frames;
		private Triangles triangles;

		/// <summary>
		/// Construct model from file.
		/// </summary>
		/// <param name="filename"></param>
		public Model(string filename)
		{
			Load(filename);
		}

		/// <summary>
		/// Load model from a file and store it in this instance.
		/// </summary>
		/// <param name="filename"></param>
		public void Load(string filename)
		{
			// Try to open file for reading
			BinaryReader reader = new BinaryReader(File.Open(filename, FileMode.Open));

			// The stream is open from here on; the finally block closes it on format errors and
			// short reads as well.
			try
			{
				// Test header
				if (reader.ReadInt32() != headerId)
					throw new Exception("Wrong file format");
				if (reader.ReadInt32() != version)
					throw new Exception("Wrong file version");

				// Size of texture
				Point texSize = new Point(reader.ReadInt32(), reader.ReadInt32());
				// Unused header fields are still read so the reader keeps to the field order.
				reader.ReadInt32(); // frame size
				// Skins and vertices
				int skinCount = reader.ReadInt32();
				int vertexCount = reader.ReadInt32();
				// Texture coordinates and triangles
				int texCoordCount = reader.ReadInt32();
				int triangleCount = reader.ReadInt32();
				reader.ReadInt32(); // command count
				// Frames
				int frameCount = reader.ReadInt32();
				int skinOffset = reader.ReadInt32();
				int texCoordOffset = reader.ReadInt32();
				int triangleOffset = reader.ReadInt32();
				int frameOffset = reader.ReadInt32();
				reader.ReadInt32(); // command offset

				// Read data
				reader.BaseStream.Seek(skinOffset, SeekOrigin.Begin);
				// Each block is reached by seeking to its offset, so the read order need not
				// follow the file layout.
				skins = new Skin[skinCount];
				// skins[i] is an array element, so Read fills the stored struct; reading into a
				// local or foreach copy would lose the data. The same holds for coords and frames
				// below.
				for (int i = 0; i < skinCount; i ++)
					skins[i].Read(reader);

				// Read texture coordinates
				reader.BaseStream.Seek(texCoordOffset, SeekOrigin.Begin);
				TexCoord[] coords = new TexCoord[texCoordCount];
				for (int i = 0; i < texCoordCount; i ++)
					coords[i].Read(reader, texSize);

				// Read triangles
				reader.BaseStream.Seek(triangleOffset, SeekOrigin.Begin);
				// Triangles are read before frames because SplitCorners needs their vertex
				// indices.
				triangles = new Triangles();
				triangles.Read(reader, triangleCount, coords);
			
				// Read frames
				reader.BaseStream.Seek(frameOffset, SeekOrigin.Begin);
				frames = new Frame[frameCount];
				for (int i = 0; i < frameCount; i ++)
				{
					frames[i].Read(reader, vertexCount);
					// After splitting, each frame has one vertex per corner in the order of
					// TexCoords, so glDrawArrays needs no index buffer.
					frames[i].SplitCorners(triangles.VertexIndices);
				}
			}
			finally
			{
				// Close stream
				reader.Close();
			}
		}

		/// <summary>
		/// Render the model with given frame.
		/// </summary>
		/// <param name="frame"></param>
		public void Render(int frame)
		{
			// Out of range?
			if (frame < 0 || frame >= frames.Length)
				throw new Exception("Frame is out of range");

			// Enable vertex and texture arrays
			Gl.glEnableClientState(Gl.GL_VERTEX_ARRAY);
			Gl.glEnableClientState(Gl.GL_TEXTURE_COORD_ARRAY);

			// Render with vector array
			Gl.glVertexPointer(3, Gl.GL_FLOAT, 0, frames[frame].Vertices);
			Gl.glTexCoordPointer(2, Gl.GL_FLOAT, 0, triangles.TexCoords);
			// The count is in corners, three per triangle.
			Gl.glDrawArrays(Gl.GL_TRIANGLES, 0, triangles.VertexIndices.Length);
			
			// Disable vertex array
			Gl.glDisableClientState(Gl.GL_VERTEX_ARRAY);
			// Disabled again so later draw calls do not read these arrays.
			Gl.glDisableClientState(Gl.GL_TEXTURE_COORD_ARRAY);
		}

		/// <summary>
		/// Show animation between two frames.
		/// </summary>
		public void RenderAnimation(int firstFrame, int secondFrame)
		{
			// Out of range?
			if (firstFrame < 0 || firstFrame >= frames.Length || secondFrame < 0 || secondFrame >= frames.Length)
				throw new Exception("Frame is out of range");

			// Enable vertex and texture arrays
			Gl.glEnableClientState(Gl.GL_VERTEX_ARRAY);
			Gl.glEnableClientState(Gl.GL_NORMAL_ARRAY);
            Gl.glEnableClientState(Gl.GL_COLOR_ARRAY);
            Gl.glEnableClientState(Gl.GL_TEXTURE_COORD_ARRAY);

			// Render with vector array
			Gl.glVertexPointer(3, Gl.GL_FLOAT, 0, frames[firstFrame].Vertices);
			Gl.glNormalPointer(Gl.GL_FLOAT, 0, frames[firstFrame].Normals);
			Gl.glColorPointer(3, Gl.GL_FLOAT, 0, frames[secondFrame].Vertices);
			Gl.glTexCoordPointer(2, Gl.GL_FLOAT, 0, triangles.TexCoords);
			Gl.glDrawArrays(Gl.GL_TRIANGLES, 0, triangles.VertexIndices.Length);
			
			// Disable vertex array
			Gl.glDisableClientState(Gl.GL_VERTEX_ARRAY);
            Gl.glDisableClientState(Gl.GL_NORMAL_ARRAY);
            Gl.glDisableClientState(Gl.GL_COLOR_ARRAY);
            Gl.glDisableClientState(Gl.GL_TEXTURE_COORD_ARRAY);
		}
	}

	#region Structures

	/// <summary>
	/// Structure to hold vertex data.
	/// </summary>
	public struct Vertex
	{
		private byte[] coordinates;
		private byte normalIndex;

		#region Accessors
		public byte[] Coordinates
		{
			get
			{
				return coordinates;
			}
		}

		public byte NormalIndex
		{
			get
			{
				return normalIndex;
			}
		}
		#endregion

		/// <summary>
		/// Read vertex data from open file.
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			// Four bytes per vertex: three packed coordinates and one normal index for MD2Normals.
			coordinates = reader.ReadBytes(3);
			normalIndex = reader.ReadByte();
		}
	}

	/// <summary>
	/// Structure to hold texture coordinates.
	/// </summary>
	public struct TexCoord
	{
		private float s;
		private float t;

		#region Accessors
		public float S
		{
			get
			{
				return s;
			}
		}

		public float T
		{
			get
			{
				return t;
			}
		}
		#endregion

		/// <summary>
		/// Read texcoord from an open file.
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader, Point size)
		{
			short u = reader.ReadInt16();
			short v = reader.ReadInt16();
			// Texel coordinates become fractions of the texture size: u = 128 on a 256-wide
			// texture gives 0.5.
			s = (float)u / size.X;
			t = (float)v / size.Y;
		}
	}

	/// <summary>
	/// Structure to hold triangle information.
	/// </summary>
	public struct Triangles
	{
		private ushort[] vertexIndices;
		private float[] texCoords;

		#region Accessors
		public ushort[] VertexIndices
		{
			get
			{
				return vertexIndices;
			}
		}

		public float[] TexCoords
		{
			get
			{
				return texCoords;
			}
		}
		#endregion

		/// <summary>
		/// Read triangle information from file.
		/// </summary>
		/// <param name="triangleCount"></param>
		/// <param name="coords"></param>
		public void Read(BinaryReader reader, int triangleCount, TexCoord[] coords)
		{
			// Three indices per triangle and two floats per corner.
			vertexIndices = new ushort[triangleCount * 3];
			texCoords = new float[triangleCount * 3 * 2];

			for (int i = 0; i < triangleCount; i ++)
			{
				// Read vertex indices
				for (int j = 0; j < 3; j ++)
					vertexIndices[i * 3 + j] = reader.ReadUInt16();

				// Read texture coordinates, each corner its own
				for (int j = 0; j < 3; j ++)
				{
					// Per triangle, the file holds three vertex indices and then three texture
					// coordinate indices. An index past the end of coords throws
					// IndexOutOfRangeException.
					ushort index = reader.ReadUInt16();
					texCoords[(i * 3 + j) * 2] = coords[index].S;
					texCoords[(i * 3 + j) * 2 + 1] = coords[index].T;
				}
			}
		}
	}
	#endregion
}

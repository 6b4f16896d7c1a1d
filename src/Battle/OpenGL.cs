using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

using Tao.OpenGl;
using Tao.Platform.Windows;

namespace Battle
{
	/// <summary>
	/// Static wrapper for a single window's device and rendering contexts. Init must succeed before
	/// any other member is used, since every GL call goes to the context made current there.
	/// </summary>
	public class OpenGL
	{
		private static bool initialized = false;
		private static IntPtr deviceContext;
		private static IntPtr renderingContext;
		private static IntPtr windowHandle;

		// Initializes the OpenGL context.
		public static void Init(IntPtr handle)
		{
			// Set up the pixel format.
			Gdi.PIXELFORMATDESCRIPTOR pfd = new Gdi.PIXELFORMATDESCRIPTOR();
			// GDI needs nSize to hold the marshalled size of the descriptor.
			pfd.nSize = (short)Marshal.SizeOf(pfd);
			pfd.nVersion = 1;
			// Double buffering is required because frames are presented through SwapBuffers.
			pfd.dwFlags = Gdi.PFD_DRAW_TO_WINDOW | Gdi.PFD_SUPPORT_OPENGL | Gdi.PFD_DOUBLEBUFFER;
			pfd.iPixelType = Gdi.PFD_TYPE_RGBA;
			pfd.iLayerType = Gdi.PFD_MAIN_PLANE;

			// Get a device context.
			windowHandle = handle;
			deviceContext = User.GetDC(handle);
			if (deviceContext == IntPtr.Zero)
			{
				System.Windows.Forms.MessageBox.Show("Can't Create A GL Device Context.", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error); 
				// Each failure shows a message box and returns with initialized still false, so
				// every later step is skipped.
				return;
			}

			// Find a suitable pixel format.
			int pixelFormat = Gdi.ChoosePixelFormat(deviceContext, ref pfd);
			if (pixelFormat == 0)
			{
				System.Windows.Forms.MessageBox.Show("Can't Find A Suitable PixelFormat.", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error); 
				return;
			}

			// Set the pixel format.
			if (!Gdi.SetPixelFormat(deviceContext, pixelFormat, ref pfd))
			{
				System.Windows.Forms.MessageBox.Show("Can't Set The PixelFormat.", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error); 
				return;
			}

			// Create the OpenGL context.
			renderingContext = Wgl.wglCreateContext(deviceContext);
			if (renderingContext == IntPtr.Zero)
			{
				System.Windows.Forms.MessageBox.Show("Can't Create A GL Rendering Context.", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				return;
			}

			// Make the context the current context.
			if (!Wgl.wglMakeCurrent(deviceContext, renderingContext))
			{
				System.Windows.Forms.MessageBox.Show("Can't Activate The GL Rendering Context.", "ERROR", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error); 
				return;
			}

			initialized = true;
		}

		// Called to update the screen.
		public static void SwapBuffers()
		{
			Gdi.SwapBuffers(deviceContext);
		}

		// Performs cleanup.
		public static void ShutDown()
		{
			// The context is released from the thread before it is deleted. The device context it
			// was created on is released last.
			Wgl.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero);
			Wgl.wglDeleteContext(renderingContext);
			User.ReleaseDC(windowHandle, deviceContext);
			initialized = false;
		}

		// Loads a 2D texture and returns its name.
		public static int Load2DTexture(string name)
		{
			// Load the image.
			Image img = Image.FromFile(name);

			// Convert image data to RGBA array.
			byte[] data = new byte[img.Width * img.Height * 4];
			Color color;
			// Every 4 bytes hold one pixel. Pixel i / 4 maps to column (i / 4) % Width and row (i
			// / 4) / Width. With width 64 and i 264, pixel 66 is at x 2, y 1.
			for(int i = 0; i < data.Length; i += 4)
			{
				color = (img as Bitmap).GetPixel((i / 4) % img.Width, (i / 4) / img.Width);
				data[i] = color.R;
				data[i + 1] = color.G;
				data[i + 2] = color.B;
				data[i + 3] = color.A;
			}

			// Generate a texture name.
			int result;
			Gl.glGenTextures(1, out result);

			// Bind the texture and specify its parameters.
			Gl.glBindTexture(Gl.GL_TEXTURE_2D, result);
			Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, Gl.GL_REPEAT);
			Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, Gl.GL_REPEAT);
			Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, Gl.GL_LINEAR);
			Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, Gl.GL_LINEAR);
			Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, Gl.GL_RGBA, img.Width, img.Height, 0, Gl.GL_RGBA, Gl.GL_UNSIGNED_BYTE, data);
			// Unbinding keeps later drawing from using this texture by accident.
			Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
			img.Dispose();
			return result;
		}

		// Loads a GLSL shader program and returns its name.
		public static int LoadProgram(string name)
		{
			// Create a program.
			int result = Gl.glCreateProgram();

			// Create and attach the vertex shader.
			int vertexShader = LoadShader(Gl.GL_VERTEX_SHADER, "data/shaders/" + name + ".vert");
			Gl.glAttachShader(result, vertexShader);

			// Create and attach the fragment shader.
			int fragmentShader = LoadShader(Gl.GL_FRAGMENT_SHADER, "data/shaders/" + name + ".frag");
			Gl.glAttachShader(result, fragmentShader);

			// Link the program.
			Gl.glLinkProgram(result);

			// Check for link errors.
			int linked;
			Gl.glGetProgramiv(result, Gl.GL_LINK_STATUS, out linked);
			// A failed link shows the log but still returns the program name.
			if(linked == 0)
			{
				int length;
				Gl.glGetProgramiv(result, Gl.GL_INFO_LOG_LENGTH, out length);
				System.Text.StringBuilder err = new System.Text.StringBuilder(length);
				Gl.glGetInfoLogARB(result, length, out length, err);
				System.Windows.Forms.MessageBox.Show("Failed to link the program:\n" + err);
			}

			return result;
		}

		// Loads a GLSL shader and returns its name.
		private static int LoadShader(int type, string filename)
		{
			// Count the number of lines in the file.
			StreamReader reader = File.OpenText(filename);
			// The file is read twice. The first pass only counts lines so the source array can be
			// sized.
			int lines = 0;
			string line = reader.ReadLine();
			while(line != null)
			{
				line = reader.ReadLine();
				lines++;
			}
			reader.Close();

			// Read the shader source into an array of strings.
			// Add a newline to each line because it isn't
			// returned by StreamReader.ReadLine().
			reader = File.OpenText(filename);
			string[] source = new string[lines];
			for(int i = 0; i < source.Length; i++)
			{
				source[i] = reader.ReadLine() + '\n' + '\0';
			}
			reader.Close();

			// Create a shader.
			int result = Gl.glCreateShader(type);

			// Pass the source to the shader.
			Gl.glShaderSourceARB(result, source.Length, source, null);

			// Compile the shader.
			Gl.glCompileShader(result);

			// Check for compile errors.
			int compiled;
			Gl.glGetShaderiv(result, Gl.GL_COMPILE_STATUS, out compiled);
			if(compiled == 0)
			{
				// lines is reused to hold the log length, since the line count is no longer
				// needed.
				Gl.glGetShaderiv(result, Gl.GL_INFO_LOG_LENGTH, out lines);
				System.Text.StringBuilder err = new System.Text.StringBuilder(lines);
				Gl.glGetInfoLogARB(result, lines, out lines, err);
				System.Windows.Forms.MessageBox.Show("Failed to compile the shader:\n" + err);
			}
			// The shader name is returned even if compilation failed.
			return result;
		}
	}
}

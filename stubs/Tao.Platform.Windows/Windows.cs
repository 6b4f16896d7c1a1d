// Stand-in for Tao.Platform.Windows, whose Gdi, User and Wgl call gdi32, user32 and opengl32 and
// so run on Windows only. It holds only what src/Battle/OpenGL.cs calls, and makes and shows the
// OpenGL context of a window through GLX (Debian's Tao.Platform.X11) on a display connection of
// its own. A device context here is the X window itself (Control.Handle under Mono's X11 forms).
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Tao.Platform.X11;

namespace Tao.Platform.Windows
{
	public static class Gdi
	{
		public const int PFD_DOUBLEBUFFER = 1;
		public const int PFD_DRAW_TO_WINDOW = 4;
		public const int PFD_SUPPORT_OPENGL = 32;
		public const byte PFD_TYPE_RGBA = 0;
		public const byte PFD_MAIN_PLANE = 0;

		[StructLayout(LayoutKind.Sequential)]
		public struct PIXELFORMATDESCRIPTOR
		{
			public short nSize;
			public short nVersion;
			public int dwFlags;
			public byte iPixelType;
			public byte iLayerType;
		}

		// Chosen visuals; a pixel format is an index into it, counted from 1.
		private static ArrayList visuals = new ArrayList();
		// The visual set for each window.
		private static Hashtable windowVisuals = new Hashtable();

		public static int ChoosePixelFormat(IntPtr deviceContext, ref PIXELFORMATDESCRIPTOR pixelFormatDescriptor)
		{
			ArrayList attributes = new ArrayList();
			if (pixelFormatDescriptor.iPixelType == PFD_TYPE_RGBA)
				attributes.Add(Glx.GLX_RGBA);
			if ((pixelFormatDescriptor.dwFlags & PFD_DOUBLEBUFFER) != 0)
				attributes.Add(Glx.GLX_DOUBLEBUFFER);
			// Picking reads the depth buffer, so one is asked for.
			attributes.AddRange(new int[] { Glx.GLX_RED_SIZE, 8, 9, 8, 10, 8, Glx.GLX_DEPTH_SIZE, 24, 0 });
			IntPtr visual = Glx.glXChooseVisual(User.Display, User.XDefaultScreen(User.Display), (int[])attributes.ToArray(typeof(int)));
			if (visual == IntPtr.Zero)
				return 0;
			visuals.Add(visual);
			return visuals.Count;
		}

		public static bool SetPixelFormat(IntPtr deviceContext, int pixelFormat, ref PIXELFORMATDESCRIPTOR pixelFormatDescriptor)
		{
			if (pixelFormat < 1 || pixelFormat > visuals.Count)
				return false;
			windowVisuals[deviceContext] = visuals[pixelFormat - 1];
			return true;
		}

		internal static IntPtr VisualOf(IntPtr deviceContext)
		{
			return windowVisuals[deviceContext] == null ? IntPtr.Zero : (IntPtr)windowVisuals[deviceContext];
		}

		/// <summary>
		/// This always returns true, whereas the Win32 SwapBuffers returns false when it fails.
		/// </summary>
		public static bool SwapBuffers(IntPtr deviceContext)
		{
			Glx.glXSwapBuffers(User.Display, deviceContext);
			return true;
		}
	}

	public static class User
	{
		private static IntPtr display;

		[DllImport("libX11.so.6")]
		private static extern IntPtr XOpenDisplay(IntPtr displayName);

		[DllImport("libX11.so.6")]
		internal static extern int XDefaultScreen(IntPtr display);

		internal static IntPtr Display
		{
			get
			{
				if (display == IntPtr.Zero)
					display = XOpenDisplay(IntPtr.Zero);
				return display;
			}
		}

		public static IntPtr GetDC(IntPtr windowHandle)
		{
			return Display == IntPtr.Zero ? IntPtr.Zero : windowHandle;
		}

		// The window is its own device context, so there is nothing to release.
		public static bool ReleaseDC(IntPtr windowHandle, IntPtr deviceContext)
		{
			return deviceContext == windowHandle;
		}
	}

	public static class Wgl
	{
		public static IntPtr wglCreateContext(IntPtr deviceContext)
		{
			IntPtr visual = Gdi.VisualOf(deviceContext);
			if (visual == IntPtr.Zero)
				return IntPtr.Zero;
			return Glx.glXCreateContext(User.Display, visual, IntPtr.Zero, true);
		}

		public static bool wglMakeCurrent(IntPtr deviceContext, IntPtr renderingContext)
		{
			return Glx.glXMakeCurrent(User.Display, deviceContext, renderingContext);
		}

		/// <summary>
		/// This always returns true, whereas the Win32 wglDeleteContext returns false when it
		/// fails.
		/// </summary>
		public static bool wglDeleteContext(IntPtr renderingContext)
		{
			Glx.glXDestroyContext(User.Display, renderingContext);
			return true;
		}
	}
}

using System;
using System.Drawing.Imaging;

namespace ELBEFEN
{
	/// <summary>
	/// Entry point of the application.
	/// </summary>
    class Program
    {
        /// <summary>
        /// The Windows Forms UI thread needs a single-threaded apartment.
        /// </summary>
        [STAThread]
		static void Main() 
		{
			System.Windows.Forms.Application.Run(new guiWindow());
			// This runs only after the window's message loop ends.
			Elements.AudioEngine.Close();
		}
    }
}

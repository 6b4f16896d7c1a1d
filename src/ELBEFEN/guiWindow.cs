using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Elements;


namespace ELBEFEN
{
	/// <summary>
	/// Graphics user interface for game "Kingdom of Desires"
	/// </summary>
	 
	public class guiWindow : Form
	{
		/// <summary>
		/// Common constructor.
		/// </summary>
		public guiWindow() : base()
		{
			AudioEngine.Init();
			AudioEngine.LoadSound("Click", "data/audio/click.wav");
			AudioEngine.LoadSound("Message", "data/audio/scroll.wav");
			AudioEngine.LoadSound("Plan", "data/audio/newyear.wav");
			this.Size = new Size(1280, 1024);
			this.ControlBox = false;
			this.FormBorderStyle = FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GUIForm";
	
			this.StartPosition = FormStartPosition.CenterScreen;
			// Reading Handle creates the native window, so size and border style are set above
			// first. GUI.Current is used only after this call.
			GUI.Create(this.Handle);
			GUI.Current.AddMainMenu();
			Paint += new PaintEventHandler(this.guiWindow_Paint);
		}

		
		/// <summary>
		/// Paintes background of game without system of OS.
		/// </summary>
		/// <param name="args">Standart arguments of paint event.</param>
		protected override void OnPaintBackground(PaintEventArgs args)
		{
			// Left empty so the default fill with BackColor does not clear the window before
			// GUI.Current.Draw paints the scene, which avoids flicker.
			;
		}

		/// <summary>
		/// Paints scene of game.
		/// </summary>
		/// <param name="sender">link on parent object.</param>
		/// <param name="e">Standart arguments of paint event.</param>
		private void guiWindow_Paint(object sender, PaintEventArgs e)
		{
			GUI.Current.Draw();
		}
	}
}

/*
 * Draws the full-window main-menu image and then the windows held in GuiStore slots 2 and 3 on top
 * of it. It creates the window in slot 2 when constructed and closes it when the menu itself
 * closes, clearing slot 0 and redrawing the whole surface.
 */
using Tao.OpenGl;
using Tao.Platform.Windows;
using System.Drawing;
using System.Windows.Forms;

namespace ELBEFEN
{
	public class MainMenu : IGui
	{
		#region IGUI

		public override void Draw(Graphics g)
		{
			g.DrawImage(
				GUI.Current.bitmapMainMenu,
				this.destArea,
				0, 0, GUI.Current.bitmapMainMenu.Width,
				GUI.Current.bitmapMainMenu.Height,
				GraphicsUnit.Pixel);

			if(GUI.Current.GuiStore[2] != null)
				(GUI.Current.GuiStore[2] as IGui).Draw(g);
			if(GUI.Current.GuiStore[3] != null)
				(GUI.Current.GuiStore[3] as IGui).Draw(g);
			

			// The small label goes into destState, a 200 by 10 strip at the bottom-right corner of
			// the client area.
			using (Font font = new Font("Arial", 7))
				g.DrawString("29.11.06DevTeam\tbuild_X.XX_Enjoy", font,
					Brushes.Black, destState);
		}

	
		public override void Close()
		{
			if(GUI.Current.GuiStore[2] != null)
				(GUI.Current.GuiStore[2] as IGui).Close();

			GUI.Current.GuiStore[0] = null;
			GUI.Current.Draw();
		}
		#endregion IGUI

		#region PRIVATE

		//Destination-rectangles
		private Rectangle destArea;

		private Rectangle destState;

		#endregion PRIVATE

		#region CONSTRUCTOR

		public MainMenu():base()
		{
			this.Init();
			// Init must run first, because the new window is placed from destArea: 104 pixels left
			// of the horizontal middle, at the vertical middle.
			GUI.Current.GuiStore[2] = new NewGameW(new Point(this.destArea.Width/2 - 104, this.destArea.Height/2));
		}

		private  void Init()
		{

			this.destArea = Control.FromHandle(
				GUI.Current.Handle).ClientRectangle;

			this.destState = new Rectangle(this.destArea.Right -200, this.destArea.Bottom - 12, 200, 10);
			
			

		}
		#endregion CONSTRUCTOR
	}
}

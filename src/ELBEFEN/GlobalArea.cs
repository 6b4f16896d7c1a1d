/*
 * Draws a fixed-height panel with the active world's player name and its secular and clerical
 * reputation values. The constructor and the Location setter both call Init, which works out every
 * destination rectangle from the location, the treasury bitmap width and small-font text sizes.
 * Draw only paints into those stored rectangles, reading Player on each call so the numbers stay
 * current. Moving the panel must go through Location so the rectangles are rebuilt.
 */
using System.Drawing;

namespace ELBEFEN
{
	public class GlobalArea
	{
		private const string sSecularReputation = "Secular reputation ";
		private const string sClericalReputation = "Clerical reputation ";

		private Point location;
		private int width;
		private int height;

		Rectangle destArea;

		Rectangle destName;
		Rectangle destSecularReputation;
		Rectangle destClericalReputation;
		Rectangle destSecularReputationValue;
		Rectangle destClericalReputationValue;

		/// <summary>
		/// Looked up through World.ActiveWorld on every access, so it follows whichever world is
		/// active when Draw runs.
		/// </summary>
		public Elements.Lord Player
		{
			get 
			{ 
				return Elements.World.ActiveWorld.Player; 
			}
		}

		public GlobalArea(Point location)
		{
			this.location = location;
			// The panel is as wide as the treasury bitmap, and its height is fixed at 64 pixels.
			this.width = GUI.Current.bitmapTreasury.Width;
			this.height = 64;
			Init();
		}

		void Init()
		{
			// The 1x1 bitmap exists only to get a Graphics for MeasureString; both are disposed at
			// the end of Init.
			Bitmap bitmap = new Bitmap(1, 1);
			Graphics g = Graphics.FromImage (bitmap);

			destArea = new Rectangle (location.X, location.Y, this.width, this.height);

			// Layout: a 20-pixel name row on top, then the two labels stacked with 4-pixel gaps,
			// and 30-pixel value boxes set 4 pixels in from the right edge on the labels' rows.
			destName = new Rectangle (destArea.X, destArea.Y, destArea.Width, 20);
			destSecularReputation = new Rectangle (destArea.X + 4, destName.Bottom + 4, (int)g.MeasureString (sSecularReputation, GUI.Current.fontSmall).Width + 2, (int) g.MeasureString(sSecularReputation, GUI.Current.fontSmall).Height);
			destClericalReputation = new Rectangle (destSecularReputation.X, destSecularReputation.Bottom + 4, (int)g.MeasureString (sClericalReputation, GUI.Current.fontSmall).Width + 2, (int) g.MeasureString(sClericalReputation, GUI.Current.fontSmall).Height);
			destSecularReputationValue = new Rectangle (destArea.Right - 30 - 4, destSecularReputation.Y, 30, destSecularReputation.Height);
			destClericalReputationValue = new Rectangle (destArea.Right - 30 - 4, destClericalReputation.Y, 30, destClericalReputation.Height);
			g.Dispose();
			bitmap.Dispose();
		}

		public void Draw(Graphics g)
		{
			g.DrawRectangle(Pens.Black, this.destArea);

			g.DrawImage (GUI.Current.bitmapValues, destSecularReputationValue);
			g.DrawRectangle (Pens.Black, destSecularReputationValue);

			g.DrawImage (GUI.Current.bitmapValues, destClericalReputationValue);
			g.DrawRectangle (Pens.Black, destClericalReputationValue);

			g.DrawString (sSecularReputation, GUI.Current.fontSmall, Brushes.Black, destSecularReputation);
			g.DrawString (sClericalReputation, GUI.Current.fontSmall, Brushes.Black, destClericalReputation);

			// Right-aligns each number by starting its rectangle at the box's right edge minus the
			// measured text width, e.g. right edge 200 and text width 12 gives x 188.
			g.DrawString (Player.SecularReputation.ToString(), 
				GUI.Current.fontSmall, Brushes.Black, new Rectangle (
				destSecularReputationValue.Right - (int)g.MeasureString (Player.SecularReputation.ToString(), GUI.Current.fontSmall).Width, 
				destSecularReputationValue.Y, destSecularReputationValue.Width, destSecularReputationValue.Height));
			g.DrawString (Player.ClericalReputation.ToString(), 
				GUI.Current.fontSmall, Brushes.Black, new Rectangle (
				destClericalReputationValue.Right - (int)g.MeasureString (Player.ClericalReputation.ToString(), GUI.Current.fontSmall).Width, 
				destClericalReputationValue.Y, destClericalReputationValue.Width, destClericalReputationValue.Height));

			// Centres the name in its row: a 200-pixel row and an 80-pixel-wide name give an
			// offset of (200 - 80) / 2 = 60.
			g.DrawString (Player.Name, GUI.Current.fontTitles, Brushes.Black, new Rectangle (destName.X + (destName.Width - (int) g.MeasureString (Player.Name, GUI.Current.fontTitles).Width) / 2, destName.Y, destName.Width, destName.Height));
		}

		public Point Location
		{
			set
			{
				this.location = value;
				this.Init();
			}
			get
			{
				return this.location;
			}
		}

		public Rectangle DestArea
		{
			get { return destArea; }
		}

		public event guiIntHandler MouseMoveEvent;

		public void OnMouseMoveEvent(int arg)
		{
			if (MouseMoveEvent!=null)
			{
				MouseMoveEvent(arg);
			}
		}
	}
}

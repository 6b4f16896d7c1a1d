/*
 * Holds the load window's state, layout and painting: a fixed-size panel at a given point that
 * lists save files five at a time, a text box for the selected name, two scroll arrows and
 * Load/Cancel buttons. The constructor reads the file list, computes every rectangle from the
 * location, subscribes the handlers to the window's own events and hooks the form's mouse events.
 * Close undoes the hooks and empties the Load slot. Mouse code reads rectangles and flags through
 * the properties and raises events through the On methods.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ELBEFEN
{
	public partial class LoadMainW : IGui
	{
		private string description = "Please choose the file name";
		/// <summary>
		/// Folder prefix that is joined to the chosen name when loading.
		/// </summary>
		private const string path = "save/";
		private const string pattern = "*.sav*";
		private Point location;
		private int width, height;						// window width
		private string[] fileList = null;				// file list
		private string fileName;						// selected file name
		/// <summary>
		/// Offset of the first visible entry; scrolling keeps it between 0 and fileList.Length-5
		/// when there are more than five files.
		/// </summary>
		private int index = 0;							// the first item of the list

		private Rectangle destArea;						// destination area
		private Rectangle destBody;
		/// <summary>
		/// Highlight flags: 0 cancel, 1 load, 2 upper arrow, 3 lower arrow, 4 to 8 the five rows.
		/// </summary>
		private bool[] over = new bool[9];

		private Rectangle destDescription;				// description rectangle
		private Rectangle destList;						// list rectangle
		private Rectangle destFile;						// textbox rectangle
		private Rectangle destButton;					// ok button
		private Rectangle destButton2;					// cancel button

		private Rectangle destScroll;					// scroll
		private Rectangle destScrollUp;					// scroll up arrow
		private Rectangle destScrollDown;					// scroll down arrow
		private Rectangle[] destFileList;				// five file list

		/// <summary>
		/// GUI.Current must already hold its window handle and arrow bitmaps, because the layout
		/// and the mouse hooks read them.
		/// </summary>
		public LoadMainW(Point p)
		{
			location = p;
			width = 294;
			height = 168;

			LoadList();
			CalcDestRectangles();

			CancelClickEvent += new guiEmptyHandler(LoadW_CancelClickEvent);
			ListClickEvent += new guiIntHandler(LoadW_ListClickEvent);
			LoadClickEvent += new guiEmptyHandler(LoadW_LoadClickEvent);
			ScrollDownEvent += new guiEmptyHandler(LoadW_ScrollDownEvent);
			ScrollUpEvent += new guiEmptyHandler(LoadW_ScrollUpEvent);
			MouseOverEvent += new guiIntHandler(LoadW_MouseOverEvent);

			Control myForm = Control.FromHandle(GUI.Current.Handle);
			myForm.MouseDown += new MouseEventHandler(this.ClickEventHandler);

			myForm.MouseMove += new MouseEventHandler(this.MouseMoveEventHandler);
		}

		private void LoadList()
		{
			fileList = SaveFolder.Files(path, pattern);
		}

		private void CalcDestRectangles()
		{
			// Every rectangle is derived from location, using 4-pixel margins and 16-pixel rows.
			// With 294 by 168, the body is 286 by 136 at offset 4, the text box is at y+28 and the
			// list is at y+52 for 80 pixels. The buttons sit at y+144, with Load at x+4+286/4-40 =
			// x+35 and Cancel at x+4+858/4-40 = x+178 (integer division).
			destArea = new Rectangle(location.X, location.Y, width, height);
			destBody = new Rectangle(destArea.X+4, destArea.Y+4, destArea.Width-8, destArea.Height-32);
			destDescription = new Rectangle(destBody.X + 4, destBody.Y + 4, destBody.Width - 8, 16);
			destFile = new Rectangle(destBody.X + 4, destDescription.Bottom +4, destBody.Width - 8, 16);
			destList = new Rectangle(destFile.X, destFile.Bottom+8, destBody.Width - 8, 5*16);
			destFileList = new Rectangle[5];
			destScroll = new Rectangle(destList.Right - GUI.Current.bitmapArrow1.Width, destList.Y, GUI.Current.bitmapArrow1.Width, destList.Height);
			for(int i=0;i<5;i++)
				destFileList[i] = new Rectangle(destList.X, destList.Y + 16*i, destList.Width - destScroll.Width, 16);
			destScrollUp = new Rectangle(destScroll.X, destScroll.Y, GUI.Current.bitmapArrow1.Width, GUI.Current.bitmapArrow1.Height);
			destScrollDown = new Rectangle(destScroll.X, destScroll.Bottom - GUI.Current.bitmapArrow0.Height, GUI.Current.bitmapArrow0.Width, GUI.Current.bitmapArrow0.Height);
			destButton = new Rectangle(destBody.X + destBody.Width/4 - 40, destBody.Bottom + 4, 80, 20);
			destButton2 = new Rectangle(destBody.X + 3*destBody.Width/4 - 40, destBody.Bottom + 4, 80, 20);
		}
		public override void Draw(Graphics g)
		{
			// Paint order: backgrounds first, then button and arrow images, then the row
			// highlight, with borders and text drawn on top.
			using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
				g.FillRectangle(brush, destArea);
			g.DrawRectangle(Pens.Black, destBody);
			using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapValues))
			{
				g.FillRectangle(brush, destList);
				g.FillRectangle(brush, destFile);
			}

			g.DrawRectangle(Pens.Black, destArea);
			if(over[0])
				g.DrawImage(GUI.Current.bitmapBuySellButtonOver, destButton2);
			else
				g.DrawImage(GUI.Current.bitmapBuySellButton, destButton2);
			if(over[1])
				g.DrawImage(GUI.Current.bitmapBuySellButtonOver, destButton);
			else
				g.DrawImage(GUI.Current.bitmapBuySellButton, destButton);
			if(over[2])
				g.DrawImage(GUI.Current.bitmapArrow1Over, destScrollUp);
			else
				g.DrawImage(GUI.Current.bitmapArrow1, destScrollUp);
			if(over[3])
				g.DrawImage(GUI.Current.bitmapArrow0Over, destScrollDown);
			else
				g.DrawImage(GUI.Current.bitmapArrow0, destScrollDown);

			// Only the first lit row gets the highlight image.
			for(int i=0;i<5;i++)
				if(over[4+i])
				{
					g.DrawImage(GUI.Current.bitmapValuesOver, destFileList[i]);
					break;
				}
			
			g.DrawRectangle(Pens.Black, destFile);
			g.DrawRectangle(Pens.Black, destList);
			g.DrawRectangle(Pens.Black, destScroll);
			g.DrawRectangle(Pens.Black, destScrollUp);
			g.DrawRectangle(Pens.Black, destScrollDown);
			g.DrawRectangle(Pens.Black, destButton);
			g.DrawRectangle(Pens.Black, destButton2);
			// Row i shows entry index+i; the Length test leaves rows empty when there are fewer
			// than five files.
			for(int i=0;i<5;i++)
				if(i < fileList.Length)
					g.DrawString(fileList[i+index], GUI.Current.fontSmall, Brushes.Black, destFileList[i]);

			g.DrawString(description, GUI.Current.fontSmall, Brushes.Black, destDescription);
			// A null fileName concatenates as an empty string, so before any selection only the
			// bar is drawn.
			g.DrawString(fileName + "|", GUI.Current.fontSmall, Brushes.Black, destFile);
			// The x is shifted by half the spare width so the label is centered in the button.
			g.DrawString("Load", GUI.Current.fontTitles, Brushes.Black, new Rectangle(destButton.X + (destButton.Width - (int)g.MeasureString("Load", GUI.Current.fontTitles).Width)/2, destButton.Y, destButton.Width, destButton.Height));
			g.DrawString("Cancel", GUI.Current.fontTitles, Brushes.Black, new Rectangle(destButton2.X + (destButton2.Width - (int)g.MeasureString("Cancel", GUI.Current.fontTitles).Width)/2, destButton2.Y, destButton2.Width, destButton2.Height));
		}
		public override void Close()
		{
			Control myForm = Control.FromHandle(GUI.Current.Handle);
			
			// Removing a freshly created delegate works because delegates compare equal by target
			// and method.
			myForm.MouseDown -= new MouseEventHandler(this.ClickEventHandler);
			myForm.MouseMove -= new MouseEventHandler(this.MouseMoveEventHandler);
			// Clearing the slot and redrawing takes the window off the screen.
			GUI.Current.GuiStore[(int) GuiBusy.Load] = null;
			GUI.Current.Draw();
		}

		public bool[] Over{get{return over;}}
		public override Rectangle DestArea{get{return destArea;}}
		public Rectangle DestButton{get{return destButton;}}
		public Rectangle[] DestList{get{return destFileList;}}
		/// <summary>
		/// Builds a new array on each call: index 0 is the upper arrow and 1 the lower arrow.
		/// </summary>
		public Rectangle[] DestScroll
		{
			get
			{
				Rectangle[] arrow = new Rectangle[2];
				arrow[0] = destScrollUp;
				arrow[1] = destScrollDown;
				return arrow;
			}
		}

		// events
		public event guiEmptyHandler LoadClickEvent;
		public event guiEmptyHandler ScrollUpEvent;
		public event guiEmptyHandler ScrollDownEvent;
		public event guiIntHandler ListClickEvent;
		public event guiEmptyHandler CancelClickEvent;
		public event guiIntHandler MouseOverEvent;

		/// <summary>
		/// Each On method raises its event only when something is subscribed; the constructor
		/// subscribes the Handlers methods.
		/// </summary>
		public void OnMouseOverEvent(int arg)
		{if(MouseOverEvent != null)MouseOverEvent(arg);}

		public void OnLoadClickEvent()
		{if(LoadClickEvent != null)LoadClickEvent();}
		public void OnScrollUpEvent()
		{if(ScrollUpEvent != null)ScrollUpEvent();}
		public void OnScrollDownEvent()
		{if(ScrollDownEvent != null)ScrollDownEvent();}
		public void OnListClickEvent(int arg)
		{if(ListClickEvent != null)ListClickEvent(arg);}
		public void OnCancelClickEvent()
		{if(CancelClickEvent != null)CancelClickEvent();}
	}
}

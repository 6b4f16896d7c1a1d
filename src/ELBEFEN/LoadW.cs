/*
 * Shows a load-game dialog that lists the save files found in the save folder, lets the player
 * pick one and load it, and paints itself with GDI+ onto the shared GUI surface. The constructor
 * reads the file list once, lays out every rectangle from a fixed 200 by 184 area and wires its
 * private handlers to its own public events. It also hooks MouseDown and MouseMove of the host
 * control. Mouse input is hit-tested against the rectangles and turned into those events. The
 * handlers change index, fileName or the over flags and ask GUI.Current to redraw only the
 * affected rectangle. Closing unhooks the mouse handlers and empties this window's GuiStore slot.
 */
using System;
using Tao.OpenGl;
using Tao.Platform.Windows;
using System.Windows.Forms;
using System.Drawing;
using Elements;

namespace ELBEFEN
{
	public partial class LoadW : IGui
	{
		#region CONSTANTS

		/// <summary>
		/// Passed to SaveFolder.Files when listing, and put in front of the chosen entry when
		/// loading; the trailing slash separates folder and file name in that concatenation.
		/// </summary>
		private const string path = "save/"; //path for savegame directory
		private const string pattern = "*.sav*"; //search pattern for savegames

		#endregion
		#region IGUI


		/// <summary>
		/// Paints in layers: textured backgrounds first, then button images chosen by the over
		/// flags, then black outlines and finally text, so outlines and labels end up on top of the
		/// images.
		/// </summary>
		public override void Draw(Graphics g)
		{
				using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
					g.FillRectangle(
						brush,
						destArea);
				
				g.DrawImage(
					GUI.Current.bitmapTitle, this.destTitle);

				//body
				g.DrawRectangle(Pens.Black, destBody);

				using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapValues))
				{
					g.FillRectangle(
						brush,
						destList);

					g.FillRectangle(
						brush,
						destFile);
				}
				//frame	
				g.DrawRectangle(Pens.Black, destArea);

				//close button 
				if(over[0])
					g.DrawImage(GUI.Current.bitmapCloseOver,destClose);
				else
					g.DrawImage(GUI.Current.bitmapClose,destClose);


				g.DrawRectangle(Pens.Black, destTitle);

				//load button
				if(over[1])
					g.DrawImage(GUI.Current.bitmapLoadButtonOver, destButton);
				else
					g.DrawImage(GUI.Current.bitmapLoadButton, destButton);

				//scrollbar
				if(over[2])
					g.DrawImage(GUI.Current.bitmapArrow1Over, this.destScrollUp);
				else
					g.DrawImage(GUI.Current.bitmapArrow1, this.destScrollUp);

				if(over[3])
					g.DrawImage(GUI.Current.bitmapArrow0Over, this.destScrollDown);
				else
					g.DrawImage(GUI.Current.bitmapArrow0, this.destScrollDown);

				//filelist
				for(int i = 0; i < 5; i++)
				{
					// At most one list row is highlighted; the loop stops at the first hovered
					// row.
					if(over[i+4])
					{
						g.DrawImage(GUI.Current.bitmapValuesOver, this.destFileList[i]);
						break;
					}	
				}

				g.DrawRectangle(Pens.Black, destFile);
				g.DrawRectangle(Pens.Black, destList);
				g.DrawRectangle(Pens.Black, destScroll);
				g.DrawRectangle(Pens.Black, destScrollUp);
				g.DrawRectangle(Pens.Black, destScrollDown);
				g.DrawRectangle(Pens.Black, destButton);
				
				// Rows are offset by index, the first visible entry. The i < fileList.Length check
				// leaves rows empty when fewer than five files exist, and the scroll limit keeps i
				// + index in range for longer lists: with 7 files index stops at 2, so row 4 shows
				// entry 6.
				for(int i = 0; i < 5; i++)
				{
					if(i < fileList.Length)
						g.DrawString(fileList[i+index], 
							GUI.Current.fontSmall, 
							Brushes.Black, destFileList[i]);
				}
				
				g.DrawString("Load game",
					GUI.Current.fontTitles,
					Brushes.Black,
					destTitle);					

				g.DrawString(this.sDescription,
					GUI.Current.fontSmall,
					Brushes.Black,
					this.destDescription);

				// The appended bar serves as a text cursor after the chosen name; before any
				// selection fileName is null and only the bar is drawn.
				g.DrawString(this.fileName +"|",
					GUI.Current.fontSmall,
					Brushes.Black,
					this.destFile);
				
				
		}
		/// <summary>
		/// Closing goes through the same event as the close button, so LoadW_CloseClickEvent does
		/// the unhooking and redraw either way.
		/// </summary>
		public override void Close()
		{
			OnCloseClickEvent();
		}

		#endregion
		#region PRIVATE


		/// <summary>
		/// Position in fileList of the first visible row; the scroll handlers keep it between 0 and
		/// fileList.Length - 5, and with five or fewer files it stays 0.
		/// </summary>
		private int index;
		private Point location;
		//the dimensions of the load window
		private int width;
		private int height;
		//indicates wether the cursor is over a interactive part of the window
		//[0] is close; [1] is load; [2] is scroll up; [3] is scroll down; [4-8] is element 0-4
		private bool[] over;
		/// <summary>
		/// Filled once in the constructor and not re-read while the window is open.
		/// </summary>
		private string[] fileList;
		/// <summary>
		/// Null until a row is clicked; the load handler treats null as no selection.
		/// </summary>
		private string fileName;
		private string sDescription = "Please choose the file name";

		//Destination-rectangles
		private Rectangle destArea;
		private Rectangle destBody;
		private Rectangle destTitle;
		private Rectangle destClose;
		private Rectangle destDescription;
		private Rectangle destList;
		private Rectangle destFile;
		private Rectangle destButton;
		private Rectangle[] destFileList;
		private Rectangle destScroll;
		private Rectangle destScrollUp;
		private Rectangle destScrollDown;
		
		
		/// <summary>
		/// Returns the live array, not a copy, so MouseMoveEventHandler reads the current hover
		/// flags through it.
		/// </summary>
		public bool[] Over
		{
			get{ return this.over;}
		}

		public override Rectangle DestArea
		{
			get{return this.destArea;}
		}
		
		public Rectangle DestClose
		{
			get{ return this.destClose;}
		}

		public Rectangle DestButton
		{
			get{ return this.destButton;}
		}

		public Rectangle[] DestList
		{
			get{ return this.destFileList;}
		}

		/// <summary>
		/// Builds a new two-element array on each call: [0] is the upper arrow, [1] the lower one.
		/// </summary>
		public Rectangle[] DestScroll
		{
			get{ Rectangle[] r = new Rectangle[2];
				 r[0] = this.destScrollUp;
				 r[1] = this.destScrollDown;
				 return r;}
		}

		#endregion 
		#region EVENTS

		public event guiEmptyHandler LoadClickEvent;
		public event guiEmptyHandler ScrollUpEvent;
		public event guiEmptyHandler ScrollDownEvent;
		public event guiIntHandler ListClickEvent;
		public event guiEmptyHandler CloseClickEvent;
		public event guiIntHandler MouseOverEvent;

		public void OnMouseOverEvent(int arg)
		{
			if(MouseOverEvent!= null)
				MouseOverEvent(arg);
		}

		public void OnLoadClickEvent()
		{
			if(LoadClickEvent != null)
				LoadClickEvent();
		}
		public void OnScrollUpEvent()
		{
			if(ScrollUpEvent != null)
				ScrollUpEvent();
		}
		public void OnScrollDownEvent()
		{
			if(ScrollDownEvent != null)
				ScrollDownEvent();
		}

		public void OnListClickEvent(int arg)
		{
			if(ListClickEvent != null)
				ListClickEvent(arg);
		}

		public void OnCloseClickEvent()
		{
			if(CloseClickEvent != null)
				CloseClickEvent();
		}


		/// <summary>
		/// Removes the two mouse handlers added in the constructor, frees the GuiBusy.Load slot in
		/// GuiStore, then redraws the vacated area. Removing with new delegate instances works
		/// because delegates compare equal by target and method.
		/// </summary>
		private void LoadW_CloseClickEvent()
		{
			Control.FromHandle(
				GUI.Current.Handle).MouseDown -= new MouseEventHandler(this.ClickEventHandler);
			Control.FromHandle(
				GUI.Current.Handle).MouseMove -= new MouseEventHandler(this.MouseMoveEventHandler);
			GUI.Current.GuiStore[(int) GuiBusy.Load] = null;
			// The extra pixels cover the black frame, which DrawRectangle draws one pixel past the
			// right and bottom of destArea.
			Rectangle r = new Rectangle(this.DestArea.X, this.DestArea.Y, 
				this.DestArea.Width + 2, this.DestArea.Height + 2); //1 Rahmenbreite hinzurechnen
			GUI.Current.Draw(r);
		}

		/// <summary>
		/// arg is the visible row 0 to 4, and the entry taken is index + arg: row 2 with index 3
		/// picks fileList[5]. The length check skips clicks on empty rows when fewer than five
		/// files exist.
		/// </summary>
		private void LoadW_ListClickEvent(int arg)
		{
			if(arg < fileList.Length)
			{
				this.fileName = fileList[index + arg];
				GUI.Current.Draw(this.destFile);
			}
		}

		private void LoadW_LoadClickEvent()
		{
			if(this.fileName != null)
			{
				// Newlines are stripped before the name is joined to path; any exception from
				// LoadWorld is shown as a message instead of propagating.
				string file = this.fileName.Replace("\n", "");
				try
				{
					IShellThread.LoadWorld(path + file);
				}
				catch(Exception ex)
				{
					GUI.Current.AddMessage(ex.Message);
				}
			}
			else
				GUI.Current.AddMessage("Invalid file name");

			// The menu is closed in every case, including a failed load or no selection.
			GUI.Current.Menu.Close();
		}

		/// <summary>
		/// Moves the view toward the start of the list and stops at 0; raised by the upper arrow,
		/// DestScroll[0].
		/// </summary>
		private void LoadW_ScrollDownEvent()
		{

			if(this.index > 0)
				this.index--;
			
			GUI.Current.Draw(this.destList);
		}

		private void LoadW_ScrollUpEvent()
		{
			// Raised by the lower arrow. The limit keeps five full rows visible: with 8 files
			// index stops at 3, showing entries 3 to 7. With five or fewer files the limit is zero
			// or negative and index never moves.
			if(this.index < fileList.Length - 5)
				this.index++;
						
			GUI.Current.Draw(this.destList);
		}

		/// <summary>
		/// the first digit indictaes with element has been changed
		/// 0|1...[0] is close; [1] is load; [2] is scroll up; [3] is scroll down; 
		/// [4-8] is element 0-4
		/// the second digit indicates whether the mouse is over or not
		/// 1|0...the mouse is over; 0|0...the mouse isnt over
		/// </summary>
		/// <param name="arg"></param>
		private void LoadW_MouseOverEvent(int arg)
		{
			// arg / 10 picks the element and arg % 10 the state, e.g. 31 is the lower arrow
			// entered and 30 the same arrow left. All list rows redraw the whole of destList,
			// where the highlight is painted. Codes from 90 up match no case and are ignored.
			switch(arg/10)
			{
				case 0:
					if(arg%10 != 0)
					{
						over[0] = true;
						GUI.Current.Draw(this.destClose);
					}
					else
					{
						over[0] = false;
						GUI.Current.Draw(this.destClose);
					}
					break;
				case 1:
					if(arg%10 != 0)
					{
						over[1] = true;
						GUI.Current.Draw(this.destButton);
					}
					else
					{
						over[1] = false;
						GUI.Current.Draw(this.destButton);
					}
					break;
				case 2:
					if(arg%10 != 0)
					{
						over[2] = true;
						GUI.Current.Draw(this.destScrollUp);
					}
					else
					{
						over[2] = false;
						GUI.Current.Draw(this.destScrollUp);
					}
					break;
				case 3:
					if(arg%10 != 0)
					{
						over[3] = true;
						GUI.Current.Draw(this.destScrollDown);
					}
					else
					{
						over[3] = false;
						GUI.Current.Draw(this.destScrollDown);
					}
					break;
				case 4:
					if(arg%10 != 0)
					{
						over[4] = true;
						GUI.Current.Draw(this.destList);
					}
					else
					{
						over[4] = false;
						GUI.Current.Draw(this.destList);
					}
					break;
				case 5:
					if(arg%10 != 0)
					{
						over[5] = true;
						GUI.Current.Draw(this.destList);
					}
					else
					{
						over[5] = false;
						GUI.Current.Draw(this.destList);
					}
					break;
				case 6:
					if(arg%10 != 0)
					{
						over[6] = true;
						GUI.Current.Draw(this.destList);
					}
					else
					{
						over[6] = false;
						GUI.Current.Draw(this.destList);
					}
					break;
				case 7:
					if(arg%10 != 0)
					{
						over[7] = true;
						GUI.Current.Draw(this.destList);
					}
					else
					{
						over[7] = false;
						GUI.Current.Draw(this.destList);
					}
					break;
				case 8:
					if(arg%10 != 0)
					{
						over[8] = true;
						GUI.Current.Draw(this.destList);
					}
					else
					{
						over[8] = false;
						GUI.Current.Draw(this.destList);
					}
					break;
			}
		}

		#endregion

		/// <summary>
		/// The over array is allocated and the layout computed before the mouse handlers are
		/// hooked, since both handlers index over and test the rectangles as soon as events arrive.
		/// </summary>
		public LoadW(Point p):base()
		{
			this.index = 0;
			this.location = p;
			
			this.width = 200;
			this.height = 184;
			over = new bool[9];
			
			this.LoadList();
			this.CalcDestRectangles();

			this.CloseClickEvent += new guiEmptyHandler(LoadW_CloseClickEvent);
			this.ListClickEvent += new guiIntHandler(LoadW_ListClickEvent);
			this.LoadClickEvent +=new guiEmptyHandler(LoadW_LoadClickEvent);
			this.ScrollDownEvent +=new guiEmptyHandler(LoadW_ScrollDownEvent);
			this.ScrollUpEvent +=new guiEmptyHandler(LoadW_ScrollUpEvent);
			this.MouseOverEvent +=new guiIntHandler(LoadW_MouseOverEvent);

			Control.FromHandle(GUI.Current.Handle).MouseDown += new MouseEventHandler(this.ClickEventHandler);
			Control.FromHandle(GUI.Current.Handle).MouseMove += new MouseEventHandler(this.MouseMoveEventHandler);
		}

		private void LoadList()
		{
			this.fileList = SaveFolder.Files(path, pattern);
		}

		//calculates the destination rectangles
		private void CalcDestRectangles()
		{
			
			// Each rectangle is placed from the previous one, so the order matters. With a
			// 16-pixel close bitmap the title spans y+4 to y+20, the body y+24 to y+160 (184 - 16
			// - 32 = 136 high) and the load button y+164 to y+180, leaving 4 pixels before the
			// bottom edge at y+184.
			destArea = new Rectangle(
				this.location.X, this.location.Y, this.width, this.height);

			destTitle = new Rectangle(
				this.destArea.X, this.destArea.Y + 4,
				this.destArea.Width, GUI.Current.bitmapClose.Height);

			destClose = new Rectangle(destTitle.Right - GUI.Current.bitmapClose.Width - 16, 
				this.destTitle.Y, 
				GUI.Current.bitmapClose.Width, GUI.Current.bitmapClose.Height);

			destBody = new Rectangle(destTitle.X + 4, this.destTitle.Bottom + 4,
				this.destArea.Width - 8, 
				this.destArea.Height - this.destTitle.Height - 32);

			destDescription = new Rectangle(this.destBody.X + 4,
				this.destBody.Y + 4,
				this.destBody.Width - 8, 16);

			destFile = new Rectangle(this.destBody.X + 4, 
				this.destDescription.Bottom + 4,
				this.destBody.Width - 8
				, 16);

			destList = new Rectangle(this.destFile.X, 
				this.destFile.Bottom + 8, 
				this.destBody.Width - 8, 80);

			// destList is 80 pixels high, exactly five 16-pixel rows; each row is narrowed by the
			// scroll column width so rows and arrows do not overlap.
			this.destFileList = new Rectangle[5];
			destScroll = new Rectangle(destList.Right - GUI.Current.bitmapArrow1.Width, this.destList.Y, GUI.Current.bitmapArrow1.Width, this.destList.Height);

			for(int i = 0; i < 5; i++)
			{
					this.destFileList[i] = new Rectangle(this.destList.X,
						this.destList.Y + 16*i, this.destList.Width - destScroll.Width, 16);
			}

			// The two arrows sit at the top and at the bottom of the scroll column, inside the
			// list's height.
			destScrollUp = new Rectangle(destScroll.X, destScroll.Y, GUI.Current.bitmapArrow1.Width, GUI.Current.bitmapArrow1.Height);
			destScrollDown = new Rectangle(destScroll.X, destScroll.Bottom - GUI.Current.bitmapArrow0.Height, GUI.Current.bitmapArrow0.Width, GUI.Current.bitmapArrow0.Height);
			
			this.destButton = new Rectangle(this.destBody.X, this.destBody.Bottom + 4, this.destBody.Width, 16);
		}

		/// <summary>
		/// handles all click events
		/// </summary>
		/// <param name="s"></param>
		/// <param name="args"></param>
		public void ClickEventHandler(object s, MouseEventArgs args)
		{
			// Clicks outside destArea are ignored, so clicks elsewhere on the shared control are
			// not handled here. Inside it, rectangles are tested in a fixed order and only the
			// first hit plays the click sound and raises its event.
			if(this.destArea.Contains(new Point(args.X, args.Y)))
			{
				if(this.destClose.Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click"); 
					this.OnCloseClickEvent();
					return;
				}

				if(this.destButton.Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click"); 
					this.OnLoadClickEvent();
					return;
				}

				// DestScroll[0] is the upper arrow; its event moves index back toward 0.
				if(this.DestScroll[0].Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click"); 
					this.OnScrollDownEvent();
					return;
				}

				if(this.DestScroll[1].Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click"); 
					this.OnScrollUpEvent();
					return;
				}

				if(this.DestList[0].Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click"); 
					this.OnListClickEvent(0);
					return;
				}

				if(this.DestList[1].Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click"); 
					this.OnListClickEvent(1);
					return;
				}

				if(this.DestList[2].Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click"); 
					this.OnListClickEvent(2);
					return;
				}

				if(this.DestList[3].Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click"); 
					this.OnListClickEvent(3);
					return;
				}

				if(this.DestList[4].Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click"); 
					this.OnListClickEvent(4);
					return;
				}
			}
		}

		/// <summary>
		/// Translates movement into enter and leave codes for LoadW_MouseOverEvent and raises one
		/// only when a flag would change, so redraws happen on transitions, not on every move.
		/// Buttons and list rows are checked in two separate passes, and in each pass only one
		/// member of the group counts as hovered.
		/// </summary>
		public void MouseMoveEventHandler(object s, MouseEventArgs e)
		{
			//when the mouse moves, raise a new event for indicating that a new
			//button was entered or exited
			if (this.DestClose.Contains(e.X, e.Y))
			{
				if(!Over[0])
					this.OnMouseOverEvent(1);
			}
			else if (this.DestButton.Contains(e.X, e.Y))
			{
				if(!Over[1])
					this.OnMouseOverEvent(11);
			}
			else if (this.DestScroll[0].Contains(e.X, e.Y))
			{
				if(!Over[2])
					this.OnMouseOverEvent(21);
			}
			else if (this.DestScroll[1].Contains(e.X, e.Y))
			{
				if(!Over[3])
					this.OnMouseOverEvent(31);
			}
			else
			{
				//mouse isnt over any button, so check if one of them
				//was visible before the mouse moved, and 
				//raise the appropriate event
				if (	this.Over[0])
					this.OnMouseOverEvent(0);
				if (this.Over[1])
					this.OnMouseOverEvent(10);
				if (this.Over[2])
					this.OnMouseOverEvent(20);
				if (this.Over[3])
					this.OnMouseOverEvent(30);
			}
			

			//check if mouse is in choicpanel
			if(this.DestList[0].Contains(e.X, e.Y))
			{
				// Entering a row sets its flag and clears any other row still marked, so the
				// highlight follows the pointer.
				if(!Over[4])
					this.OnMouseOverEvent(41);
				if(Over[5])
					this.OnMouseOverEvent(50);
				if(Over[6])
					this.OnMouseOverEvent(60);
				if(Over[7])
					this.OnMouseOverEvent(70);
				if(Over[8])
					this.OnMouseOverEvent(80);
			}
			else if(this.DestList[1].Contains(e.X, e.Y))
			{
				if(!Over[5])
					this.OnMouseOverEvent(51);
				if(Over[4])
					this.OnMouseOverEvent(40);
				if(Over[6])
					this.OnMouseOverEvent(60);
				if(Over[7])
					this.OnMouseOverEvent(70);
				if(Over[8])
					this.OnMouseOverEvent(80);
			}
			else if(this.DestList[2].Contains(e.X, e.Y))
			{
				if(!Over[6])
					this.OnMouseOverEvent(61);
				if(Over[4])
					this.OnMouseOverEvent(40);
				if(Over[5])
					this.OnMouseOverEvent(50);
				if(Over[7])
					this.OnMouseOverEvent(70);
				if(Over[8])
					this.OnMouseOverEvent(80);
			}
			else if(this.DestList[3].Contains(e.X, e.Y))
			{
				if(!Over[7])
					this.OnMouseOverEvent(71);
				if(Over[4])
					this.OnMouseOverEvent(40);
				if(Over[5])
					this.OnMouseOverEvent(50);
				if(Over[6])
					this.OnMouseOverEvent(60);
				if(Over[8])
					this.OnMouseOverEvent(80);
			}
			else if(this.DestList[4].Contains(e.X, e.Y))
			{
				if(!Over[8])
					this.OnMouseOverEvent(81);
				if(Over[4])
					this.OnMouseOverEvent(40);
				if(Over[5])
					this.OnMouseOverEvent(50);
				if(Over[6])
					this.OnMouseOverEvent(60);
				if(Over[7])
					this.OnMouseOverEvent(70);
			}
			else
			{
				// Outside every row, each set row flag is cleared with code i * 10; flag 6, for
				// instance, sends 60.
				for(int i = 4; i < 9; i++)
					if(Over[i])
						this.OnMouseOverEvent(i*10);
			}
		}

	}
}

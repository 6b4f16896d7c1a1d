/*
 * Shows a fixed-size save-game dialog on the main GUI surface: it lists existing save files, lets
 * the player type or pick a name, and saves the active world under the save folder. The
 * constructor loads the file list, computes every layout rectangle, wires the window's own events
 * to its handlers, and hooks mouse and key events of the control behind GUI.Current. The
 * eventCallers region turns raw input into the window's own events. Their handlers change state
 * (file name, scroll index, hover flags) and request a partial redraw, and Draw paints from that
 * state. Closing unhooks the control events and clears the window's GuiStore slot.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Elements;

namespace ELBEFEN
{
	public partial class SaveW : IGui
	{
		/// <summary>
		/// Folder that is scanned for the list and prefixed to the name on save.
		/// </summary>
		private const string		path = "save/";
		/// <summary>
		/// Search pattern passed together with path when the list is loaded.
		/// </summary>
		private const string		pattern = "*.sav*";

		private Point				location;
		private int					width,height;
		/// <summary>
		/// Names shown in the list; the five rows show fileList[index] through fileList[index+4].
		/// </summary>
		private string[]			fileList;
		/// <summary>
		/// Text typed or picked by the player. It is null until the first edit, is reset to null by
		/// Escape, and typing stops adding characters at 18.
		/// </summary>
		private string				fileName;
		/// <summary>
		/// Scroll offset into fileList, kept between 0 and fileList.Length-5 by the scroll
		/// handlers.
		/// </summary>
		private int					index;
		private Rectangle			destArea;
		private Rectangle			destBody,destTitle,destClose;
		/// <summary>
		/// Hover flags: 0 is the close button, 1 the save button, 2 and 3 the upper and lower
		/// scroll arrows, and 4 to 8 the five list rows. SaveW_MouseOverEvent sets them; Draw and
		/// MouseMoveEventHandler read them.
		/// </summary>
		private bool[]				over;
		private Rectangle			destDescription;
		private Rectangle			destList;
		private Rectangle			destFile;
		private Rectangle			destButton;
		private Rectangle			destScroll;
		private Rectangle			destScrollUp;
		private Rectangle			destScrollDown;
		/// <summary>
		/// Five 16-pixel rows stacked inside destList.
		/// </summary>
		private Rectangle[]			destFileList;
		private string				sDescription = "Please enter the file name";

		public SaveW(Point p)
		{
			index = 0;
			location = p;
			width = 200;
			height = 184;
			over = new bool[9];
			// The list and the rectangles must exist before the control events are hooked, because
			// the first mouse move or repaint reads them.
			LoadList();
			CalcDestRectangles();
			//Binding events
			CloseClickEvent += new guiEmptyHandler(SaveW_CloseClickEvent);
			KeyPressedEvent += new guiCharHandler(SaveW_KeyPressedEvent);
			ListClickEvent +=new guiIntHandler(SaveW_ListClickEvent);
			SaveClickEvent	+= new guiEmptyHandler(SaveW_SaveClickEvent);
			ScrollDownEvent	+= new guiEmptyHandler(SaveW_ScrollDownEvent);
			ScrollUpEvent+= new guiEmptyHandler(SaveW_ScrollUpEvent);
			MouseOverEvent += new guiIntHandler(SaveW_MouseOverEvent);
			// These three subscriptions are removed in SaveW_CloseClickEvent; without that, the
			// closed window would keep receiving input.
			Control.FromHandle(GUI.Current.Handle).MouseDown +=new MouseEventHandler(ClickEventHandler);
			Control.FromHandle(GUI.Current.Handle).MouseMove += new MouseEventHandler(MouseMoveEventHandler);
			Control.FromHandle(GUI.Current.Handle).KeyPress +=new KeyPressEventHandler(KeyPressEventHandler);
		}
		private void LoadList()
		{
			fileList = SaveFolder.Files(path, pattern);
		}
		//Calculates all areas to be printed
		private void CalcDestRectangles()
		{
			// Every rectangle chains off the previous one, so a new location needs this to run
			// again. Worked through for a title height h: the body starts at Y+h+8 with height
			// 184-h-32, so it ends at Y+160. The button then spans Y+164 to Y+180, inside the
			// 184-pixel area whatever h is.
			destArea = new Rectangle(location.X,location.Y,width,height);
			destTitle = new Rectangle(destArea.X,destArea.Y+4,destArea.Width,GUI.Current.bitmapClose.Height);
			// The close icon sits 16 pixels in from the title's right edge.
			destClose = new Rectangle(destTitle.Right-GUI.Current.bitmapClose.Width-16,destTitle.Y,GUI.Current.bitmapClose.Width,GUI.Current.bitmapClose.Height);
			destBody = new Rectangle(destTitle.X+4,destTitle.Bottom+4,destArea.Width-8,destArea.Height-destTitle.Height-32);
			destDescription = new Rectangle(destBody.X+4,destBody.Y+4,destBody.Width-8,16);
			destFile = new Rectangle(destBody.X+4,destDescription.Bottom+4,destBody.Width-8,16);
			destList = new Rectangle(destFile.X,destFile.Bottom+8,destBody.Width-8,80);
			destFileList = new Rectangle[5];
			destScroll = new Rectangle(destList.Right -GUI.Current.bitmapArrow1.Width,destList.Y,GUI.Current.bitmapArrow1.Width,destList.Height);
			for(int i = 0;i < 5;i ++)
			{
				// Row i starts 16*i below the list top, so rows 0 to 4 fill the 80-pixel list
				// exactly; their width leaves out the scroll column.
				destFileList[i] = new Rectangle(destList.X,destList.Y + 16*i,destList.Width-destScroll.Width,16);
			}
			destScrollUp	= new Rectangle(destScroll.X,destScroll.Y,GUI.Current.bitmapArrow1.Width,GUI.Current.bitmapArrow1.Height);
			// The lower arrow is aligned to the scroll column's bottom edge.
			destScrollDown = new Rectangle(destScroll.X,destScroll.Bottom - GUI.Current.bitmapArrow0.Height,GUI.Current.bitmapArrow0.Width,GUI.Current.bitmapArrow0.Height);
			destButton	= new Rectangle(destBody.X,destBody.Bottom+4,destBody.Width,16);
		}
		/// <summary>
		/// Paints the whole window from current state, and later drawing covers earlier drawing.
		/// The order is backgrounds, then hover images, then black borders on top, then text last.
		/// </summary>
		public override void Draw(Graphics g)
		{
			//background drawing
			using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
				g.FillRectangle(brush,destArea);
			g.DrawImage(GUI.Current.bitmapTitle,destTitle);
			g.DrawRectangle(Pens.Black,destBody);

			using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapValues))
			{
				g.FillRectangle(brush,destList);
				g.FillRectangle(brush,destFile);
			}
			

			g.DrawRectangle(Pens.Black,destArea);

			//Title and close button
			if(over[0])
			{
				g.DrawImage(GUI.Current.bitmapCloseOver,destClose);
			}
			else
			{
				g.DrawImage(GUI.Current.bitmapClose,destClose);
			}
			g.DrawRectangle(Pens.Black,destTitle);

			if(over[1])
			{
				g.DrawImage(GUI.Current.bitmapSaveButtonOver,destButton);
			}
			else
			{
				g.DrawImage(GUI.Current.bitmapSaveButton,destButton);
			}
			if(over[2])
			{
				g.DrawImage(GUI.Current.bitmapArrow1Over,destScrollUp);
			}
			else
			{
				g.DrawImage(GUI.Current.bitmapArrow1,destScrollUp);
			}

			if(over[3])
			{
				g.DrawImage(GUI.Current.bitmapArrow0Over,destScrollDown);
			}
			else
			{
				g.DrawImage(GUI.Current.bitmapArrow0,destScrollDown);
			}


			for(int i = 0;i < 5;i ++)
			{
				// The loop stops at the first hovered row, so at most one row is highlighted.
				if(over[i+4])
				{
					g.DrawImage(GUI.Current.bitmapValuesOver,destFileList[i]);
					break;
				}
			}

			//Borders
			g.DrawRectangle(Pens.Black,destFile);
			g.DrawRectangle(Pens.Black,destList);
			g.DrawRectangle(Pens.Black,destScroll);
			g.DrawRectangle(Pens.Black,destScrollUp);
			g.DrawRectangle(Pens.Black,destScrollDown);
			g.DrawRectangle(Pens.Black,destButton);

			//Text output
			for(int i = 0;i < 5;i ++)
			{
				// Only as many rows as there are files get text; row i shows the file at offset
				// i+index.
				if(i < fileList.Length)
				g.DrawString(fileList[i+index],GUI.Current.fontSmall,Brushes.Black,destFileList[i]);
			}
			g.DrawString("Save game",GUI.Current.fontTitles,Brushes.Black,destTitle);
			g.DrawString(sDescription,GUI.Current.fontSmall,Brushes.Black,destDescription);
			// The trailing bar stands for the text cursor; a null fileName concatenates as empty,
			// leaving just the bar.
			g.DrawString(fileName + "|",GUI.Current.fontSmall,Brushes.Black,destFile);
		}

		//Closes the window
		public override void Close()
		{
			// Raises the close event instead of tearing down directly, so closing from outside
			// takes the same path as clicking the close icon.
			OnCloseClickEvent();
		}
		#region Properties
		public bool[] Over
		{
			get{	return over;	}
		}
		public override Rectangle DestArea
		{
			get
			{
				return destArea;
			}
		}
		public Rectangle DestClose
		{
			get{return destClose;}
		}
		public Rectangle DestButton
		{
			get{	return destButton;	}
		}
		public Rectangle[] DestList
		{
			get{	return destFileList;	}
		}
		public Rectangle[] DestScroll
		{
			get
			{
				// Builds a new two-element array on each call: [0] is the upper arrow and [1] the
				// lower arrow.
				Rectangle[] dest = new Rectangle[2];
				dest[0] = destScrollUp;
				dest[1] = destScrollDown;
				return dest;
			}
		}
		#endregion
		#region Events
		public event guiEmptyHandler	SaveClickEvent;
		public event guiCharHandler		KeyPressedEvent;
		public event guiEmptyHandler	ScrollUpEvent;
		public event guiEmptyHandler	ScrollDownEvent;
		public event guiIntHandler		ListClickEvent;
		public event guiEmptyHandler	CloseClickEvent;
		public event guiIntHandler		MouseOverEvent;
		/// <summary>
		/// Each raiser checks for null because invoking an event with no subscribers throws; the
		/// constructor subscribes every one of these events to this class's own handlers.
		/// </summary>
		public void OnMouseOverEvent(int arg)
		{
			if(MouseOverEvent != null)	MouseOverEvent(arg);
		}
		public void OnSaveClickEvent()
		{
			if(SaveClickEvent!=null)SaveClickEvent();
		}
		public void OnKeyPressedEvent(char arg)
		{
			if(KeyPressedEvent!=null)KeyPressedEvent(arg);
		}
		public void OnScrollUpEvent()
		{
			if(ScrollUpEvent!=null)ScrollUpEvent();
		}
		public void OnScrollDownEvent()
		{
			if(ScrollDownEvent!=null)ScrollDownEvent();
		}
		public void OnListClickEvent(int arg)
		{
			if(ListClickEvent!=null)ListClickEvent(arg);
		}
		public void OnCloseClickEvent()
		{
			if(CloseClickEvent!=null)CloseClickEvent();
		}

		#region eventhandler
		private void SaveW_CloseClickEvent()
		{
			// The area is widened by 2 so the right and bottom outline pixels drawn by
			// DrawRectangle are repainted too.
			Rectangle self = new Rectangle(this.DestArea.X,this.DestArea.Y,this.DestArea.Width+2,this.DestArea.Height+2);
			// Removing with a new delegate works because delegates compare equal by target and
			// method.
			Control.FromHandle(GUI.Current.Handle).MouseDown -=new MouseEventHandler(ClickEventHandler);
			Control.FromHandle(GUI.Current.Handle).MouseMove -= new MouseEventHandler(MouseMoveEventHandler);
			Control.FromHandle(GUI.Current.Handle).KeyPress -=new KeyPressEventHandler(KeyPressEventHandler);
			// The slot is cleared first, so the redraw that follows happens with the window
			// already out of GuiStore.
			GUI.Current.GuiStore[(int)GUI.GUIWindows.Save] = null;
			GUI.Current.Draw(self);
		}
		private void SaveW_KeyPressedEvent(char arg)
		{
			// Key codes: 8 (backspace) drops the last character and is ignored when the name is
			// empty, 13 (Enter) does nothing, and 27 (Escape) clears the name.
			switch((int)arg)
			{
			case 8:
				if(fileName == null || fileName.Length == 0)	break;
				fileName = fileName.Remove(fileName.Length-1,1);
				break;
			case 13:
				break;
			case 27:
				fileName = null;
				break;
			default:
				// Only ASCII digits, letters, underscore and space are accepted; any other
				// character is dropped silently.
				if((((arg > 47)&(arg < 58)) | ((arg > 64)&(arg < 91))) | ((arg > 96) & (arg < 123))|(arg == 95)|(arg == 32))
					if(fileName != null)
					{
						// Appends while the name is shorter than 18, so it stops at 18 characters;
						// a null name takes the first character directly.
						if(fileName.Length < 18)
							fileName += arg;
					}
					else
						fileName += arg;
				break;
			}
			// Only the name box is redrawn after an edit.
			GUI.Current.Draw(destFile);
		}
		private void SaveW_ListClickEvent(int arg)
		{
			// Clicks on row positions at or past the file count are ignored.
			if(arg < fileList.Length)
			{
				fileName = fileList[index+arg];
				GUI.Current.Draw(destFile);
			}
		}
		private void SaveW_SaveClickEvent()
		{
			// Null or empty names are rejected with a message, and the window stays open.
			if(fileName != null && fileName.Length > 0)
			{
				string text = fileName.Replace("\n","");
				// Names already ending in .sav are kept and others get .sav appended. For example,
				// 'game' and 'game.sav' both save to save/game.sav, while '.sav' alone has length
				// 4 and becomes save/.sav.sav.
				if(text.Length > 4 && text.Remove(0,text.Length-4) == ".sav")
				{
						Elements.World.ActiveWorld.Save(path+text);
				}
				else
				{
					Elements.World.ActiveWorld.Save(path + text + ".sav");
				}
				// The window closes only after the save call returns.
				Close();
			}
			else
			{
				GUI.Current.AddMessage("Invalid file name");
			}
		}
		private void SaveW_ScrollDownEvent()
		{
			// Moves the view one file toward the start of the list, stopping at 0.
			if(index > 0)
			index -= 1	;
			GUI.Current.Draw(destList);
		}

		private void SaveW_ScrollUpEvent()
		{
			// Stops once the last five files are shown: with 8 files, index can reach 3, which
			// shows files 3 to 7. With 5 or fewer files, index never moves.
			if(index < (fileList.Length - 5))
			index += 1;
			GUI.Current.Draw(destList);			
		}
		private void SaveW_MouseOverEvent(int arg)
		{
			// arg encodes a slot and a state: arg/10 picks the over index, and a non-zero arg%10
			// means hovered. For example, 21 sets over[2] and 20 clears it. Button cases redraw
			// only their own region; all row cases redraw the whole list.
			switch(arg / 10)
			{
				case 0:			//first collumn
				{
					if(arg%10 == 0)
					{
						over[0] = false;
						GUI.Current.Draw(destClose);
					}
					else
					{
						over[0] = true;
						GUI.Current.Draw(destClose);
					}
					break;
				}
				case 1:
				{
					if(arg%10 == 0)
					{
						over[1] = false;
						GUI.Current.Draw(destButton);
					}
					else
					{
						over[1] = true;
						GUI.Current.Draw(destButton);
					}
					break;
				}
				case 2:
				{
					if(arg % 10 == 0)
					{
						over[2] = false;
						GUI.Current.Draw(destScrollUp);
					}
					else
					{
						over[2] = true;
						GUI.Current.Draw(destScrollUp);
					}
					break;
				}
				case 3:
				{
					if(arg%10 == 0)
					{
						over[3] = false;
						GUI.Current.Draw(destScrollDown);
					}
					else
					{
						over[3] = true;
						GUI.Current.Draw(destScrollDown);
					}
					break;
				}
				//FileList
				case 4:
				{
					if(arg %10 == 0)
					{
						over[4] = false;
						GUI.Current.Draw(destList);
					}
					else
					{
						over[4] = true;
						GUI.Current.Draw(destList);
					}
					break;
				}
				case 5:
				{
					if(arg % 10 == 0)
					{
						over[5] = false;
						GUI.Current.Draw(destList);
					}
					else
					{
						over[5] = true;
						GUI.Current.Draw(destList);
					}
					break;
				}
				case 6:
				{
					if(arg % 10 == 0)
					{
						over[6] = false;
						GUI.Current.Draw(destList);
					}
					else
					{
						over[6] = true;
						GUI.Current.Draw(destList);
					}
					break;
				}
				case 7:
				{
					if(arg%10 == 0)
					{
						over[7] =false;
						GUI.Current.Draw(destList);
					}
					else
					{
						over[7] = true;
						GUI.Current.Draw(destList);
					}
					break;
				}
				case 8:
				{
					if(arg%10 == 0)
					{
						over[8] = false;
						GUI.Current.Draw(destList);
					}
					else
					{
						over[8] = true;
						GUI.Current.Draw(destList);
					}
					break;
				}
			}
		}
		#endregion
		#region eventCallers
		public void ClickEventHandler(Object s,MouseEventArgs args)
		{
			// Only clicks inside the window count; the first matching region handles the click and
			// the remaining checks are skipped.
			if(this.DestArea.Contains(new Point(args.X,args.Y)))
			{
				if(this.DestClose.Contains(new Point(args.X,args.Y)))
				{
					AudioEngine.Play("Click");
					OnCloseClickEvent();
					return;
				}
				if(this.DestButton.Contains(new Point(args.X,args.Y)))
				{
					AudioEngine.Play("Click");
					OnSaveClickEvent();
					return;
				}
				// DestScroll[0], the upper arrow rectangle, raises the scroll-down event, and
				// DestScroll[1] raises scroll-up.
				if(DestScroll[0].Contains(new Point(args.X,args.Y)))
				{
					AudioEngine.Play("Click");
					OnScrollDownEvent();
					return;
				}
				if(DestScroll[1].Contains(new Point(args.X,args.Y)))
				{
					AudioEngine.Play("Click");
					OnScrollUpEvent();
					return;
				}
				if(DestList[0].Contains(new Point(args.X,args.Y)))
				{
					AudioEngine.Play("Click");
					OnListClickEvent(0);
					return;
				}
				if(DestList[1].Contains(new Point(args.X,args.Y)))
				{
					AudioEngine.Play("Click");
					OnListClickEvent(1);
					return;
				}
				if(DestList[2].Contains(new Point(args.X,args.Y)))
				{
					AudioEngine.Play("Click");
					OnListClickEvent(2);
					return;
				}
				if(DestList[3].Contains(new Point(args.X,args.Y)))
				{
					AudioEngine.Play("Click");
					OnListClickEvent(3);
					return;
				}
				if(DestList[4].Contains(new Point(args.X,args.Y)))
				{
					AudioEngine.Play("Click");
					OnListClickEvent(4);
					return;
				}
			}
		}
		public void MouseMoveEventHandler(Object s,MouseEventArgs e)
		{
			//this thing checks weather mouse is over the other buttons
			if(DestClose.Contains(e.X,e.Y))
			{
				if(this.Over[0] == false)
					OnMouseOverEvent(1);
			}
			else if(this.DestButton.Contains(e.X,e.Y))
			{
				if(this.Over[1] == false)
					OnMouseOverEvent(11);
			}
			else if(this.DestScroll[0].Contains(e.X,e.Y))
			{
				if(this.Over[2] == false)
					OnMouseOverEvent(21);
			}
			else if(this.DestScroll[1].Contains(e.X,e.Y))
			{
				if(this.Over[3] == false)
					OnMouseOverEvent(31);
			}
			else
			{
				// Outside all four buttons, any button still flagged is cleared.
				if(Over[0])OnMouseOverEvent(0);
				if(Over[1])OnMouseOverEvent(10);
				if(Over[2])OnMouseOverEvent(20);
				if(Over[3])OnMouseOverEvent(30); 
			}

			// Entering a row sets its flag and clears every other row flag.
			if(DestList[0].Contains(e.X,e.Y))
			{
				if(!Over[4])	OnMouseOverEvent(41);
				if(Over[5])		OnMouseOverEvent(50);
				if(Over[6])		OnMouseOverEvent(60);
				if(Over[7])		OnMouseOverEvent(70);
				if(Over[8])		OnMouseOverEvent(80);
			}
			else if(DestList[1].Contains(e.X,e.Y))
			{
				if(!Over[5])	OnMouseOverEvent(51);
				if(Over[4])		OnMouseOverEvent(40);
				if(Over[6])		OnMouseOverEvent(60);
				if(Over[7])		OnMouseOverEvent(70);
				if(Over[8])		OnMouseOverEvent(80);
			}
			else if(DestList[2].Contains(e.X,e.Y))
			{
				if(!Over[6])	OnMouseOverEvent(61);
				if(Over[4])		OnMouseOverEvent(40);
				if(Over[5])		OnMouseOverEvent(50);
				if(Over[7])		OnMouseOverEvent(70);
				if(Over[8])		OnMouseOverEvent(80);
			}
			else if(DestList[3].Contains(e.X,e.Y))
			{
				if(!Over[7])	OnMouseOverEvent(71);
				if(Over[4])		OnMouseOverEvent(40);
				if(Over[5])		OnMouseOverEvent(50);
				if(Over[6])		OnMouseOverEvent(60);
				if(Over[8])		OnMouseOverEvent(80);
			}
			else if(DestList[4].Contains(e.X,e.Y))
			{
				if(!Over[8])	OnMouseOverEvent(81);
				if(Over[4])		OnMouseOverEvent(40);
				if(Over[5])		OnMouseOverEvent(50);
				if(Over[6])		OnMouseOverEvent(60);
				if(Over[7])		OnMouseOverEvent(70);
			}
			else
			{
				// Outside the list every row flag is cleared; for example, row 2 is cleared with
				// code 60.
				for(int i=4;i<9;i++)
					if(Over[i])	OnMouseOverEvent(i*10);
			}
		}
		public void KeyPressEventHandler(Object s,KeyPressEventArgs e)
		{
			// Forwards every typed character, even when the pointer is outside the window.
			OnKeyPressedEvent(e.KeyChar);
		}
		#endregion
		#endregion
	}
}

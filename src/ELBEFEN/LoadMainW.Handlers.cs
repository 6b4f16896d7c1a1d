/*
 * Handles the load window's own events. Cancel swaps this window for a new-game window, and a list
 * click copies the chosen entry into the selected name. Load closes the window and hands the save
 * path on, scrolling moves the first visible entry, and hover changes flip highlight flags. Each
 * handler changes state first and then asks GUI.Current to redraw.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Elements;

namespace ELBEFEN
{

	public partial class LoadMainW : IGui
	{
		/// <summary>
		/// The form mouse handlers are unhooked before this window is replaced in the Load slot, so
		/// this instance stops receiving input.
		/// </summary>
		private void LoadW_CancelClickEvent()
		{
			Control myForm = Control.FromHandle(GUI.Current.Handle);
			
			myForm.MouseDown -= new MouseEventHandler(this.ClickEventHandler);
			myForm.MouseMove -= new MouseEventHandler(this.MouseMoveEventHandler);
			GUI.Current.GuiStore[(int) GuiBusy.Load] = new NewGameW(new Point(Form.FromHandle(GUI.Current.Handle).ClientRectangle.Width / 2 - 104, Form.FromHandle(GUI.Current.Handle).ClientRectangle.Height / 2));
			GUI.Current.Draw();
		}
		private void LoadW_ListClickEvent(int arg)
		{
			if(arg >= fileList.Length)return;					// not a valid file
			// Scrolling keeps index between 0 and fileList.Length-5, so index+arg stays inside the
			// list once arg has passed the check above; e.g. with 7 files, index 2 and arg 4,
			// entry 6 is chosen.
			fileName = fileList[index+arg];
			// Only the text box is redrawn, since it is what shows fileName.
			GUI.Current.Draw(destFile);
		}

		private void LoadW_LoadClickEvent()
		{
			if(this.fileName == null)
			{
				GUI.Current.AddMessage("Invalid file name");
				return;
			}
			String fileName = this.fileName.Replace("\n","");

			try
			{
				// Close runs first, so the form hooks are removed and the Load slot is cleared
				// before loading starts; an exception from either call only becomes a message.
				this.Close();
				//Start loading the game
				IShellThread.LoadWorld(path + fileName);
			}
			catch(Exception e)
			{GUI.Current.AddMessage(e.Message);}
		} 

		private void LoadW_ScrollDownEvent()
		{
			if(index > 0)
				index--;
			GUI.Current.Draw(destList);
		}
		private void LoadW_ScrollUpEvent()
		{
			// Stops once the last five entries are visible; with fewer than five files the bound
			// is negative and index stays 0.
			if(index < fileList.Length-5)
				index++;
			GUI.Current.Draw(destList);
		}
		private void LoadW_MouseOverEvent(int arg)
		{
			// The tens digit picks the slot (0 cancel, 1 load, 2 and 3 the arrows, 4 to 8 the
			// rows), and a units digit of 0 clears the flag; e.g. 31 lights the lower arrow and 50
			// clears the second row.
			switch((int)(arg/10))
			{
				case(0):			// cancle
					if(arg%10 == 0)
					{over[0] = false;			// out
					GUI.Current.Draw(destButton2);}
					else
					{over[0] = true;			// on
					GUI.Current.Draw(destButton2);}
					break;
				case(1):			// load
					if(arg%10 == 0)
					{over[1] = false;			// out
					GUI.Current.Draw(destButton);}
					else
					{over[1] = true;			// on
					GUI.Current.Draw(destButton);}
					break;
				case(2):			// arrow up
					if(arg%10 == 0)
					{over[2] = false;			// out
					GUI.Current.Draw(destScrollUp);}
					else
					{over[2] = true;			// on
					GUI.Current.Draw(destScrollUp);}
					break;
				case(3):			// arrow down
					if(arg%10 == 0)
					{over[3] = false;			// out
					GUI.Current.Draw(destScrollDown);}
					else
					{over[3] = true;			// on
					GUI.Current.Draw(destScrollDown);}
					break;
				case(4):			// list 0
					if(arg%10 == 0)
						over[4] = false;
					else
						over[4] = true;
					GUI.Current.Draw(destList);
					break;
				case(5):			// list 1
					if(arg%10 == 0)
						over[5] = false;
					else
						over[5] = true;
					GUI.Current.Draw(destList);
					break;
				case(6):			// list 2
					if(arg%10 == 0)
						over[6] = false;
					else
						over[6] = true;
					GUI.Current.Draw(destList);
					break;
				case(7):			// list 3
					if(arg%10 == 0)
						over[7] = false;
					else
						over[7] = true;
					GUI.Current.Draw(destList);
					break;
				case(8):			// list 4
					if(arg%10 == 0)
						over[8] = false;
					else
						over[8] = true;
					GUI.Current.Draw(destList);
					break;
				default:
					return;
			}
		}
	}
}

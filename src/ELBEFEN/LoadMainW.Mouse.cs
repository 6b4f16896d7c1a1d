/*
 * Hit-tests mouse input from the host form against the load window's rectangles and turns it into
 * the window's own events. Clicks become cancel, load, scroll or list-row events. Moves become
 * encoded mouse-over events, which the handlers use to set highlight flags. Both handlers read
 * rectangles and flags through the public properties, which the constructor fills before hooking
 * these handlers to the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Elements;

namespace ELBEFEN
{
	public partial class LoadMainW : IGui
	{
		#region Events
		/// <summary>
		/// The click event handler
		/// </summary>
		/// <param name="s">Object sender</param>
		/// <param name="args">Event arguments</param>
		public void ClickEventHandler(object s, MouseEventArgs args)
		{
			// Clicks outside the window are ignored; inside it, the first matching rectangle wins,
			// plays the click sound and raises its event.
			if(this.destArea.Contains(new Point(args.X, args.Y)))
			{
				if(this.destButton2.Contains(new Point(args.X, args.Y)))			// cancel clicked
				{
                    Elements.AudioEngine.Play("Click");
					OnCancelClickEvent();
				}
				else if(this.destButton.Contains(new Point(args.X, args.Y)))		// load clicked
				{
                    Elements.AudioEngine.Play("Click");
					OnLoadClickEvent();
				}
				else if(this.DestScroll[0].Contains(new Point(args.X, args.Y)))		// scrol down clicked
				{
                    // DestScroll[0] is the upper arrow; the scroll-down event it raises decrements
                    // index, moving the view toward the first entry.
                    Elements.AudioEngine.Play("Click");
					OnScrollDownEvent();
				}
				else if(this.DestScroll[1].Contains(new Point(args.X, args.Y)))		// scrol up clicked
				{
                    Elements.AudioEngine.Play("Click");
					OnScrollUpEvent();
				}
                else if (this.DestList[0].Contains(new Point(args.X, args.Y)))		// 1st item
				{
                    Elements.AudioEngine.Play("Click");
					// The row number is passed, not the file position; the handler adds the scroll
					// offset.
					OnListClickEvent(0);
				}
				else if(this.DestList[1].Contains(new Point(args.X, args.Y)))		// 2nd item
				{
                    Elements.AudioEngine.Play("Click");
					OnListClickEvent(1);
				}
				else if(this.DestList[2].Contains(new Point(args.X, args.Y)))		// 3rd item
				{
                    Elements.AudioEngine.Play("Click");
					OnListClickEvent(2);
				}
				else if(this.DestList[3].Contains(new Point(args.X, args.Y)))		// 4th item
				{
                    Elements.AudioEngine.Play("Click");
					OnListClickEvent(3);
				}
				else if(this.DestList[4].Contains(new Point(args.X, args.Y)))		// 5th item
				{
                    Elements.AudioEngine.Play("Click");
					OnListClickEvent(4);
				}
			}
		}

		public void MouseMoveEventHandler(object s, MouseEventArgs e)
		{
			// Buttons and arrows (flags 0 to 3) and list rows (flags 4 to 8) are tracked
			// separately. An event fires only when a flag would change, as slot*10+1 to light it
			// and slot*10 to clear it, so movement within one area causes no extra redraws.
			if(this.destButton2.Contains(e.X,e.Y))
			{
				if(!this.Over[0])
					this.OnMouseOverEvent(1);
			}
			else if(this.DestButton.Contains(e.X,e.Y))
			{
				if(!this.Over[1])
					this.OnMouseOverEvent(11);
			}
			else if(this.DestScroll[0].Contains(e.X,e.Y))
			{
				if(!this.Over[2])
					this.OnMouseOverEvent(21);
			}
			else if(this.DestScroll[1].Contains(e.X,e.Y))
			{
				if(!this.Over[3])
					this.OnMouseOverEvent(31);
			}
			else
			{
				// The pointer is over no button or arrow, so any of those still lit is cleared.
				if(this.Over[0])
					this.OnMouseOverEvent(0);
				if(this.Over[1])
					this.OnMouseOverEvent(10);
				if(this.Over[2])
					this.OnMouseOverEvent(20);
				if(this.Over[3])
					this.OnMouseOverEvent(30);
			}

			if(this.DestList[0].Contains(e.X,e.Y))
			{
				// Entering a row lights it and clears every other lit row, so only the row under
				// the pointer stays highlighted.
				if(!this.Over[4])
					this.OnMouseOverEvent(41);
				if(this.Over[5])
					this.OnMouseOverEvent(50);
				if(this.Over[6])
					this.OnMouseOverEvent(60);
				if(this.Over[7])
					this.OnMouseOverEvent(70);
				if(this.Over[8])
					this.OnMouseOverEvent(80);
			}
			else if(this.DestList[1].Contains(e.X,e.Y))
			{
				if(!this.Over[5])
					this.OnMouseOverEvent(51);
				if(this.Over[4])
					this.OnMouseOverEvent(40);
				if(this.Over[6])
					this.OnMouseOverEvent(60);
				if(this.Over[7])
					this.OnMouseOverEvent(70);
				if(this.Over[8])
					this.OnMouseOverEvent(80);
			}
			else if(this.DestList[2].Contains(e.X,e.Y))
			{
				if(!this.Over[6])
					this.OnMouseOverEvent(61);
				if(this.Over[4])
					this.OnMouseOverEvent(40);
				if(this.Over[5])
					this.OnMouseOverEvent(50);
				if(this.Over[7])
					this.OnMouseOverEvent(70);
				if(this.Over[8])
					this.OnMouseOverEvent(80);
			}
			else if(this.DestList[3].Contains(e.X,e.Y))
			{
				if(!this.Over[7])
					this.OnMouseOverEvent(71);
				if(this.Over[4])
					this.OnMouseOverEvent(40);
				if(this.Over[5])
					this.OnMouseOverEvent(50);
				if(this.Over[6])
					this.OnMouseOverEvent(60);
				if(this.Over[8])
					this.OnMouseOverEvent(80);
			}
			else if(this.DestList[4].Contains(e.X,e.Y))
			{
				if(!this.Over[8])
					this.OnMouseOverEvent(81);
				if(this.Over[4])
					this.OnMouseOverEvent(40);
				if(this.Over[5])
					this.OnMouseOverEvent(50);
				if(this.Over[6])
					this.OnMouseOverEvent(60);
				if(this.Over[7])
					this.OnMouseOverEvent(70);
			}
			else
			{
				// Outside all rows: i*10 clears row flag i, e.g. 60 for the third row.
				for(int i=4;i<9;i++)
					if(this.Over[i])
						this.OnMouseOverEvent(i*10);
			}
		}
		#endregion
	}
}

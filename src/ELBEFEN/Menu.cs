/*
 * Draws a fixed-size in-game menu with four stacked image buttons (Resume, Save, Load, Quit) and
 * routes mouse input on the main window to them. The constructor computes all rectangles once,
 * wires each button event to a private handler in this class, and subscribes to MouseDown and
 * MouseMove on the control behind GUI.Current.Handle. Mouse moves raise MouseOverEvent only when a
 * button's hover flag would change, and the handler flips that flag and redraws just that button,
 * so Draw picks the hover bitmap. Clicks raise the matching button event, and Resume detaches the
 * mouse handlers and removes the menu from GUI.Current.GuiStore.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELBEFEN
{
	public class Menu : IGui
	{
		private System.Drawing.Point	location;
        private int                     width;
        private int                     height;
		/// <summary>
		/// Whole menu frame in window coordinates; clicks outside it are ignored before any button
		/// is tested.
		/// </summary>
		private Rectangle				destArea;
        private Rectangle               destBody;
        /// <summary>
        /// Hover flags indexed like destButton (0 Resume, 1 Save, 2 Load, 3 Quit); Draw reads them
        /// and only Menu_MouseOverEvent changes them.
        /// </summary>
        private bool[]                  over; // mouse over button flags
        private Rectangle[]             destButton;
		
		/// <summary>
		/// The size is fixed at 200 by 225 with p as the top-left corner. CalcDestRectangles reads
		/// bitmap sizes from GUI.Current, so GUI.Current and its bitmaps must be ready before a
		/// Menu is built.
		/// </summary>
		public Menu(Point p)
		{
			width      = 200;
			height     = 225;
			location   = p;
            over       = new bool[4];
            
            CalcDestRectangles();

            QuitClickEvent += new guiEmptyHandler(Menu_QuitClickEvent);
            ReturnClickEvent += new guiEmptyHandler(Menu_ReturnClickEvent);
            SaveClickEvent += new guiEmptyHandler(Menu_SaveClickEvent);
            LoadClickEvent += new guiEmptyHandler(Menu_LoadClickEvent);
            MouseOverEvent += new guiIntHandler(Menu_MouseOverEvent);
            // These two handlers receive every click and move on the window until
            // Menu_ReturnClickEvent removes them again.
            Control.FromHandle(GUI.Current.Handle).MouseDown += new MouseEventHandler(ClickEventHandler);
            Control.FromHandle(GUI.Current.Handle).MouseMove += new MouseEventHandler(MouseMoveEventHandler);
        }

        #region Private methods
        /// <summary>
        /// The body is inset 4 pixels on each side, so the 200 by 225 frame gives a 192 by 217
        /// body. The Resume button is centred horizontally, 106 pixels below the body top (110
        /// below the frame top); a 120-pixel-wide bitmap puts its X at location.X + 40. The other
        /// buttons share that X and sit 8 pixels below the previous button's bottom, each sized by
        /// its own bitmap.
        /// </summary>
        private void CalcDestRectangles()
        {
            destArea = new Rectangle(location.X, location.Y, width, height);
            destBody = new Rectangle(destArea.X + 4, destArea.Y + 4, destArea.Width - 8, destArea.Height - 8);
            destButton = new Rectangle[4];
            destButton[0] = new Rectangle(destArea.X + ( destArea.Width - GUI.Current.bitmapMenuReturn.Width ) / 2, destBody.Y + 106, GUI.Current.bitmapMenuReturn.Width, GUI.Current.bitmapMenuReturn.Height);
            destButton[1] = new Rectangle(destButton[0].X, destButton[0].Bottom + 8, GUI.Current.bitmapMenuSave.Width, GUI.Current.bitmapMenuSave.Height);
            destButton[2] = new Rectangle(destButton[0].X, destButton[1].Bottom + 8, GUI.Current.bitmapMenuLoad.Width, GUI.Current.bitmapMenuLoad.Height);
            destButton[3] = new Rectangle(destButton[0].X, destButton[2].Bottom + 8, GUI.Current.bitmapMenuQuit.Width, GUI.Current.bitmapMenuQuit.Height);
        }
        #endregion

        #region Overridden
        public override void Draw(Graphics g)
        {            
            // The frame background is a tiled texture, and the brush is disposed right after the
            // fill.
            using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
                g.FillRectangle(brush, destArea);
            g.DrawRectangle(Pens.Black, destArea);
            
            // Body
            g.DrawImage(GUI.Current.bitmapMenuTitle, destBody);
            g.DrawRectangle(Pens.Black, destBody);            

            // Buttons are drawn after the body because they lie inside it and must cover the
            // stretched title image; each uses its hover bitmap while its Over flag is set.
            if ( over[0] ) g.DrawImage(GUI.Current.bitmapMenuReturnOver, destButton[0]);
            else g.DrawImage(GUI.Current.bitmapMenuReturn, destButton[0]);
            
            if ( over[1] ) g.DrawImage(GUI.Current.bitmapMenuSaveOver, destButton[1]);
            else g.DrawImage(GUI.Current.bitmapMenuSave, destButton[1]);
            
            if ( over[2] ) g.DrawImage(GUI.Current.bitmapMenuLoadOver, destButton[2]);
            else g.DrawImage(GUI.Current.bitmapMenuLoad, destButton[2]);
            
            if ( over[3] ) g.DrawImage(GUI.Current.bitmapMenuQuitOver, destButton[3]);
            else g.DrawImage(GUI.Current.bitmapMenuQuit, destButton[3]);

            // Borders come after the images so the bitmaps do not paint over them.
            g.DrawRectangle(Pens.Black, destButton[0]);
            g.DrawRectangle(Pens.Black, destButton[1]);
            g.DrawRectangle(Pens.Black, destButton[2]);
            g.DrawRectangle(Pens.Black, destButton[3]);

            // Each label's layout rectangle is shifted right by half the gap between button width
            // and measured text width, which centres the text horizontally; its top edge is the
            // button's top.
            g.DrawString("Resume", GUI.Current.fontTitles, Brushes.Black, new Rectangle(destButton[0].X +
                (destButton[0].Width - (int)g.MeasureString("Resume", GUI.Current.fontTitles).Width) / 2,
                destButton[0].Y, destButton[0].Width, destButton[0].Height));
            g.DrawString("Save", GUI.Current.fontTitles, Brushes.Black, new Rectangle(destButton[1].X +
                (destButton[1].Width - (int)g.MeasureString("Save", GUI.Current.fontTitles).Width) / 2,
                destButton[1].Y, destButton[1].Width, destButton[1].Height));
            g.DrawString("Load", GUI.Current.fontTitles, Brushes.Black, new Rectangle(destButton[2].X +
                (destButton[2].Width - (int)g.MeasureString("Load", GUI.Current.fontTitles).Width) / 2,
                destButton[2].Y, destButton[2].Width, destButton[2].Height));
            g.DrawString("Quit", GUI.Current.fontTitles, Brushes.Black, new Rectangle(destButton[3].X +
                (destButton[3].Width - (int)g.MeasureString("Quit", GUI.Current.fontTitles).Width) / 2,
                destButton[3].Y, destButton[3].Width, destButton[3].Height));
        }
        #endregion

        #region Events
        /// <summary>
        /// Private backing events. The public ...Event properties below only forward add and remove
        /// to them, and the On... methods raise them.
        /// </summary>
        private event guiEmptyHandler ReturnClick;
        private event guiEmptyHandler SaveClick;
        private event guiEmptyHandler LoadClick;
        private event guiEmptyHandler QuitClick;
        private event guiIntHandler MouseOver;
        
        public event guiEmptyHandler ReturnClickEvent
        {
            add
            {
                ReturnClick += value;
            }
            remove
            {
                ReturnClick -= value;
            }
        }

        public event guiEmptyHandler SaveClickEvent
        {
            add
            {
                SaveClick += value;
            }
            remove
            {
                SaveClick -= value;
            }
        }
        
        public event guiEmptyHandler LoadClickEvent
        {
            add
            {
                LoadClick += value;
            }
            remove
            {
                LoadClick -= value;
            }
        }
        
        public event guiEmptyHandler QuitClickEvent
        {
            add
            {
                QuitClick += value;
            }
            remove
            {
                QuitClick -= value;
            }
        }

        public event guiIntHandler MouseOverEvent
        {
            add
            {
                MouseOver += value;
            }
            remove
            {
                MouseOver -= value;
            }
        }

        /// <summary>
        /// arg packs the button index times 10 plus 1 for entering or 0 for leaving;
        /// Menu_MouseOverEvent decodes it.
        /// </summary>
        public void OnMouseOverEvent(int arg)
        {
            if ( MouseOver != null ) MouseOver(arg);
        }

        public void OnReturnClickEvent()
        {
            if ( ReturnClick != null ) ReturnClick();
        }

        /// <summary>
        /// Does nothing without subscribers. With a Save window already open, the click closes it
        /// instead of raising SaveClick, so the button toggles that window rather than opening a
        /// second one.
        /// </summary>
        public void OnSaveClickEvent()
        {
            if ( SaveClick != null )
            {
                // There mustn't be any instance of save game window active
                if ( GUI.Current.Save != null ) GUI.Current.Save.Close();
                else SaveClick();
            }
        }

        /// <summary>
        /// Same toggle as OnSaveClickEvent, applied to GUI.Current.Load.
        /// </summary>
        public void OnLoadClickEvent()
        {
            if ( LoadClick != null )
            {
                // There mustn't be any instance of load game window active
                if ( GUI.Current.Load != null ) GUI.Current.Load.Close();
                else LoadClick();
            }
        }

        public void OnQuitClickEvent()
        {
            if ( QuitClick != null ) QuitClick();
        }
        #endregion

        #region IGui implementation
        /// <summary>
        /// Closing goes through the Resume path, so it detaches the mouse handlers and clears the
        /// menu's GuiStore slot.
        /// </summary>
        public override void Close()
        {
            OnReturnClickEvent();
        }

        public override System.Drawing.Rectangle DestArea
        {
            get { return destArea; }
        }

        /// <summary>
        /// Returns the internal array itself, so a caller that writes to it changes the rectangles
        /// used for hit testing.
        /// </summary>
        public Rectangle[] DestButton
        {
            get { return destButton; }
        }

        /// <summary>
        /// Also the internal array; Menu_MouseOverEvent writes through this property.
        /// </summary>
        public bool[] Over
        {
            get { return over; }
        }

        /// <summary>
        /// IShellThread is resumed before Kill is called, and the main menu is then added through
        /// GUI.Current.
        /// </summary>
        private void Menu_QuitClickEvent()
        {
            IShellThread.Resume();
            IShellThread.Kill();
            GUI.Current.AddMainMenu();
        }

        /// <summary>
        /// Removing a newly created delegate works because delegate equality compares target and
        /// method, so these lines detach the handlers added in the constructor. An open Save window
        /// is closed, the Menu slot is cleared and the whole GUI is redrawn.
        /// </summary>
        private void Menu_ReturnClickEvent()
        {
            // Unsubscribe
            Control.FromHandle(GUI.Current.Handle).MouseDown -= new MouseEventHandler(ClickEventHandler);
            Control.FromHandle(GUI.Current.Handle).MouseMove -= new MouseEventHandler(MouseMoveEventHandler);
            // Remove reference to the Save form, if any
            if ( GUI.Current.GuiStore[(int)GUI.GUIWindows.Save] != null ) 
                (GUI.Current.GuiStore[(int)GUI.GUIWindows.Save] as IGui).Close();
            GUI.Current.GuiStore[(int)GUI.GUIWindows.Menu] = null;
            GUI.Current.Draw();
        }

        private void Menu_SaveClickEvent()
        {
            GUI.Current.AddSave();
        }

        private void Menu_LoadClickEvent()
        {
            GUI.Current.AddLoad();
        }

        /// <summary>
        /// arg / 10 selects the button and arg % 10 is 0 to clear its hover flag or any other digit
        /// to set it. For example, 21 sets Over[2] and 30 clears Over[3]. Only that button's
        /// rectangle is redrawn, and indexes outside 0..3 are ignored.
        /// </summary>
        private void Menu_MouseOverEvent(int arg)
        {
            switch ( arg / 10 )
            {
                case 0: 
                    if ( arg % 10 == 0 )
                    {
                        Over[0] = false;                        
                        GUI.Current.Draw(DestButton[0]);
                    }
                    else
                    {
                        Over[0] = true;
                        GUI.Current.Draw(DestButton[0]);
                    }
                    break;
                case 1:
                    if ( arg % 10 == 0 )
                    {
                        Over[1] = false;                        
                        GUI.Current.Draw(DestButton[1]);
                    }
                    else
                    {
                        Over[1] = true;
                        GUI.Current.Draw(DestButton[1]);
                    }
                    break;
                case 2:
                    if ( arg % 10 == 0 )
                    {
                        Over[2] = false;                        
                        GUI.Current.Draw(DestButton[2]);
                    }
                    else
                    {
                        Over[2] = true;
                        GUI.Current.Draw(DestButton[2]);
                    }
                    break;
                case 3:
                    if ( arg % 10 == 0 )
                    {
                        Over[3] = false;                        
                        GUI.Current.Draw(DestButton[3]);
                    }
                    else
                    {
                        Over[3] = true;
                        GUI.Current.Draw(DestButton[3]);
                    }
                    break;
            }
        }

        /// <summary>
        /// Buttons are tested in order and the first one containing the point is handled after the
        /// "Click" sound plays. A point inside the frame but between buttons does nothing.
        /// </summary>
        public void ClickEventHandler(object s, MouseEventArgs e)
        {
            if ( DestArea.Contains(e.X, e.Y) )
            {
                if ( DestButton[0].Contains(e.X, e.Y) )
                {
                    Elements.AudioEngine.Play("Click");
                    OnReturnClickEvent();
                    return;
                }
                if ( DestButton[1].Contains(e.X, e.Y) )
                {
                    Elements.AudioEngine.Play("Click");
                    OnSaveClickEvent();
                    return;
                }
                if ( DestButton[2].Contains(e.X, e.Y) )
                {
                    Elements.AudioEngine.Play("Click");
                    OnLoadClickEvent();
                    return;
                }
                if ( DestButton[3].Contains(e.X, e.Y) )
                {
                    Elements.AudioEngine.Play("Click");
                    OnQuitClickEvent();
                    return;
                }
            }
        }

        /// <summary>
        /// Each button is tested directly, without the DestArea check used for clicks. An event
        /// fires only on a transition: entering a button whose flag is clear, or leaving one whose
        /// flag is set. Steady movement inside a button therefore causes no redraws.
        /// </summary>
        public void MouseMoveEventHandler(object s, MouseEventArgs e)
        {
            if ( DestButton[0].Contains(e.X, e.Y) )
            {
                if ( !Over[0] ) OnMouseOverEvent(0 * 10 + 1);
            }
            else if ( Over[0] )
                OnMouseOverEvent(0 * 10 + 0);
            if ( DestButton[1].Contains(e.X, e.Y) )
            {
                if ( !Over[1] ) OnMouseOverEvent(1 * 10 + 1);
            }
            else if ( Over[1] )
                OnMouseOverEvent(1 * 10 + 0);
            if ( DestButton[2].Contains(e.X, e.Y) )
            {
                if ( !Over[2] ) OnMouseOverEvent(2 * 10 + 1);
            }
            else if ( Over[2] )
                OnMouseOverEvent(2 * 10 + 0);
            if ( DestButton[3].Contains(e.X, e.Y) )
            {
                if ( !Over[3] ) OnMouseOverEvent(3 * 10 + 1);
            }
            else if ( Over[3] )
                OnMouseOverEvent(3 * 10 + 0);
        }
        #endregion
    }
}

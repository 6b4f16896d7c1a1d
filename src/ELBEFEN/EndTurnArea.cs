/*
 * Draws the HUD box holding the End turn and Menu buttons and handles their hover and click
 * events. Init derives both button rectangles from location, and Draw picks each button's normal
 * or highlighted bitmap from its hover flag. Mouse-move codes flip the flags and redraw one
 * button. The click events are handled by handlers the constructor subscribes: End turn ends the
 * turn only when no other window is open, and Menu opens the menu.
 */
using System;
using System.Drawing;

namespace ELBEFEN
{
	public class EndTurnArea
	{
		#region Members
        
		private Point location; // local upper left corner of end turn are in upper right corner
		private int width, height; // end turn area dimenstions
        
		/// <summary>
		/// Hover flags set by EndTurnArea_MouseMoveEvent and read by Draw; Over reports them as
		/// index 0 and 1.
		/// </summary>
		private bool endturnOver;
        
		private bool menuOver;

		/// <summary>
		/// Size of corresponding area fields
		/// </summary>
		/// 
		private Rectangle destArea, destEndTurn, destMenu;

		#region Properties

		#endregion

		#endregion

        public bool[] Over
        {
            get
            {
                // A new array on each call, so changing it has no effect on the flags.
                bool[] over = new bool[2];
                over[0] = endturnOver;
                over[1] = menuOver;
                return over;
            }
        }

        public Rectangle DestArea
        {
            get { return destArea; }
        }
        
        public Rectangle DestEndTurn
        {
            get { return destEndTurn; }
        }

        public Rectangle DestMenu
        {
            get { return destMenu; }
        }

        #region location property

        /// <summary>
        /// Gets or sets the upper left corner of the end turn area. Setting will recalculate all locations.
        /// </summary>
        public Point Location
        {
            get { return location; }
            set
            {
                this.location = value;
                this.Init();
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructs this object.
        /// </summary>
        /// <param name="location">The upper left corner of the end turn area</param>
        public EndTurnArea(Point location)
        {
            this.location = location;
            // Width matches the treasury bitmap, like the manor panel; height 60 holds both 20 px
            // buttons.
            this.width = GUI.Current.bitmapTreasury.Width;
            this.height = 60;
            
            this.endturnOver = false;
            this.menuOver = false;
            this.Init();

            this.HUDEndTurnClickEvent += new EventHandler(EndTurnArea_HUDEndTurnClickEvent);
            // Menu clicks use the parameterless guiEmptyHandler, so its raise method takes no
            // arguments.
            this.HUDMenuClickEvent += new guiEmptyHandler(EndTurnArea_HUDMenuClickEvent);
            this.MouseMoveEvent += new guiIntHandler(EndTurnArea_MouseMoveEvent);
        }

        #endregion

        #region Initializer
        /// <summary>
        /// Initializes all the coordinates of this object based on <see cref="location"/>.
        /// </summary>
        private void Init()
        {
            this.destArea = new Rectangle(location.X , location.Y , width, height);
            // Buttons are inset 30 px on each side; with location (0,0) End turn is (30,8,W-60,20)
            // and Menu is (30,32,W-60,20), ending at y 52 inside the 60 px box.
            this.destEndTurn = new Rectangle(destArea.X + 30, destArea.Y + 8, destArea.Width - 60, 20);
            this.destMenu = new Rectangle(destEndTurn.X, destEndTurn.Bottom + 4, destEndTurn.Width, destEndTurn.Height);
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws end turn area.
        /// </summary>
        /// <param name="g">The Graphics in use</param>
        public void Draw(Graphics g)
        {
            g.DrawRectangle(Pens.Black, destArea);
            
            if (endturnOver)
                g.DrawImage(GUI.Current.bitmapEndTurnOver, destEndTurn);
            else
                g.DrawImage(GUI.Current.bitmapEndTurn, destEndTurn);
            g.DrawRectangle(Pens.Black, destEndTurn);
            
            if (menuOver)
                g.DrawImage(GUI.Current.bitmapMenuOver, destMenu);
            else
                g.DrawImage(GUI.Current.bitmapMenu, destMenu);
            g.DrawRectangle(Pens.Black, destMenu);
            
            // Centres the title and then shifts it 4 px right: a 140 px button with 50 px of text
            // starts the text at X + 4 + 45 = X + 49.
            g.DrawString("End turn", GUI.Current.fontTitles, Brushes.Black, new Rectangle(destEndTurn.X + 4 + (destEndTurn.Width - (int)g.MeasureString("End turn", GUI.Current.fontTitles).Width) / 2, destEndTurn.Y, destEndTurn.Width, destEndTurn.Height));
            g.DrawString("Menu", GUI.Current.fontTitles, Brushes.Black, new Rectangle(destMenu.X + 4 + (destMenu.Width - (int)g.MeasureString("Menu", GUI.Current.fontTitles).Width) / 2, destMenu.Y, destMenu.Width, destMenu.Height));
        }
        #endregion

        #region Events

        #region HUD Events

        #region HUDEndTurn

        /// <summary>
        /// The click event on end turn button from HUD.
        /// </summary>
        public event EventHandler HUDEndTurnClickEvent;

        /// <summary>
        /// Raises only when there are subscribers; the constructor always adds one.
        /// </summary>
        public void OnHUDEndTurnClickEvent(EventArgs arg)
        {
            if(HUDEndTurnClickEvent != null)
            {
                HUDEndTurnClickEvent(this, arg);
            }
        }
        #endregion

        #region HUDMenu
        /// <summary>
        /// The click event on menu button from HUD.
        /// </summary>
        public event guiEmptyHandler HUDMenuClickEvent;

        public void OnHUDMenuClickEvent()
        {
            if(HUDMenuClickEvent != null)
            {
                HUDMenuClickEvent();
            }
        }

        #endregion

        #region MouseMove

        public event guiIntHandler MouseMoveEvent;

        public void OnMouseMoveEvent(int arg)
        {
            if(MouseMoveEvent != null)
            {
                MouseMoveEvent(arg);
            }
        }
        #endregion

        #endregion

        #region EventHandling

        private void EndTurnArea_HUDEndTurnClickEvent(object sender, EventArgs e)
        {
            // Ends the turn only when GuiStore slots 1 to 3 and Message are all null; with no
            // short-circuit, all four checks are evaluated. Otherwise the click is ignored.
            if (GUI.Current.GuiStore[1] == null & GUI.Current.GuiStore[2] == null & GUI.Current.GuiStore[3] == null & GUI.Current.Message == null)
                IShellThread.EndTurn();
        }

        private void EndTurnArea_HUDMenuClickEvent()
        {
            // Opens the menu without checking for other open windows, unlike End turn.
            GUI.Current.AddMenu();
        }

        private void EndTurnArea_MouseMoveEvent(int arg)
        {
            // 0 and 1 turn End turn hover off and on, and 10 and 11 do the same for Menu; any
            // other code is ignored. Only the affected button is redrawn.
            switch (arg)
            {
                case 0:
                    endturnOver = false;
                    GUI.Current.Draw(destEndTurn);
                    break;
                case 1:
                    endturnOver = true;
                    GUI.Current.Draw(destEndTurn);
                    break;
                case 10:
                    menuOver = false;
                    GUI.Current.Draw(destMenu);
                    break;
                case 11:
                    menuOver = true;
                    GUI.Current.Draw(destMenu);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #endregion
    }
}

/*
 * Shows a fixed credits text with a Back button in GUI store slot 2. The constructor lays out the
 * window and subscribes to the host control's raw mouse events. Hover changes set a flag and
 * redraw the GUI. A click on Back unhooks those subscriptions and replaces slot 2 with a new-game
 * window.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace ELBEFEN
{
    using Elements;
    public class CreditsW : IGui
    {
        private Rectangle destArea, destButton;
        private int height, width;
        private Point location;
        /// <summary>
        /// True while the cursor is over the Back button; Draw picks the highlighted bitmap from
        /// it.
        /// </summary>
        private bool over;

        public CreditsW(Point p)
        {
            height = 300;
            width = 400;
            location = p;
            Init();

            ButtonClickEvent += new guiEmptyHandler(Credits_ButtonClickEvent);
            MouseMoveEvent += new guiIntHandler(Credits_MouseMoveEvent);

            Control.FromHandle(GUI.Current.Handle).MouseDown += new MouseEventHandler(this.ClickEventHandler);
            Control.FromHandle(GUI.Current.Handle).MouseMove += new MouseEventHandler(this.MouseMoveEventHandler);
        }

        private void Init()
        {
            destArea = new Rectangle(location.X, location.Y, width, height);
            // The Back button is 60 by 20, centred horizontally, with its top 30 pixels above the
            // bottom edge, e.g. a window at x 100 puts it at 100 + (400 - 60) / 2 = 270.
            destButton = new Rectangle(destArea.X + (destArea.Width - 60) / 2, destArea.Bottom - 30, 60, 20);
        }

        /// <summary>
        /// Draws no background or frame: only the button, its centred label, and the credits text
        /// centred horizontally at the window's top.
        /// </summary>
        public override void Draw(Graphics g) 
        {
            if (over)
            {
                g.DrawImage(GUI.Current.bitmapBuySellButtonOver, destButton);
            }
            else
            {
                g.DrawImage(GUI.Current.bitmapBuySellButton, destButton);
            }
            g.DrawRectangle(Pens.Black, destButton);

            g.DrawString("Back", GUI.Current.fontTitles, Brushes.Black, new Rectangle(destButton.X + (destButton.Width - (int)g.MeasureString("Back", GUI.Current.fontTitles).Width) / 2, destButton.Y, destButton.Width, destButton.Height));

            // Draws the progammers and artists
            string credits = "Designer:\n\tAlex\n\nArtist:\n\tSam\n\nProgrammers:\n\tAlex\n\tSam\n\nSpecial thanks to:\n\tRobin\t\tKim\n\tJordan\t\tCasey";
            g.DrawString(credits, GUI.Current.fontTitles, Brushes.Black, new Rectangle(destArea.X + (destArea.Width - (int)g.MeasureString(credits, GUI.Current.fontTitles).Width) / 2, destArea.Y, destArea.Width, destArea.Height));
        }
        /// <summary>
        /// Unhooks the raw handlers and empties slot 2 without opening another window, then redraws
        /// everything.
        /// </summary>
        public override void Close()
        {
            Control.FromHandle(GUI.Current.Handle).MouseDown -= new MouseEventHandler(this.ClickEventHandler);

            Control.FromHandle(GUI.Current.Handle).MouseMove -= new MouseEventHandler(this.MouseMoveEventHandler);
            GUI.Current.GuiStore[2] = null;
            GUI.Current.Draw();
        }

        public event guiEmptyHandler ButtonClickEvent;
        public event guiIntHandler MouseMoveEvent;

        public void OnButtonClickEvent() { if (this.ButtonClickEvent != null) this.ButtonClickEvent(); }
        public void OnMouseMoveEvent(int arg) { if (this.MouseMoveEvent != null) this.MouseMoveEvent(arg); }

        public void ClickEventHandler(object s, MouseEventArgs args)
        {
            if (destButton.Contains(new Point(args.X, args.Y)))
            {
                AudioEngine.Play("Click");

                this.OnButtonClickEvent();
            }
        }

        /// <summary>
        /// Raises 1 on entering the button and 0 on leaving it, only when that differs from the
        /// flag, so redraws happen only on transitions.
        /// </summary>
        public void MouseMoveEventHandler(object s, MouseEventArgs e)
        {
            if (this.destButton.Contains(e.X, e.Y))
            {
                if (!this.over)
                {
                    this.OnMouseMoveEvent(1);
                }
            }
            else
                if (this.over)
                {
                    this.OnMouseMoveEvent(0);
                }
        }

        /// <summary>
        /// Unhooks first so the window being replaced gets no more input, then fills slot 2 with a
        /// new-game window placed at half the client height and 104 pixels left of the horizontal
        /// centre.
        /// </summary>
        private void Credits_ButtonClickEvent()
        {
            Control.FromHandle(GUI.Current.Handle).MouseDown -= new MouseEventHandler(this.ClickEventHandler);

            Control.FromHandle(GUI.Current.Handle).MouseMove -= new MouseEventHandler(this.MouseMoveEventHandler);

            GUI.Current.GuiStore[2] = new NewGameW(new Point(Control.FromHandle(GUI.Current.Handle).ClientRectangle.Width / 2 - 104, Control.FromHandle(GUI.Current.Handle).ClientRectangle.Height / 2));
            GUI.Current.Draw();
        }

        /// <summary>
        /// Unlike the trade window, redraws the whole GUI rather than only the button.
        /// </summary>
        private void Credits_MouseMoveEvent(int arg)
        {
            switch (arg)
            {
                case 0:
                    this.over = false;
                    GUI.Current.Draw();
                    break;
                case 1:
                    this.over = true;
                    GUI.Current.Draw();
                    break;
            }
        }
    }
}

/*
 * Shows a column of four image buttons at a given point and sends clicks on them to other screens
 * or to exiting the application. The constructor attaches its own handlers to its events and hooks
 * MouseDown and MouseMove on the window found from GUI.Current.Handle. Those handlers hit-test the
 * rectangles built by Init and raise the matching event. Hover changes set a flag and repaint one
 * button, while clicks ask GUI.Current to add another screen or call Application.Exit. Close
 * unhooks both handlers, clears GuiStore slot 2 and repaints the whole window.
 */
using System;
using Elements;

namespace ELBEFEN
{
    public class NewGameW : IGui
    {
        /// <summary>
        /// Hover flags in button order: 0 Game, 1 Load, 2 Credits, 3 Quit.
        /// </summary>
        bool[] over;
        System.Drawing.Point location;
        System.Drawing.Rectangle destArea;
        System.Drawing.Rectangle destGame, destLoad, destQuit, destCredits;

        /// <summary>
        /// Only mouse events are hooked, so this menu ignores the keyboard. Init runs first so that
        /// the rectangles exist before the first mouse event arrives.
        /// </summary>
        public NewGameW(System.Drawing.Point p)
        {
            over = new bool[4];
            location = p;
            Init();            
            MouseMoveEvent += new guiIntHandler(NewGameW_MouseMoveEvent);
            QuitClickEvent += new guiEmptyHandler(NewGameW_QuitClickEvent);
            LoadClickEvent += new guiEmptyHandler(NewGameW_LoadClickEvent);
            GameClickEvent += new guiEmptyHandler(NewGameW_GameClickEvent);
            CreditsClickEvent += new guiEmptyHandler(NewGameW_CreditsClickEvent);

            System.Windows.Forms.Control parentForm = System.Windows.Forms.Control.FromHandle(GUI.Current.Handle);
            parentForm.MouseDown += new System.Windows.Forms.MouseEventHandler(ClickEventHandler);
            parentForm.MouseMove += new System.Windows.Forms.MouseEventHandler(MouseMoveEventHandler);
        }

        /// <summary>
        /// Stacks four 200 by 40 buttons with 8 pixels between them inside a 208 by 192 area.
        /// Measured from the area's top, Game starts at 4, Load at 52, Credits at 100 and Quit at
        /// 148, and Quit ends at 188, leaving a 4-pixel margin on every side.
        /// </summary>
        public void Init()
        {
            int height = 40;
            int width = 200;

            destArea = new System.Drawing.Rectangle(location.X, location.Y, width + 8, 192);
            destGame = new System.Drawing.Rectangle(destArea.X + 4, destArea.Y + 4, width, height);
            destLoad = new System.Drawing.Rectangle(destArea.X + 4, destGame.Bottom + 8, width, height);
            destCredits = new System.Drawing.Rectangle(destArea.X + 4, destLoad.Bottom + 8, width, height);
            destQuit = new System.Drawing.Rectangle(destArea.X + 4, destCredits.Bottom + 8, width, height);
        }

        /// <summary>
        /// Draws only the outer frame, with no background fill, then for each button draws its
        /// hover or normal bitmap, chosen by its flag, and a black frame over the image.
        /// </summary>
        public override void Draw(System.Drawing.Graphics g)
        {
            g.DrawRectangle(System.Drawing.Pens.Black, destArea);
            if (over[0])
            {
                g.DrawImage(GUI.Current.bitmapMainMenuGameOver, destGame);
            }
            else
            {
                g.DrawImage(GUI.Current.bitmapMainMenuGame, destGame);
            }
            g.DrawRectangle(System.Drawing.Pens.Black, destGame);
            if (over[1])
            {
                g.DrawImage(GUI.Current.bitmapMainMenuLoadOver, destLoad);
            }
            else
            {
                g.DrawImage(GUI.Current.bitmapMainMenuLoad, destLoad);
            }
            g.DrawRectangle(System.Drawing.Pens.Black, destLoad);
            if (over[2])
            {
                g.DrawImage(GUI.Current.bitmapMainMenuCreditsOver, destCredits);
            }
            else
            {
                g.DrawImage(GUI.Current.bitmapMainMenuCredits, destCredits);
            }
            g.DrawRectangle(System.Drawing.Pens.Black, destCredits);
            if (over[3])
            {
                g.DrawImage(GUI.Current.bitmapMainMenuQuitOver, destQuit);
            }
            else
            {
                g.DrawImage(GUI.Current.bitmapMainMenuQuit, destQuit);
            }
            g.DrawRectangle(System.Drawing.Pens.Black, destQuit);
        }

        /// <summary>
        /// The window keeps calling ClickEventHandler and MouseMoveEventHandler until they are
        /// removed here. The new delegates compare equal to the ones added in the constructor, so
        /// the removal takes effect.
        /// </summary>
        public override void Close()
        {
            System.Windows.Forms.Control parentForm = System.Windows.Forms.Control.FromHandle(GUI.Current.Handle);
            parentForm.MouseDown -= new System.Windows.Forms.MouseEventHandler(ClickEventHandler);
            parentForm.MouseMove -= new System.Windows.Forms.MouseEventHandler(MouseMoveEventHandler);
            
            GUI.Current.GuiStore[2] = null;
            GUI.Current.Draw();
        }


        #region events
        public event guiEmptyHandler GameClickEvent;
        public event guiEmptyHandler LoadClickEvent;
        public event guiEmptyHandler CreditsClickEvent;
        public event guiEmptyHandler QuitClickEvent;
        public event guiIntHandler MouseMoveEvent;
        /// <summary>
        /// The On... methods raise their event only when a handler is attached, because invoking a
        /// null event would throw.
        /// </summary>
        public void OnMouseMoveEvent(int arg)
        {
            if (MouseMoveEvent != null)
            {
                MouseMoveEvent(arg);
            }
        }
        public void OnGameClickEvent()
        {
            if (GameClickEvent != null)
            {
                GameClickEvent();
            }
        }
        public void OnLoadClickEvent()
        {
            if (LoadClickEvent != null)
            {
                LoadClickEvent();
            }
        }
        public void OnCreditsClickEvent()
        {
            if (CreditsClickEvent != null)
            {
                CreditsClickEvent();
            }
        }
        public void OnQuitClickEvent()
        {
            if (QuitClickEvent != null)
            {
                QuitClickEvent();
            }
        }
        #endregion

        #region eventhandlers
        /// <summary>
        /// The first rectangle that contains the point wins. The buttons do not overlap, so each
        /// click raises at most one event, preceded by the click sound.
        /// </summary>
        public void ClickEventHandler(object s, System.Windows.Forms.MouseEventArgs args)
        {
            if (destGame.Contains(new System.Drawing.Point(args.X, args.Y)))
            {
                Elements.AudioEngine.Play("Click");
                OnGameClickEvent();
                return;
            }
            else if (destLoad.Contains(new System.Drawing.Point(args.X, args.Y)))
            {
                Elements.AudioEngine.Play("Click");
                OnLoadClickEvent();
                return;
            }
            else if (destCredits.Contains(new System.Drawing.Point(args.X, args.Y)))
            {
                Elements.AudioEngine.Play("Click");
                OnCreditsClickEvent();
                return;
            }
            else if (destQuit.Contains(new System.Drawing.Point(args.X, args.Y)))
            {
                Elements.AudioEngine.Play("Click");
                OnQuitClickEvent();
                return;
            }            
        }
        /// <summary>
        /// Each code joins a button and a state: the tens digit is the index into over, and the
        /// units digit is 1 for entering and 0 for leaving, so 21 means the pointer has just
        /// entered Credits. A code is raised only when the flag would change.
        /// </summary>
        public void MouseMoveEventHandler(object s, System.Windows.Forms.MouseEventArgs e)
        {
            if (destGame.Contains(e.X, e.Y))
            {
                if (!over[0])
                {
                    OnMouseMoveEvent(1);
                }
            }
            else if (over[0])
            {
                OnMouseMoveEvent(0);
            }

            if (destLoad.Contains(e.X, e.Y))
            {
                if (!over[1])
                {
                    OnMouseMoveEvent(11);
                }
            }
            else if (over[1])
            {
                OnMouseMoveEvent(10);
            }

            if (destCredits.Contains(e.X, e.Y))
            {
                if (!over[2])
                {
                    OnMouseMoveEvent(21);
                }
            }
            else if (over[2])
            {
                OnMouseMoveEvent(20);
            }

            if (destQuit.Contains(e.X, e.Y))
            {
                if (!over[3])
                {
                    OnMouseMoveEvent(31);
                }
            }
            else if (over[3])
            {
                OnMouseMoveEvent(30);
            }
        }
        #endregion

        #region event functions
        /// <summary>
        /// Decodes the hover code, sets the matching flag and repaints only that button's
        /// rectangle; any other code is ignored.
        /// </summary>
        void NewGameW_MouseMoveEvent(int arg)
        {
            switch (arg)
            {
                case 0:
                    over[0] = false;
                    GUI.Current.Draw(destGame);
                    break;
                case 1:
                    over[0] = true;
                    GUI.Current.Draw(destGame);
                    break;
                case 10:
                    over[1] = false;
                    GUI.Current.Draw(destLoad);
                    break;
                case 11:
                    over[1] = true;
                    GUI.Current.Draw(destLoad);
                    break;
                case 20:
                    over[2] = false;
                    GUI.Current.Draw(destCredits);
                    break;
                case 21:
                    over[2] = true;
                    GUI.Current.Draw(destCredits);
                    break;
                case 30:
                    over[3] = false;
                    GUI.Current.Draw(destQuit);
                    break;
                case 31:
                    over[3] = true;
                    GUI.Current.Draw(destQuit);
                    break;
            }
        }

        /// <summary>
        /// Asks the application to close all its windows and end its message loops; Close is not
        /// called first.
        /// </summary>
        void NewGameW_QuitClickEvent()
        {
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// The Game, Load and Credits handlers do not call Close; they only ask GUI.Current to add
        /// the next screen.
        /// </summary>
        void NewGameW_LoadClickEvent()
        {
            GUI.Current.AddLoadMain();
        }

        void NewGameW_GameClickEvent()
        {
            GUI.Current.AddNameDialog();
        }

        void NewGameW_CreditsClickEvent()
        {
            GUI.Current.AddCredits();
        }
        #endregion
    }
}

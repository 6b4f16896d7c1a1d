/*
 * Shows a box that asks for a name, drawn at a given point, with a text field and Accept and
 * Cancel buttons. The constructor attaches the dialog's own handlers to its own events, then hooks
 * MouseDown, MouseMove and KeyPress on the window found from GUI.Current.Handle. Those window
 * handlers turn raw input into the dialog's events. The event functions then change the typed name
 * or the hover flags and ask GUI.Current to repaint only the affected rectangle. Accepting a
 * non-empty name unhooks the window handlers, clears GuiStore slot 2 and starts the world, while
 * Cancel unhooks them and puts a new NewGameW into slot 2.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ELBEFEN
{
    public class NameDialog : IGui
    {
        Point location;
        int width;
        int height;

        /// <summary>
        /// Hover flags, with index 0 for Accept and index 1 for Cancel; Draw uses the "Over" bitmap
        /// for a button whose flag is set.
        /// </summary>
        bool[] over;
        Rectangle destAccept, destCancel;

        /// <summary>
        /// The typed text: null until the first key and again after Escape, and kept to at most 13
        /// characters by the key handler.
        /// </summary>
        string name;
        Rectangle destArea, destBody, destName, destDescription;
        string sDescription = "Please enter the name";

        /// <summary>
        /// Init runs before the window handlers are hooked, so the hit-test rectangles already
        /// exist when the first mouse event arrives.
        /// </summary>
        public NameDialog(Point p)
        {
            location = p;
            this.width = 200;
            this.height = 92;

            over = new bool[2];
            Init();            
            KeyPressedEvent += new guiCharHandler(NameDialog_KeyPressedEvent);
            MouseOverEvent += new guiIntHandler(NameDialog_MouseOverEvent);
            AcceptClickEvent += new guiEmptyHandler(NameDialog_AcceptClickEvent);
            CancelClickEvent += new guiEmptyHandler(NameDialog_CancelClickEvent);

            // The window is looked up from its handle rather than stored, and Close and the Cancel
            // handler look it up the same way to remove these three handlers.
            System.Windows.Forms.Control parentForm = System.Windows.Forms.Control.FromHandle(GUI.Current.Handle);
            parentForm.MouseDown += new System.Windows.Forms.MouseEventHandler(ClickEventHandler);
            parentForm.MouseMove += new System.Windows.Forms.MouseEventHandler(MouseMoveEventHandler);
            parentForm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(KeyPressEventHandler);
        }

        /// <summary>
        /// Derives every rectangle from location, width and height. For 200 by 92 the body inset of
        /// 4 gives 192 by 84, the description row starts 12 below the top with height 16, the name
        /// field starts at 32 with width 184 and height 20, and both buttons start at 60 and end at
        /// 80, inside the 92-high area.
        /// </summary>
        void Init()
        {
            destArea = new Rectangle(location.X, location.Y, width, height);
            destBody = new Rectangle(destArea.X + 4, destArea.Y + 4, destArea.Width - 8, destArea.Height - 8);
            destDescription = new Rectangle(destBody.X + 4, destBody.Y + 8, destBody.Width - 8, 16);
            destName = new Rectangle(destDescription.X,
                destDescription.Bottom + 4,
                destBody.Width - 8, 20);
            // Each 70-wide button is centred on a quarter point of the name field: 184 / 4 - 35 =
            // 11 from the field's left edge for Accept, and 184 * 3 / 4 - 35 = 103 for Cancel.
            destAccept = new Rectangle(destName.X + destName.Width / 4 - 35,
                destName.Bottom + 8,
                70, 20);
            destCancel = new Rectangle(destName.X + destName.Width * 3 / 4 - 35,
                destName.Bottom + 8,
                70, 20);
        }

        /// <summary>
        /// Paint order matters: the textured background and frames go first, then the button
        /// images, and the strings last so the text stays on top of the bitmaps.
        /// </summary>
        public override void Draw(Graphics g)
        {
            using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
                g.FillRectangle(brush, destArea);
            g.DrawRectangle(Pens.Black, destArea);
            g.DrawRectangle(Pens.Black, destBody);

            g.DrawImage(GUI.Current.bitmapValues, destName);
            g.DrawRectangle(Pens.Black, destName);

            if (over[0])
            {
                g.DrawImage(GUI.Current.bitmapNameDialogAcceptOver, destAccept);
            }
            else
            {
                g.DrawImage(GUI.Current.bitmapNameDialogAccept, destAccept);
            }
            g.DrawRectangle(Pens.Black, destAccept);

            if (over[1])
            {
                g.DrawImage(GUI.Current.bitmapNameDialogCancelOver, destCancel);
            }
            else
            {
                g.DrawImage(GUI.Current.bitmapNameDialogCancel, destCancel);
            }
            g.DrawRectangle(Pens.Black, destCancel);

            g.DrawString(sDescription, GUI.Current.fontSmall, Brushes.Black, destDescription);
            // The appended bar serves as a caret; a null name concatenates as empty, so only the
            // bar shows.
            g.DrawString(name + "|", GUI.Current.fontTitles, Brushes.Black, destName);
            // The x offset centres the label by adding half of the button width minus the measured
            // text width to the button's left edge.
            g.DrawString("Accept", GUI.Current.fontTitles, Brushes.Black, new Rectangle(destAccept.X + (destAccept.Width - (int)g.MeasureString("Accept", GUI.Current.fontTitles).Width) / 2, destAccept.Y, destAccept.Width, destAccept.Height));
            g.DrawString("Cancel", GUI.Current.fontTitles, Brushes.Black, new Rectangle(destCancel.X + (destCancel.Width - (int)g.MeasureString("Cancel", GUI.Current.fontTitles).Width) / 2, destCancel.Y, destCancel.Width, destCancel.Height));
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal when they wrap
        /// the same method on the same instance. Slot 2 of GuiStore is then cleared and the whole
        /// window repainted.
        /// </summary>
        public override void Close()
        {
            System.Windows.Forms.Control parentForm = System.Windows.Forms.Control.FromHandle(GUI.Current.Handle);
            parentForm.MouseDown -= new System.Windows.Forms.MouseEventHandler(ClickEventHandler);
            parentForm.MouseMove -= new System.Windows.Forms.MouseEventHandler(MouseMoveEventHandler);
            parentForm.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(KeyPressEventHandler);

            GUI.Current.GuiStore[2] = null;
            GUI.Current.Draw();
        }
        #region events
        public event guiEmptyHandler AcceptClickEvent;
        public event guiEmptyHandler CancelClickEvent;
        public event guiCharHandler KeyPressedEvent;
        public event guiIntHandler MouseOverEvent;
        /// <summary>
        /// Each On... method raises its event only when a handler is attached, because invoking a
        /// null event would throw.
        /// </summary>
        public void OnMouseOverEvent(int arg)
        {
            if (MouseOverEvent != null)
            {
                MouseOverEvent(arg);
            }
        }
        public void OnAcceptClickEvent()
        {
            if (AcceptClickEvent != null)
            {
                AcceptClickEvent();
            }
        }
        public void OnCancelClickEvent()
        {
            if (CancelClickEvent != null)
            {
                CancelClickEvent();
            }
        }
        public void OnKeyPressedEvent(Char arg)
        {
            if (KeyPressedEvent != null)
            {
                KeyPressedEvent(arg);
            }
        }
        #endregion

        #region eventhandlers
        /// <summary>
        /// Plays the click sound and raises the event for whichever button contains the point; a
        /// click anywhere else in the window does nothing.
        /// </summary>
        public void ClickEventHandler(object s, System.Windows.Forms.MouseEventArgs e)
        {
            if (destAccept.Contains(e.X, e.Y))
            {
                Elements.AudioEngine.Play("Click");
                OnAcceptClickEvent();
                return;
            }
            if (destCancel.Contains(e.X, e.Y))
            {
                Elements.AudioEngine.Play("Click");
                OnCancelClickEvent();
                return;
            }
        }
        /// <summary>
        /// Hover codes are raised only when a state changes. Accept sends 1 on entering and 0 on
        /// leaving, and Cancel sends 11 and 10, so moving inside a button does not trigger repeated
        /// repaints.
        /// </summary>
        public void MouseMoveEventHandler(object s, System.Windows.Forms.MouseEventArgs e)
        {
            if (destAccept.Contains(e.X, e.Y))
            {
                if (!over[0])
                {
                    OnMouseOverEvent(1);
                }
            }
            else if (over[0])
            {
                OnMouseOverEvent(0);
            }

            if (destCancel.Contains(e.X, e.Y))
            {
                if (!over[1])
                {
                    OnMouseOverEvent(11);
                }
            }
            else if (over[1])
            {
                OnMouseOverEvent(10);
            }
        }
        public void KeyPressEventHandler(object s, System.Windows.Forms.KeyPressEventArgs e)
        {
            OnKeyPressedEvent(e.KeyChar);
        }
        #endregion

        #region event functions
        /// <summary>
        /// Backspace removes the last character and does nothing on an empty or null name. Enter
        /// acts like clicking Accept, Escape resets the name to null, and any other character is
        /// appended while the name is shorter than 13. The name field is repainted after every key,
        /// Enter included.
        /// </summary>
        void NameDialog_KeyPressedEvent(char arg)
        {
            switch (arg)
            {
                case '\b': //back space
                    if (name != null && name.Length != 0)
                    {
                        name = name.Remove(name.Length - 1);
                    }
                    break;
                case '\r': //return
                    OnAcceptClickEvent();
                    break;
                case '\x001b': // escape
                    name = null;
                    break;
                default:
                    if (name != null)
                    {
                        if (name.Length < 13)
                        {
                            name += arg;
                        }
                    }
                    else
                    {
                        // Appending a char to null yields a one-character string, so the first key
                        // needs no length check.
                        name += arg;
                    }
                    break;
            }
            GUI.Current.Draw(destName);
        }

        /// <summary>
        /// Applies a hover code to its flag and repaints only that button's rectangle; any code not
        /// listed is ignored.
        /// </summary>
        void NameDialog_MouseOverEvent(int arg)
        {
            switch (arg)
            {
                case 0:
                    over[0] = false;
                    GUI.Current.Draw(destAccept);
                    break;
                case 1:
                    over[0] = true;
                    GUI.Current.Draw(destAccept);
                    break;
                case 10:
                    over[1] = false;
                    GUI.Current.Draw(destCancel);
                    break;
                case 11:
                    over[1] = true;
                    GUI.Current.Draw(destCancel);
                    break;
            }
        }

        /// <summary>
        /// Close runs before the name is handed to IShellThread, so the dialog's window handlers
        /// are removed before StartWorld is called. A null or empty name only posts "Invalid name"
        /// and leaves the dialog in place.
        /// </summary>
        void NameDialog_AcceptClickEvent()
        {
            if (name != null && name.Length > 0)
            {
                Close();
                IShellThread.Name = name;
                IShellThread.StartWorld();
            }
            else
            {
                GUI.Current.AddMessage("Invalid name");
            }
        }


        /// <summary>
        /// Removes the same handlers as Close, but replaces slot 2 with a new NewGameW instead of
        /// clearing it. The 104 subtracted from half the client width is half of the 208-pixel
        /// width that NewGameW.Init gives its area, which centres it horizontally; its top edge
        /// sits at the window's vertical middle.
        /// </summary>
        void NameDialog_CancelClickEvent()
        {
            System.Windows.Forms.Control parentForm = System.Windows.Forms.Control.FromHandle(GUI.Current.Handle);
            parentForm.MouseDown -= new System.Windows.Forms.MouseEventHandler(ClickEventHandler);
            parentForm.MouseMove -= new System.Windows.Forms.MouseEventHandler(MouseMoveEventHandler);
            parentForm.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(KeyPressEventHandler);
            GUI.Current.GuiStore[2] = new NewGameW(new Point
                    (System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).ClientRectangle.Width / 2 - 104,
                    System.Windows.Forms.Control.FromHandle(GUI.Current.Handle).ClientRectangle.Height / 2));
            GUI.Current.Draw();
        }
        #endregion
    }
}

/*
 * Draws the yearly plan window: twelve month icons set around a circle over framed background art,
 * a close button and, while one is open, an AlterplanPopupW on top. The constructor lays out the
 * rectangles once and hooks the main window's MouseDown and MouseMove, which stay attached until
 * the close path or a failed popup removes them. Clicks go to the close button, to popup slots
 * while a popup exists, or else to the icons, where a None or Working month opens a popup. Mouse
 * moves are encoded as target*10+state and decoded to toggle hover flags and redraw only that
 * rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Elements;
using System.Windows.Forms;

namespace ELBEFEN {
    //главное окно для Alterplan
    public class AlterplanW : IGui {      
        private Rectangle destArea;
        private Rectangle[] destIcons;
        private Rectangle destClose;
        /// <summary>
        /// Hover flag for the close button; Over reports it at index 0.
        /// </summary>
        private bool closeOver;
        /// <summary>
        /// iconOver[k] belongs to destIcons[k]; the Close flag lives in closeOver, and only Over
        /// joins them in the order given.
        /// </summary>
        private bool[] iconOver; //По порядку: Close, icons[0], icons[1] ... 
        private Point location;
        /// <summary>
        /// One action per month icon, indexed 0 to 11; Draw and the click handler read all twelve,
        /// and the popup replaces entries through Actions.
        /// </summary>
        private Elements.Action[] actions;
        /// <summary>
        /// Non-null while a building choice is open; while it is set, icon clicks are ignored and
        /// it is drawn over everything else.
        /// </summary>
        private AlterplanPopupW popup;

        /// <summary>
        /// Builds a new 13-entry array on every read: entry 0 is the close button and entry k+1 is
        /// icon k, matching the target numbers used in mouse-move codes.
        /// </summary>
        public bool[] Over {
            get {
                bool[] a = new bool[iconOver.Length + 1];
                a[0] = this.closeOver;
                for (int i = 1; i < iconOver.Length + 1; i++) {
                    a[i] = iconOver[i - 1];
                }
                return a;
            }
        }

        public override Rectangle DestArea {
            get {
                return this.destArea;
            }
        }

        public Rectangle DestClose {
            get {
                return this.destClose;
            }
        }

        public Rectangle[] DestIcons {
            get {
                return this.destIcons;
            }
        }

        public Elements.Action[] Actions {
            get {
                return actions;
            }
            set {
                actions = value;
            }
        }

        public AlterplanPopupW Popup {
            get {
                return this.popup;
            }
            set {
                this.popup = value;
            }
        }

        /// <summary>
        /// Layout runs before the handlers are attached, so the rectangles exist before the first
        /// mouse event arrives.
        /// </summary>
        public AlterplanW(Point location, Elements.Action[] actions) {
            closeOver = false;
            iconOver = new bool[12];
            this.location = location;
            this.actions = actions;
            Init();            
            AlterplanClickEvent += new guiIntHandler(AlterplanW_AlterplanClickEvent);
            AlterplanCloseEvent += new EventHandler(AlterplanW_AlterplanCloseEvent);
            MouseMoveEvent += new guiIntHandler(AlterplanW_MouseMoveEvent);
            // Handlers go on the control behind GUI.Current.Handle; removing them later with newly
            // built delegates works because .NET delegates compare equal when target and method
            // match.
            Control.FromHandle(GUI.Current.Handle).MouseDown += new MouseEventHandler(ClickEventHandler);
            Control.FromHandle(GUI.Current.Handle).MouseMove += new MouseEventHandler(MouseMoveEventHandler);
        }

        private void Init() {
            destArea = new Rectangle(location, GUI.Current.bitmapEdge.Size);
            destIcons = new Rectangle[12];
            // A 60 by 20 button centred horizontally, its top 107 pixels above the frame's bottom.
            destClose = new Rectangle(destArea.X+(destArea.Width-60)/2, destArea.Bottom - 107, 60, 20);
            // Icon 0 sits centred at the top, 20 pixels below the frame's top edge.
            destIcons[0] = new Rectangle(new Point(destArea.X + (destArea.Width - GUI.Current.bitmapNone.Width) / 2,
                destArea.Y + 20), GUI.Current.bitmapNone.Size);
            // Radius equals the 20-pixel top offset plus half the frame height minus 56, so it
            // works out to height/2 - 36; a 400-pixel frame gives r = 164.
            int r = destIcons[0].Y-destArea.Y+(destArea.Height/2-56);
            // Each icon k sits at 30*k degrees clockwise from icon 0: x moves by r*sin and y by r
            // - r*cos, both truncated to int. At 90 degrees the offset is (r, r), and at 180 it is
            // (0, 2r).
            destIcons[1] = new Rectangle(new Point(destIcons[0].X+
                (int)(r*Math.Sin(30*2*Math.PI/360)), destIcons[0].Y+
                (int)(r-r*Math.Cos(30*2*Math.PI/360))), GUI.Current.bitmapNone.Size);
            destIcons[2] = new Rectangle(new Point(destIcons[0].X+
                (int)(r*Math.Sin(60*2*Math.PI/360)), destIcons[0].Y+
                (int)(r-r*Math.Cos(60*2*Math.PI/360))), GUI.Current.bitmapNone.Size);
            destIcons[3] = new Rectangle(new Point(destIcons[0].X+
                (int)(r*Math.Sin(90*2*Math.PI/360)), destIcons[0].Y+
                (int)(r-r*Math.Cos(90*2*Math.PI/360))), GUI.Current.bitmapNone.Size);
            destIcons[4] = new Rectangle(new Point(destIcons[0].X+
                (int)(r*Math.Sin(120*2*Math.PI/360)), destIcons[0].Y+
                (int)(r-r*Math.Cos(120*2*Math.PI/360))), GUI.Current.bitmapNone.Size);
            destIcons[5] = new Rectangle(new Point(destIcons[0].X+
                (int)(r*Math.Sin(150*2*Math.PI/360)), destIcons[0].Y+
                (int)(r-r*Math.Cos(150*2*Math.PI/360))), GUI.Current.bitmapNone.Size);
            destIcons[6] = new Rectangle(new Point(destIcons[0].X+
                (int)(r*Math.Sin(180*2*Math.PI/360)), destIcons[0].Y+
                (int)(r-r*Math.Cos(180*2*Math.PI/360))), GUI.Current.bitmapNone.Size);
            destIcons[7] = new Rectangle(new Point(destIcons[0].X+
                (int)(r*Math.Sin(210*2*Math.PI/360)), destIcons[0].Y+
                (int)(r-r*Math.Cos(210*2*Math.PI/360))), GUI.Current.bitmapNone.Size);
            destIcons[8] = new Rectangle(new Point(destIcons[0].X+
                (int)(r*Math.Sin(240*2*Math.PI/360)), destIcons[0].Y+
                (int)(r-r*Math.Cos(240*2*Math.PI/360))), GUI.Current.bitmapNone.Size);
            destIcons[9] = new Rectangle(new Point(destIcons[0].X+
                (int)(r*Math.Sin(270*2*Math.PI/360)), destIcons[0].Y+
                 (int)(r-r*Math.Cos(270*2*Math.PI/360))), GUI.Current.bitmapNone.Size);
            destIcons[10] = new Rectangle(new Point(destIcons[0].X+
                (int)(r*Math.Sin(300*2*Math.PI/360)), destIcons[0].Y+
                (int)(r-r*Math.Cos(300*2*Math.PI/360))), GUI.Current.bitmapNone.Size);
            destIcons[11] = new Rectangle(new Point(destIcons[0].X+
                (int)(r*Math.Sin(330*2*Math.PI/360)), destIcons[0].Y+
               (int)(r-r*Math.Cos(330*2*Math.PI/360))), GUI.Current.bitmapNone.Size);
        }

        public override void Draw(Graphics g) {
            ImageAttributes imAtt = new ImageAttributes();
            // Pixels from black up to (20,20,20) are drawn transparent on the background art.
            imAtt.SetColorKey(Color.FromArgb(0, 0, 0), Color.FromArgb(20, 20, 20));
            g.DrawImage(GUI.Current.bitmapFrance, destArea, 0, 0,
                GUI.Current.bitmapFrance.Width, GUI.Current.bitmapFrance.Height, GraphicsUnit.Pixel, imAtt);
            // The frame uses a wider key, up to (110,110,110), so its dark interior lets the
            // background show through.
            imAtt.SetColorKey(Color.FromArgb(0, 0, 0), Color.FromArgb(110, 110, 110));
            g.DrawImage(GUI.Current.bitmapEdge, destArea, 0, 0,
                GUI.Current.bitmapEdge.Width, GUI.Current.bitmapEdge.Height, GraphicsUnit.Pixel, imAtt);
            imAtt.Dispose();
            // A 2-pixel brown border is drawn around every icon; the pen is disposed after the
            // loop.
            Pen edge = new Pen(Color.FromArgb(130, 86, 48), 2);
            for (int i = 0; i < 12; i++) {
                // The hover flag picks the highlighted variant of the month's image.
                if (this.iconOver[i])
                    g.DrawImage(getImage(actions[i], true), destIcons[i], 0, 0, GUI.Current.bitmapNone.Width,
                        GUI.Current.bitmapNone.Height, GraphicsUnit.Pixel);
                else
                    g.DrawImage(getImage(actions[i], false), destIcons[i], 0, 0, GUI.Current.bitmapNone.Width,
                        GUI.Current.bitmapNone.Height, GraphicsUnit.Pixel);
                g.DrawRectangle(edge, destIcons[i]);
            }
            edge.Dispose();
            if (closeOver) 
                g.DrawImage(GUI.Current.bitmapAlterplanCloseOver, destClose);
            else g.DrawImage(GUI.Current.bitmapAlterplanClose, destClose);
            // Drawn last, so the popup covers the icons beneath it.
            if (popup != null)
                popup.Draw(g);
        }

        public override void Close() {
            // Raising the event runs the same teardown as clicking the close button.
            OnAlterplanCloseEvent(EventArgs.Empty);
        }

        /// <summary>
        /// Maps an action to its icon. A Working action with an unknown Argument, or a Type not
        /// listed, falls through to stateClearIcon.
        /// </summary>
        private Image getImage(Elements.Action a, bool over) {
            if (over) {
                switch (a.Type) {
                    case Activity.AutumnHarvesting:
                        return GUI.Current.bitmapAutumnHarvestingOver;
                    case Activity.AutumnPlanting:
                        return GUI.Current.bitmapAutumnPlantingOver;
                    case Activity.SpringHarvesting:
                        return GUI.Current.bitmapSpringHarvestingOver;
                    case Activity.SpringPlanting:
                        return GUI.Current.bitmapSpringPlantingOver;
                    case Activity.Working:
                        // The as cast yields null for a non-string Argument, so none of the name
                        // checks match.
                        string s=a.Argument as string;
                        if (s == "Mine")
                            return GUI.Current.bitmapMineOver;
                        if (s == "Quarry")
                            return GUI.Current.bitmapQuarryOver;
                        if (s == "Sawmill")
                            return GUI.Current.bitmapSawmillOver;
                        if (s == "WinePress")
                            return GUI.Current.bitmapWinePressOver;
                        break;
                    case Activity.None:
                        return GUI.Current.bitmapNoneOver;
                }
            }
            else {
                switch(a.Type) {
                    case Activity.AutumnHarvesting:
                        return GUI.Current.bitmapAutumnHarvesting;
                    case Activity.AutumnPlanting:
                        return GUI.Current.bitmapAutumnPlanting;
                    case Activity.SpringHarvesting:
                        return GUI.Current.bitmapSpringHarvesting;
                    case Activity.SpringPlanting:
                        return GUI.Current.bitmapSpringPlanting;
                    case Activity.Working:
                        string s=a.Argument as string;
                        if (s == "Mine")
                            return GUI.Current.bitmapMine;
                        if (s == "Quarry")
                            return GUI.Current.bitmapQuarry;
                        if (s == "Sawmill")
                            return GUI.Current.bitmapSawmill;
                        if (s == "WinePress")
                            return GUI.Current.bitmapWinePress;
                        break;
                    case Activity.None:
                        return GUI.Current.bitmapNone;
                }
            }
            return GUI.Current.stateClearIcon;
        }

        #region events
        public event EventHandler AlterplanCloseEvent;
        public event guiIntHandler AlterplanClickEvent;
        public event guiIntHandler MouseMoveEvent;

        public void OnMouseMoveEvent(int arg) {
            if (MouseMoveEvent != null)
                MouseMoveEvent(arg);
        }
        public void OnAlterplanCloseEvent(EventArgs arg) {
            if (AlterplanCloseEvent != null)
                AlterplanCloseEvent(this, arg);
        }

        public void OnAlterplanClickEvent(int arg) {
            if (AlterplanClickEvent != null) {
                AlterplanClickEvent(arg);
            }
        }
        #endregion
        /// <summary>
        /// The if has no braces, so it governs the whole try/catch; months with any other activity
        /// ignore the click.
        /// </summary>
        void AlterplanW_AlterplanClickEvent(int arg) {
            if ((actions[arg].Type == Activity.None)||(actions[arg].Type == Activity.Working))
            try {
                // The popup constructor throws when the manor has no workable buildings, which
                // sends control to the catch.
                popup = new AlterplanPopupW(arg);
                GUI.Current.Draw();
            }
            catch (Exception e) {
                // On that failure the plan window removes its mouse handlers, clears slot 1 of
                // GuiStore, redraws and shows the exception message.
                Control.FromHandle(GUI.Current.Handle).MouseDown -= new MouseEventHandler(ClickEventHandler);
                Control.FromHandle(GUI.Current.Handle).MouseMove -= new MouseEventHandler(MouseMoveEventHandler);
                GUI.Current.GuiStore[1]=null;
                GUI.Current.Draw();
                GUI.Current.AddMessage(e.Message);
            }
        }

        /// <summary>
        /// Detaches both mouse handlers so the closed window stops receiving input, clears slot 1
        /// of GuiStore, redraws, then calls IShellThread.Resume().
        /// </summary>
        void AlterplanW_AlterplanCloseEvent(object sender, EventArgs e) {
            Control.FromHandle(GUI.Current.Handle).MouseDown -= new MouseEventHandler(ClickEventHandler);
            Control.FromHandle(GUI.Current.Handle).MouseMove -= new MouseEventHandler(MouseMoveEventHandler);
            GUI.Current.GuiStore[1] = null;
            GUI.Current.Draw();
            IShellThread.Resume();
        }

        /// <summary>
        /// The tens digit selects the target (0 close, k+1 icon k) and the units digit the state (1
        /// entered, 0 left); for example, 41 sets iconOver[3] and repaints only destIcons[3].
        /// </summary>
        void AlterplanW_MouseMoveEvent(int arg) {
            switch (arg / 10) {
                case 0:
                    if (arg % 10 == 0) {
                        closeOver = false;
                        GUI.Current.Draw(destClose);
                    }
                    else {
                        closeOver = true;
                        GUI.Current.Draw(destClose);
                    }
                    break;
                case 1:
                    if (arg % 10 == 0) {
                        iconOver[0] = false;
                        GUI.Current.Draw(destIcons[0]);
                    }
                    else {
                        iconOver[0] = true;
                        GUI.Current.Draw(destIcons[0]);
                    }
                    break;
                case 2:
                    if (arg % 10 == 0) {
                        iconOver[1] = false;
                        GUI.Current.Draw(destIcons[1]);
                    }
                    else {
                        iconOver[1] = true;
                        GUI.Current.Draw(destIcons[1]);
                    }
                    break;
                case 3:
                    if (arg % 10 == 0) {
                        iconOver[2] = false;
                        GUI.Current.Draw(destIcons[2]);
                    }
                    else {
                        iconOver[2] = true;
                        GUI.Current.Draw(destIcons[2]);
                    }
                    break;
                case 4:
                    if (arg % 10 == 0) {
                        iconOver[3] = false;
                        GUI.Current.Draw(destIcons[3]);
                    }
                    else {
                        iconOver[3] = true;
                        GUI.Current.Draw(destIcons[3]);
                    }
                    break;
                case 5:
                    if (arg % 10 == 0) {
                        iconOver[4] = false;
                        GUI.Current.Draw(destIcons[4]);
                    }
                    else {
                        iconOver[4] = true;
                        GUI.Current.Draw(destIcons[4]);
                    }
                    break;
                case 6:
                    if (arg % 10 == 0) {
                        iconOver[5] = false;
                        GUI.Current.Draw(destIcons[5]);
                    }
                    else {
                        iconOver[5] = true;
                        GUI.Current.Draw(destIcons[5]);
                    }
                    break;
                case 7:
                    if (arg % 10 == 0) {
                        iconOver[6] = false;
                        GUI.Current.Draw(destIcons[6]);
                    }
                    else {
                        iconOver[6] = true;
                        GUI.Current.Draw(destIcons[6]);
                    }
                    break;
                case 8:
                    if (arg % 10 == 0) {
                        iconOver[7] = false;
                        GUI.Current.Draw(destIcons[7]);
                    }
                    else {
                        iconOver[7] = true;
                        GUI.Current.Draw(destIcons[7]);
                    }
                    break;
                case 9:
                    if (arg % 10 == 0) {
                        iconOver[8] = false;
                        GUI.Current.Draw(destIcons[8]);
                    }
                    else {
                        iconOver[8] = true;
                        GUI.Current.Draw(destIcons[8]);
                    }
                    break;
                case 10:
                    if (arg % 10 == 0) {
                        iconOver[9] = false;
                        GUI.Current.Draw(destIcons[9]);
                    }
                    else {
                        iconOver[9] = true;
                        GUI.Current.Draw(destIcons[9]);
                    }
                    break;
                case 11:
                    if (arg % 10 == 0) {
                        iconOver[10] = false;
                        GUI.Current.Draw(destIcons[10]);
                    }
                    else {
                        iconOver[10] = true;
                        GUI.Current.Draw(destIcons[10]);
                    }
                    break;
                case 12:
                    if (arg % 10 == 0) {
                        iconOver[11] = false;
                        GUI.Current.Draw(destIcons[11]);
                    }
                    else {
                        iconOver[11] = true;
                        GUI.Current.Draw(destIcons[11]);
                    }
                    break;
            }
        }

        public void ClickEventHandler(object s, MouseEventArgs args) {
            // Clicks outside the frame are ignored; the close button is tested before both the
            // popup and the icons.
            if (destArea.Contains(new Point(args.X, args.Y))) {
                if (destClose.Contains(new Point(args.X, args.Y))) {
                    AudioEngine.Play("Click");
                    OnAlterplanCloseEvent(EventArgs.Empty);
                }
                else if (popup != null) {
                    // While a popup is open, only its slots react, and the matched slot index goes
                    // to the popup's click event.
                    for (int i = 0; i < popup.DestBuildings.Length; i++)
                        if (popup.DestBuildings[i].Contains(new Point(args.X, args.Y))) {
                            AudioEngine.Play("Click");
                            popup.OnPopupClickEvent(i);
                            break;
                        }
                }
                else
                    for (int i = 0; i < 12; i++) {
                        if (destIcons[i].Contains(new Point(args.X, args.Y))) {
                            AudioEngine.Play("Click");
                            OnAlterplanClickEvent(i);
                            break;
                        }
                    }
            }
        }

        /// <summary>
        /// Raises target*10+1 only when the target's Over entry is false, so moving within the same
        /// target causes no repeated redraws.
        /// </summary>
        public void MouseMoveEventHandler(object s, MouseEventArgs e) {
            if (destClose.Contains(e.X, e.Y)) {
                if (Over[0] == false) 
                    OnMouseMoveEvent(0*10+1);
            } 
            else if (destIcons[0].Contains(e.X, e.Y)) {
                if (Over[1] == false)
                    OnMouseMoveEvent(1*10+1);
            }
            else if (destIcons[1].Contains(e.X, e.Y)) {
                if (Over[2] == false)
                    OnMouseMoveEvent(2*10+1);
            }
            else if (destIcons[2].Contains(e.X, e.Y)) {
                if (Over[3] == false)
                    OnMouseMoveEvent(3*10+1);
            }
            else if (destIcons[3].Contains(e.X, e.Y)) {
                if (Over[4] == false)
                    OnMouseMoveEvent(4*10+1);
            }
            else if (destIcons[4].Contains(e.X, e.Y)) {
                if (Over[5] == false)
                    OnMouseMoveEvent(5*10+1);
            }
            else if (destIcons[5].Contains(e.X, e.Y)) {
                if (Over[6] == false)
                    OnMouseMoveEvent(6*10+1);
            }
            else if (destIcons[6].Contains(e.X, e.Y)) {
                if (Over[7] == false)
                    OnMouseMoveEvent(7*10+1);
            }
            else if (destIcons[7].Contains(e.X, e.Y)) {
                if (Over[8] == false)
                    OnMouseMoveEvent(8 * 10 + 1);
            }
            else if (destIcons[8].Contains(e.X, e.Y)) {
                if (Over[9] == false)
                    OnMouseMoveEvent(9 * 10 + 1);
            }
            else if (destIcons[9].Contains(e.X, e.Y)) {
                if (Over[10] == false)
                    OnMouseMoveEvent(10 * 10 + 1);
            }
            else if (destIcons[10].Contains(e.X, e.Y)) {
                if (Over[11] == false)
                    OnMouseMoveEvent(11 * 10 + 1);
            }
            else if (destIcons[11].Contains(e.X, e.Y)) {
                if (Over[12] == false)
                    OnMouseMoveEvent(12 * 10 + 1);
            }
            else 
                for (int i = 0; i < 13; i++) {
                    if (Over[i]) {
                        OnMouseMoveEvent(i * 10);
                    }
                }
        }
    }
}

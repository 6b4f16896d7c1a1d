/*
 * Builds and draws a small vertical popup, opened over the Alterplan window for one month, that
 * offers a "none" choice plus the manor's workable buildings as clickable icons. The constructor
 * counts workable buildings, gives each slot a building code and lays out the slot rectangles
 * centred inside GUI.Current.Alterplan.DestArea. AlterplanW hit-tests clicks against DestBuildings
 * and raises PopupClickEvent with the slot index. The subscribed handler writes the chosen action
 * into Alterplan.Actions for this month and closes. Closing only clears Alterplan.Popup and
 * redraws, so the parent window stays open.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Elements;

namespace ELBEFEN {
    public class AlterplanPopupW : IGui {
        private int width;
        private Rectangle destArea;
        private Rectangle destBody;
        /// <summary>
        /// Slot rectangles parallel to buildings: the index of the slot AlterplanW finds under a
        /// click is the index passed back to the click handler.
        /// </summary>
        private Rectangle[] destBuildings;
        /// <summary>
        /// Building code per slot: -1 for no activity, then 0 Mine, 1 Quarry, 2 Sawmill and 3
        /// WinePress; slot 0 is always -1.
        /// </summary>
        private int[] buildings;
        /// <summary>
        /// Index into Alterplan.Actions that a choice overwrites; Draw also uses it to pick the
        /// seasonal background.
        /// </summary>
        private int month;
        private Elements.Action action;
        private int count;

        public AlterplanPopupW(int month) {
            this.month = month;
            width = 56;
            count = 0;
            Init();
            PopupClickEvent += new guiIntHandler(AlterplanPopupW_PopupClickEvent);
        }

        private void Init() {
            // Sizes the array from the number of IWorkable buildings, before the keys are matched
            // by name below.
            foreach (Building building in Elements.World.ActiveWorld.ActiveManor.Buildings.Values) 
                if (building is IWorkable) count++;
            // AlterplanW catches this exception, closes the whole plan window and shows the
            // message.
            if (count == 0) 
                throw new Exception("You do not have buildings where peasants can work\n The plan by default is accepted");
            // One slot per workable building plus slot 0 for the "none" choice.
            buildings = new int[count + 1];
            int i = 1;
            // Keys are matched by exact name in the dictionary's enumeration order, so that order
            // is the on-screen order; keys with other names are skipped and use no slot.
            foreach (string s in Elements.World.ActiveWorld.ActiveManor.Buildings.Keys) {
                switch (s) {
                    case "Mine":
                        buildings[i] = 0;
                        i++;
                        break;
                    case "Quarry":
                        buildings[i] = 1;
                        i++;
                        break;
                    case "Sawmill":
                        buildings[i] = 2;
                        i++;
                        break;
                    case "WinePress":
                        buildings[i] = 3;
                        i++;
                        break;
                }
            }           
            buildings[0] = -1;
            destBuildings = new Rectangle[buildings.Length];
            // Centres a 56-pixel-wide box in the parent area, 40 pixels tall per slot plus 10; for
            // example, two workable buildings give 3 slots and a height of 130.
            this.destArea = new Rectangle(GUI.Current.Alterplan.DestArea.X
                + (GUI.Current.Alterplan.DestArea.Width - width) / 2,
                GUI.Current.Alterplan.DestArea.Y + (GUI.Current.Alterplan.DestArea.Height - 10 - destBuildings.Length * 40) / 2,
                width, 10 + destBuildings.Length * 40);
            // Inner frame inset by 4 pixels on each side, 40 pixels per slot tall.
            this.destBody = new Rectangle(destArea.X + 4, destArea.Y + 4, destArea.Width - 8, destBuildings.Length * 40);
            destBuildings[0] = new Rectangle(destBody.X + 4, destBody.Y + 8, GUI.Current.bitmapNone.Width,
                GUI.Current.bitmapNone.Height);
            // Stacks each slot 8 pixels below the bottom of the one above it, sized like the Mine
            // bitmap.
            for (int j = 1; j < buildings.Length; j++)
                destBuildings[j] = new Rectangle(destBody.X + 4, destBuildings[j - 1].Bottom + 8,
                    GUI.Current.bitmapMine.Width, GUI.Current.bitmapMine.Height);
        }

        public override void Draw (Graphics g ) {
            // Months 2 to 4 use spring, 5 to 7 summer, 8 to 10 autumn, and 0, 1 and 11 fall to
            // winter.
            if ((month >= 2) & (month <= 4)) {
                g.DrawImage(GUI.Current.bitmapSpring, destArea);
            }
            else if ((month >= 5) & (month <= 7)) {
                g.DrawImage(GUI.Current.bitmapSummer, destArea);
            }
            else if ((month >= 8) & (month <= 10)) {
                g.DrawImage(GUI.Current.bitmapAutumn, destArea);
            }
            else g.DrawImage(GUI.Current.bitmapWinter, destArea);
            g.DrawRectangle(Pens.Black, destArea);
            g.DrawRectangle(Pens.Black, destBody);
            for (int i = 0; i < buildings.Length; i++) {
                switch (buildings[i]) {
                    case -1:
                        g.DrawImage(GUI.Current.bitmapNone, destBuildings[i]);
                        break;
                    case 0:
                        g.DrawImage(GUI.Current.bitmapMine, destBuildings[i]);
                        break;
                    case 1:
                        g.DrawImage(GUI.Current.bitmapQuarry, destBuildings[i]);
                        break;
                    case 2:
                        g.DrawImage(GUI.Current.bitmapSawmill, destBuildings[i]);
                        break;
                    case 3:
                        g.DrawImage(GUI.Current.bitmapWinePress, destBuildings[i]);
                        break;
                    default:
                        break;
                }
                g.DrawRectangle(Pens.Black, destBuildings[i]);
            }
        }

        /// <summary>
        /// Clearing the parent's Popup reference is what lets AlterplanW route clicks back to its
        /// month icons.
        /// </summary>
        public override void Close() {
            GUI.Current.Alterplan.Popup = null;
            GUI.Current.Draw();
        }

        public Rectangle[] DestBuildings {
            get {
                return this.destBuildings;
            }
        }

        #region events
        public event guiIntHandler PopupClickEvent;
        public event guiIntHandler MouseMoveEvent;

        public void OnMouseMoveEvent(int arg) {
            if (MouseMoveEvent != null)
                MouseMoveEvent(arg);
        }
        public void OnPopupClickEvent(int arg) {
            if (PopupClickEvent != null)
                PopupClickEvent(arg);
        }
        #endregion
       
        void AlterplanPopupW_PopupAcceptEvent(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Slot index i comes from AlterplanW.ClickEventHandler; the slot's code selects the
        /// Argument string and Activity, which replace this month's entry before the popup closes.
        /// </summary>
        void AlterplanPopupW_PopupClickEvent(int i) {
            switch (buildings[i]) {
                case -1:
                    action.Type = Activity.None;
                    GUI.Current.Alterplan.Actions[month] = action;
                    this.Close();
                    break;
                case 0:
                    action.Argument = "Mine";
                    action.Type = Activity.Working;
                    GUI.Current.Alterplan.Actions[month] = action;
                    this.Close();
                    break;
                case 1:
                    action.Argument = "Quarry";
                    action.Type = Activity.Working;
                    GUI.Current.Alterplan.Actions[month] = action;
                    this.Close();
                    break;
                case 2:
                     action.Argument = "Sawmill";
                    action.Type = Activity.Working;
                    GUI.Current.Alterplan.Actions[month] = action;
                    this.Close();
                    break;
                case 3:
                    action.Argument = "WinePress";
                    action.Type = Activity.Working;
                    GUI.Current.Alterplan.Actions[month] = action;
                    this.Close();
                    break;
            }
        }
    }
}

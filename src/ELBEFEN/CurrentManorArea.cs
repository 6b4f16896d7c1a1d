/*
 * Draws the active manor's HUD panel with GDI+ and turns its hover and click notifications into
 * redraws and window toggles. It shows the treasury coins, the Build, Taxes and Warehouse buttons,
 * knight counts, serf count, serf mood and food. Init turns location into every drawing rectangle,
 * measuring label text to size them, and Draw paints bitmaps and fonts from GUI.Current with
 * values read live from the active manor. Mouse-move codes set hover flags and redraw only the
 * affected button. A click raise method closes the matching window if one is open, and otherwise
 * raises the event, whose self-subscribed handler asks GUI.Current to open it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Tao.OpenGl;

namespace ELBEFEN
{
	public class CurrentManorArea
	{
		#region Members
        
		/// <summary>
		/// Changed only by the constructor and the Location setter, and both rerun Init, so every
		/// rectangle follows it.
		/// </summary>
		private Point location; // local upper left of drawing destination (current manor area)
		/// <summary>
		/// Set once in the constructor: width from the treasury bitmap and a fixed height of 274;
		/// moving the panel never resizes it.
		/// </summary>
		private int width, height; // dimension of drawing destination (current manor area)
        
		/// <summary>
		/// Hover flags set by CurrentManorArea_MouseMoveEvent and read by Draw to pick the
		/// highlighted or normal button bitmap.
		/// </summary>
		private bool buildOver, taxesOver, warehouseOver;
        
		/// <summary>
		/// Size of the entire window and individual areas of current manor area drawing destination.
		/// </summary>
		/// 
		public Rectangle destArea;
		/// <summary>
		/// All derived in Init from destArea. The Value rectangles hold numbers, the Icon ones hold
		/// coin images, and the rest hold labels or buttons.
		/// </summary>
		private Rectangle destTreasury, destBuild, destTax, destWarehouse, destSerfCountValue, destSerfMoodValue,
			destFoodCountValue, destSerfCount, destSerfMood, destFoodCount, destGoldValue, destSilverValue,
			destCopperValue, destGoldIcon, destSilverIcon, destCopperIcon, destKnights, destEquippedKnights,
			destKnightsValue, destEquippedKnightsValue;

        /// <summary>
        /// Drawn by Draw; the knight, serf and food labels are also measured in Init to size their
        /// rectangles, so editing them changes the layout widths.
        /// </summary>
        private const string sCurrentManor = "Current manor ", sOwner = "Owner ", sBuild = "Build", sTreasury = "Treasury",
        sTax = "Taxes ", sWarehouse = "Warehouse ", sSerfCount = "Serfs", sSerfMood = "Serfs' mood ", sFoodCount = "Food count ",
        sKnights = "Knights", sEquippedKnights = "Equipped knights";

		#region Properties

        /// <summary>
        /// The count of buildings the current manor has.
        /// </summary>
        public int Buildings
        {
            get
            {
                    // Counts entries in the manor's Buildings collection on each call; Draw does
                    // not show this value.
                    return Elements.World.ActiveWorld.ActiveManor.Buildings.Values.Count;
            }
        }

        /// <summary>
        /// The count of serfs that the current manor has.
        /// </summary>
        public int SerfCount
        {
            // This and the following value properties read ActiveWorld.ActiveManor on every access
            // without caching, so each Draw shows current figures and needs an active world and
            // manor.
            get { return Elements.World.ActiveWorld.ActiveManor.SerfCount; }
        }

        /// <summary>
        /// The mood of serfs of the current manor.
        /// </summary>
        public int SerfMood
        {
            get { return Elements.World.ActiveWorld.ActiveManor.SerfMood; }
        }

        /// <summary>
        /// The food amount that the current manor has.
        /// </summary>
        public int FoodCount
        {
            get { return Elements.World.ActiveWorld.ActiveManor.Granary.FoodCount; }
        }

        /// <summary>
        /// The owner of the current manor.
        /// </summary>
        public Elements.Lord Owner
        {
            get { return Elements.World.ActiveWorld.ActiveManor.Owner; }
        }

        /// <summary>
        /// The golden coins amount that the current manor has.
        /// </summary>
        public int GoldCoins
        {
            get { return Elements.World.ActiveWorld.ActiveManor.Treasury.GoldenCoins; }
        }

        /// <summary>
        /// The silver coins amount that the current manor has.
        /// </summary>
        public int SilverCoins
        {
            get { return Elements.World.ActiveWorld.ActiveManor.Treasury.SilverCoins; }
        }

        /// <summary>
        /// The copper coins amount that the current manor has.
        /// </summary>
        public int CopperCoins
        {
            get { return Elements.World.ActiveWorld.ActiveManor.Treasury.CopperCoins; }
        }

        /// <summary>
        /// The knights amount that the current manor has.
        /// </summary>
        public int Knights
        {
            get { return Elements.World.ActiveWorld.ActiveManor.KnightCount; }
        }

        /// <summary>
        /// The knights amount that is equipped by the current manor.
        /// </summary>
        public int EquipKnights
        {
            get { return Elements.World.ActiveWorld.ActiveManor.EquippedKnightCount; }
        }
		#endregion

		#endregion

        /// <summary>
        /// Builds a new array on each call, so writing to it does not change the flags; index 0 is
        /// Build, 1 is Taxes, 2 is Warehouse.
        /// </summary>
        public bool[] Over
        {
            get
            {
                bool[] over = new bool[3];
                over[0] = buildOver;
                over[1] = taxesOver;
                over[2] = warehouseOver;
                return over;
            }
        }

        /// <summary>
        /// Same value as the public destArea field; Rectangle is a struct, so callers get a copy
        /// that goes stale after Location changes.
        /// </summary>
        public Rectangle DestArea
        {
            get { return destArea; }
        }

        /// <summary>
        /// Like the other Dest properties, returns a copy of a button rectangle that Init computed,
        /// valid only until the next Location change.
        /// </summary>
        public Rectangle DestBuildings
        {
            get { return destBuild; }
        }

        public Rectangle DestTreasury
        {
            get { return destTreasury; }
        }

        public Rectangle DestWarehouse
        {
            get { return destWarehouse; }
        }

        public Rectangle DestTaxes
        {
            get { return destTax; }
        }

        #region location property
        /// <summary>
        /// Gets or sets the upper left corner of the current manor area. Setting will recalculate all locations.
        /// </summary>
        public Point Location
        {
            get { return location; }
            // Init rebuilds every rectangle from the new corner while width and height stay the
            // same, so the whole layout shifts as one block.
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
        /// <param name="location">The upper left corner of the current manor area</param>
        public CurrentManorArea(Point location)
        {
            this.location = location;
            // Ties the panel width to the treasury header bitmap, which Init stretches across the
            // full width; that bitmap must be loaded before construction.
            this.width = GUI.Current.bitmapTreasury.Width;
            // Fits the layout: with location (0,0) the food row ends at y 258, leaving a 16 px
            // bottom margin.
            this.height = 274;

            // Cleared before Init so the first Draw shows the normal, not highlighted, button
            // bitmaps.
            this.buildOver = false;
            this.taxesOver = false;
            this.warehouseOver = false;
            this.Init();

            // The panel subscribes to its own events, so raising them opens the windows; outside
            // subscribers are called as well.
            this.HUDBuildingsClickEvent += new EventHandler(CurrentManorArea_HUDBuildingsClickEvent);
            this.HUDTaxesClickEvent +=new EventHandler(CurrentManorArea_HUDTaxesClickEvent);
            this.HUDWarehouseClickEvent +=new EventHandler(CurrentManorArea_HUDWarehouseClickEvent);
            this.MouseMoveEvent += new guiIntHandler(CurrentManorArea_MouseMoveEvent);
        }
        #endregion

        #region Initializer

        /// <summary>
        /// Initializes all the coordinates of this object based on <see cref="location"/>.
        /// </summary>
        private void Init()
        {
            // The 2x2 bitmap exists only to get a Graphics object for MeasureString; both are
            // disposed at the end of Init.
            Bitmap bitmap = new Bitmap(2, 2);
            Graphics g = Graphics.FromImage(bitmap);

            this.destArea = new Rectangle(location.X, location.Y, width, height);

            int marginVertical = 16;
            // Value boxes take the panel width minus 100, leaving the left side for labels.
            int valueWidth = destArea.Width - 100;
            int valueHeight = 16;

            // Header strip 20 px high at the panel's top edge, filled with the treasury bitmap and
            // titled in Draw.
            this.destTreasury = new Rectangle(destArea.X, destArea.Y, destArea.Width, 20);

            // Coin row sits 8 px below the header; with location (0,0) the gold box is
            // (4,28,60,16) and its bottom is 44.
            this.destGoldValue = new Rectangle(destTreasury.X + 4, destTreasury.Bottom + 8, 60, valueHeight);
            // Centres the icon vertically on its value box: an icon 12 px high gets y = 28 + (16 -
            // 12) / 2 = 30.
            this.destGoldIcon = new Rectangle(destGoldValue.Right + 2, destGoldValue.Y + (destGoldValue.Height - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
            // Silver and copper boxes are 22 px wide against gold's 60, and each starts 4 px right
            // of the previous coin's icon.
            this.destSilverValue = new Rectangle(destGoldIcon.Right + 4, destGoldValue.Y, 22, valueHeight);
            this.destSilverIcon = new Rectangle(destSilverValue.Right + 2, destSilverValue.Y + (destSilverValue.Height - GUI.Current.silverIcon.Height) / 2, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height);
            this.destCopperValue = new Rectangle(destSilverIcon.Right + 4, destGoldValue.Y, 22, valueHeight);
            this.destCopperIcon = new Rectangle(destCopperValue.Right + 2, destCopperValue.Y + (destCopperValue.Height - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);

            // Buttons are stacked 4 px apart, starting 18 px below the coin row: with location
            // (0,0) Build spans y 62–82, Taxes 86–106 and Warehouse 110–130.
            this.destBuild = new Rectangle(destArea.X + 4, destGoldValue.Bottom + 18, destArea.Width - 8, 20);
            this.destTax = new Rectangle(destArea.X + 4, destBuild.Bottom + 4, destArea.Width - 8, 20);
            this.destWarehouse = new Rectangle(destArea.X + 4, destTax.Bottom + 4, destArea.Width - 8, 20);

            // Label width is the measured text width in fontSmall, cut to an int, plus 2 px;
            // knights rows start 18 px below Warehouse, at y 148 and 168.
            this.destKnights = new Rectangle(destArea.X + 4, destWarehouse.Bottom + 18, (int)g.MeasureString(sKnights, GUI.Current.fontSmall).Width + 2, marginVertical);
            this.destEquippedKnights = new Rectangle(destArea.X + 4, destKnights.Bottom + 4, (int)g.MeasureString(sEquippedKnights, GUI.Current.fontSmall).Width + 2, marginVertical);
            // Value boxes end at destArea.Right - 4 and are valueWidth wide.
            this.destKnightsValue = new Rectangle(destArea.Right - valueWidth - 4, destKnights.Y, valueWidth, marginVertical);
            // Ends at the same right edge as the other value boxes but starts 8 px further right,
            // so it is 8 px narrower.
            this.destEquippedKnightsValue = new Rectangle(destArea.Right - valueWidth + 4, destEquippedKnights.Y, valueWidth - 8, marginVertical);

            // Serf, mood and food rows follow 18 px below the knights block, at y 202, 222 and 242
            // for location (0,0).
            this.destSerfCount = new Rectangle(destArea.X + 4, destEquippedKnights.Bottom + 18, (int)g.MeasureString(sSerfCount, GUI.Current.fontSmall).Width + 2, marginVertical);
            this.destSerfMood = new Rectangle(destArea.X + 4, destSerfCount.Bottom + 4, (int)g.MeasureString(sSerfMood, GUI.Current.fontSmall).Width + 2, marginVertical);
            this.destFoodCount = new Rectangle(destArea.X + 4, destSerfMood.Bottom + 4, (int)g.MeasureString(sFoodCount, GUI.Current.fontSmall).Width + 2, marginVertical);
            this.destSerfCountValue = new Rectangle(destArea.Right - valueWidth - 4, destSerfCount.Y, valueWidth, marginVertical);
            this.destSerfMoodValue = new Rectangle(destArea.Right - valueWidth - 4, destSerfMood.Y, valueWidth, marginVertical);
            this.destFoodCountValue = new Rectangle(destArea.Right - valueWidth - 4, destFoodCount.Y, valueWidth, marginVertical);
            // Only the measuring objects are released; the rectangles stay as the panel layout.
            g.Dispose();
            bitmap.Dispose();
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws current manor area.
        /// </summary>
        /// <param name="g">The Graphics in use</param>
        public void Draw(Graphics g)
        {
            // Paint order matters: backgrounds and images first, then borders, then all text last
            // so nothing covers the strings.
            g.DrawRectangle(Pens.Black, destArea);

            // Value boxes get the shared values bitmap as a background; the numbers are written
            // over it at the end of Draw.
            g.DrawImage(GUI.Current.bitmapValues, destKnightsValue);
            g.DrawRectangle(Pens.Black, destKnightsValue);
            g.DrawImage(GUI.Current.bitmapValues, destEquippedKnightsValue);
            g.DrawRectangle(Pens.Black, destEquippedKnightsValue);

            g.DrawImage(GUI.Current.bitmapTreasury, destTreasury);
            g.DrawRectangle(Pens.Black, destTreasury);

            ImageAttributes a = new ImageAttributes();
            // Pixels whose colour lies in this low–high range are drawn transparent when the coin
            // icons are painted.
            a.SetColorKey(Color.FromArgb(150, 110, 60), Color.FromArgb(155, 114, 66));

            g.DrawImage(GUI.Current.goldIcon, destGoldIcon, 0, 0, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height, GraphicsUnit.Pixel, a);
            g.DrawImage(GUI.Current.silverIcon, destSilverIcon, 0, 0, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height, GraphicsUnit.Pixel, a);
            g.DrawImage(GUI.Current.copperIcon, destCopperIcon, 0, 0, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height, GraphicsUnit.Pixel, a);
            // The attributes serve only the three icon draws above, so they are disposed right
            // after them.
            a.Dispose();
            // Coin value backgrounds are drawn after the icons, then outlined.
            g.DrawImage(GUI.Current.bitmapValues, destGoldValue);
            g.DrawImage(GUI.Current.bitmapValues, destSilverValue);
            g.DrawImage(GUI.Current.bitmapValues, destCopperValue);
            g.DrawRectangle(Pens.Black, destCopperValue);
            g.DrawRectangle(Pens.Black, destSilverValue);
            g.DrawRectangle(Pens.Black, destGoldValue);

            // Each button bitmap is chosen from its hover flag, so a mouse-move redraw of just
            // that rectangle is enough to show the highlight.
            if (buildOver)
                g.DrawImage(GUI.Current.bitmapBuildOver, destBuild);
            else
                g.DrawImage(GUI.Current.bitmapBuild, destBuild);
            g.DrawRectangle(Pens.Black, destBuild);

            if (taxesOver)
                g.DrawImage(GUI.Current.bitmapTaxesOver, destTax);
            else
                g.DrawImage(GUI.Current.bitmapTaxes, destTax);
            g.DrawRectangle(Pens.Black, destTax);

            if (warehouseOver)
                g.DrawImage(GUI.Current.bitmapWarehouseOver, destWarehouse);
            else
                g.DrawImage(GUI.Current.bitmapWarehouse, destWarehouse);
            g.DrawRectangle(Pens.Black, destWarehouse);

            g.DrawImage(GUI.Current.bitmapValues, destSerfCountValue);
            g.DrawRectangle(Pens.Black, destSerfCountValue);
            g.DrawImage(GUI.Current.bitmapValues, destSerfMoodValue);
            g.DrawRectangle(Pens.Black, destSerfMoodValue);
            g.DrawImage(GUI.Current.bitmapValues, destFoodCountValue);
            g.DrawRectangle(Pens.Black, destFoodCountValue);

            // The header title is drawn from the rectangle's top-left, not centred like the
            // buttons.
            g.DrawString(sTreasury, GUI.Current.fontTitles, Brushes.Black, destTreasury);
            // Centres the title horizontally: a 200 px button with 40 px of text starts the text
            // at X + (200 - 40) / 2 = X + 80.
            g.DrawString(sBuild, GUI.Current.fontTitles, Brushes.Black, new Rectangle(destBuild.X + (destBuild.Width - (int)g.MeasureString(sBuild, GUI.Current.fontTitles).Width) / 2, destBuild.Y, destBuild.Width, destBuild.Height));
            g.DrawString(sTax, GUI.Current.fontTitles, Brushes.Black, new Rectangle(destTax.X + (destTax.Width - (int)g.MeasureString(sTax, GUI.Current.fontTitles).Width) / 2, destTax.Y, destTax.Width, destTax.Height));
            g.DrawString(sWarehouse, GUI.Current.fontTitles, Brushes.Black, new Rectangle(destWarehouse.X + (destWarehouse.Width - (int)g.MeasureString(sWarehouse, GUI.Current.fontTitles).Width) / 2, destWarehouse.Y, destWarehouse.Width, destWarehouse.Height));
            g.DrawString(sKnights, GUI.Current.fontSmall, Brushes.Black, destKnights);
            g.DrawString(sEquippedKnights, GUI.Current.fontSmall, Brushes.Black, destEquippedKnights);
            // Right-aligns each number: the text rectangle starts at box.Right minus the measured
            // width, so with Right at 196 a 30 px number starts at 166.
            g.DrawString(Knights.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destKnightsValue.Right - (int)g.MeasureString(Knights.ToString(), GUI.Current.fontDigits).Width, destKnightsValue.Y, destKnightsValue.Width, destKnightsValue.Height));
            g.DrawString(EquipKnights.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destEquippedKnightsValue.Right - (int)g.MeasureString(EquipKnights.ToString(), GUI.Current.fontDigits).Width, destEquippedKnightsValue.Y, destEquippedKnightsValue.Width, destEquippedKnightsValue.Height));
            g.DrawString(sSerfCount, GUI.Current.fontSmall, Brushes.Black, destSerfCount);
            g.DrawString(sSerfMood, GUI.Current.fontSmall, Brushes.Black, destSerfMood);
            g.DrawString(sFoodCount, GUI.Current.fontSmall, Brushes.Black, destFoodCount);
            g.DrawString(GoldCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destGoldValue.Right - (int)g.MeasureString(GoldCoins.ToString(), GUI.Current.fontDigits).Width, destGoldValue.Y, destGoldValue.Width, destGoldValue.Height));
            g.DrawString(SilverCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destSilverValue.Right - (int)g.MeasureString(SilverCoins.ToString(), GUI.Current.fontDigits).Width, destSilverValue.Y, destSilverValue.Width, destSilverValue.Height));
            g.DrawString(CopperCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destCopperValue.Right - (int)g.MeasureString(CopperCoins.ToString(), GUI.Current.fontDigits).Width, destCopperValue.Y, destCopperValue.Width, destCopperValue.Height));
            g.DrawString(SerfMood.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destSerfMoodValue.Right - (int)g.MeasureString(SerfMood.ToString(), GUI.Current.fontDigits).Width, destSerfMoodValue.Y, destSerfMoodValue.Width, destSerfMoodValue.Height));
            g.DrawString(SerfCount.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destSerfCountValue.Right - (int)g.MeasureString(SerfCount.ToString(), GUI.Current.fontDigits).Width, destSerfCountValue.Y, destSerfCountValue.Width, destSerfCountValue.Height));
            g.DrawString(FoodCount.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destFoodCountValue.Right - (int)g.MeasureString(FoodCount.ToString(), GUI.Current.fontDigits).Width, destFoodCountValue.Y, destFoodCountValue.Width, destFoodCountValue.Height));
        }
        #endregion

        #region Events

        #region HUD Events

        #region HUDBuildings

        public event EventHandler HUDBuildingsClickEvent;

        /// <summary>
        /// Works as a toggle: if the Build window is open it is closed and the event is not raised;
        /// otherwise the handler from the constructor opens it.
        /// </summary>
        public void OnHUDBuildClickEvent(EventArgs arg)
        {
            if(HUDBuildingsClickEvent != null) 
            {
                if (GUI.Current.Build != null)
                {
                    GUI.Current.Build.Close();
                    return;
                }
                HUDBuildingsClickEvent(this, arg);
            }
        }

        #endregion

        #region HUDTaxes

        public event EventHandler HUDTaxesClickEvent;

        /// <summary>
        /// Same toggle as the Build button, using the Taxes window.
        /// </summary>
        public void OnHUDTaxesClickEvent(EventArgs arg)
        {
            if(HUDTaxesClickEvent != null)
            {
                if (GUI.Current.Taxes != null)
                {
                    GUI.Current.Taxes.Close();
                    return;
                }
                HUDTaxesClickEvent(this, arg);
            }
        }

        #endregion

        #region HUDWarehouse

        public event EventHandler HUDWarehouseClickEvent;

        /// <summary>
        /// Same toggle as the Build button, using the Warehouse window.
        /// </summary>
        public void OnHUDWarehouseClickEvent(EventArgs arg)
        {
            if(HUDWarehouseClickEvent != null)
            {
                if (GUI.Current.Warehouse != null)
                {
                    GUI.Current.Warehouse.Close();
                    return;
                }
                HUDWarehouseClickEvent(this, arg);
            }
        }

        #endregion

        #region MouseMove

        public event guiIntHandler MouseMoveEvent;

        /// <summary>
        /// Forwards the hover code to CurrentManorArea_MouseMoveEvent, which the constructor
        /// subscribed.
        /// </summary>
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

        private void CurrentManorArea_HUDTaxesClickEvent(object sender, EventArgs e)
        {
            GUI.Current.AddTaxes();
        }

        private void CurrentManorArea_HUDWarehouseClickEvent(object sender, EventArgs e)
        {
            GUI.Current.AddWarehouse();
        }

        /// <summary>
        /// Only the Build handler catches exceptions: the message from a failed AddBuild is queued
        /// and the message area redrawn so it shows at once.
        /// </summary>
        private void CurrentManorArea_HUDBuildingsClickEvent(object sender, EventArgs e)
        {
            try
            {
                GUI.Current.AddBuild();
            }
            catch (Exception ex)
            {
                GUI.Current.AddMessage(ex.Message);
                GUI.Current.Draw(GUI.Current.Message.DestArea);
            }
        }

        private void CurrentManorArea_MouseMoveEvent(int arg)
        {
            // The tens digit picks the button (0 Build, 10 Taxes, 20 Warehouse) and the units
            // digit is 1 for hover on and 0 for off; other codes do nothing. Each case redraws
            // only its own button rectangle.
            switch (arg)
            {
                case 0:
                    this.buildOver = false;
                    GUI.Current.Draw(destBuild);
                    break;
                case 1:
                    this.buildOver = true;
                    GUI.Current.Draw(destBuild);
                    break;
                case 10:
                    this.taxesOver = false;
                    GUI.Current.Draw(destTax);
                    break;
                case 11:
                    this.taxesOver = true;
                    GUI.Current.Draw(destTax);
                    break;
                case 20:
                    this.warehouseOver = false;
                    GUI.Current.Draw(destWarehouse);
                    break;
                case 21:
                    this.warehouseOver = true;
                    GUI.Current.Draw(destWarehouse);
                    break;
                default:
                    break;
            }
        }
        #endregion
        #endregion


    }
}

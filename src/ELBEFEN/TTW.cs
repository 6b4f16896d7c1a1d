/*
 * Draws and runs a market window listing seven goods, each with its price split into gold, silver
 * and copper coins and a buy and a sell button. The constructor lays out every rectangle through
 * Init and hooks the host form's MouseMove and MouseDown; setting Location reruns Init. Mouse
 * moves become coded integers raised through MouseMoveEvent, whose handler flips the closeOver or
 * buttonOver flags and redraws that rectangle, and Draw picks normal or highlighted images from
 * those flags. Clicks raise BuyClickEvent or SellClickEvent with the good's name, leading to
 * GUI.Current.AddBuySell, while closing unhooks the form handlers and clears GuiStore slot 2.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Elements;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;


namespace ELBEFEN
{
    /// <summary>
    /// A fixed-size window whose only state is the hover flags plus the rectangles Init derives
    /// from location. Prices are not cached: each Draw reads them from the active world's
    /// economics, so a redraw shows whatever values are current at that moment.
    /// </summary>
    public class TTW : IGui
    {

        /// <summary>
        /// Label texts drawn in the goods column and measured by Init to size each label rectangle.
        /// Several carry a trailing space, which only widens the measured label. The economics
        /// lookups and the click events use bare names such as "Wood", so only sWine and sOre
        /// double as those keys.
        /// </summary>
        const string sWine  = "Wine";
        const string sWood  = "Wood ";
        const string sStone = "Stone ";
        const string sOre   = "Ore";
        const string sSwords = "Swords ";
        const string sArmor  = "Armor ";
        const string sHorses = "Horses ";
        const string sGoods  = "Goods";
        const string sPrice  = "Prices";

        /// <summary>
        /// Gap in pixels left of each copper icon. Half of it, 8 pixels, sits left of each silver
        /// icon, while the gold icon uses a literal 8.
        /// </summary>
        const int SEPARATION = 16;


        // Fields

        Point location;
        /// <summary>
        /// Set by the constructor to 330 and 240. Init builds destArea from them and places
        /// everything else inside destArea.
        /// </summary>
        int   width;
        int   height;

        /// <summary>
        /// True while the pointer is over the close button. Only TTW_MouseMoveEvent sets it, and
        /// Draw reads it to choose the highlighted close image.
        /// </summary>
        bool closeOver;

        /// <summary>
        /// Hover flags for the goods buttons, indexed [good, column]. Goods run in the order Wine,
        /// Wood, Stone, Ore, Swords, Armor, Horses, and column 0 is buy and 1 is sell, the same
        /// layout as DestBuySell. The Over property exposes a copy shifted down by one row.
        /// </summary>
        bool[,] buttonOver;

        /// <summary>
        /// Window frame, title strip, body frame and close button. destArea is also what DestArea
        /// exposes and what the close handler repaints.
        /// </summary>
        Rectangle destArea;
        Rectangle destTitle;
        Rectangle destBody;
        Rectangle destClose;


        /// <summary>
        /// Column headings. destPrice is aligned above the gold value column, not above the goods
        /// icons.
        /// </summary>
        Rectangle destGoods;
        Rectangle destPrice;


        /// <summary>
        /// One label rectangle per good. Each sits on its own row, and the rows stack 24 pixels
        /// apart.
        /// </summary>
        Rectangle destWine;
        Rectangle destWood;
        Rectangle destStone;
        Rectangle destOre;
        Rectangle destSwords;
        Rectangle destArmor;
        Rectangle destHorses;


        /// <summary>
        /// Buy buttons, each 4 pixels left of the sell button on the same row.
        /// </summary>
        Rectangle destWineBuy;
        Rectangle destWoodBuy;
        Rectangle destStoneBuy;
        Rectangle destOreBuy;
        Rectangle destSwordsBuy;
        Rectangle destArmorBuy;
        Rectangle destHorsesBuy;


        /// <summary>
        /// Sell buttons, placed from the body's right edge; every other element of a row is
        /// positioned leftward from these.
        /// </summary>
        Rectangle destWineSell;
        Rectangle destWoodSell;
        Rectangle destStoneSell;
        Rectangle destOreSell;
        Rectangle destSwordsSell;
        Rectangle destArmorSell;
        Rectangle destHorsesSell;


        /// <summary>
        /// Goods icons, placed left of the gold value box and centred on it vertically.
        /// </summary>
        Rectangle destWineIcon;
        Rectangle destWoodIcon;
        Rectangle destStoneIcon;
        Rectangle destOreIcon;
        Rectangle destSwordsIcon;
        Rectangle destArmorIcon;
        Rectangle destHorsesIcon;


        /// <summary>
        /// Value boxes for the three coin columns. Draw right-aligns each price digit string inside
        /// its box.
        /// </summary>
        Rectangle destWineGoldValue;
        Rectangle destWoodGoldValue;
        Rectangle destStoneGoldValue;
        Rectangle destOreGoldValue;
        Rectangle destSwordsGoldValue;
        Rectangle destArmorGoldValue;
        Rectangle destHorsesGoldValue;

        Rectangle destWineSilverValue;
        Rectangle destWoodSilverValue;
        Rectangle destStoneSilverValue;
        Rectangle destOreSilverValue;
        Rectangle destSwordsSilverValue;
        Rectangle destArmorSilverValue;
        Rectangle destHorsesSilverValue;

        Rectangle destWineCopperValue;
        Rectangle destWoodCopperValue;
        Rectangle destStoneCopperValue;
        Rectangle destOreCopperValue;
        Rectangle destSwordsCopperValue;
        Rectangle destArmorCopperValue;
        Rectangle destHorsesCopperValue;


        /// <summary>
        /// Coin icons, each placed to the right of its value box and vertically centred in the row.
        /// </summary>
        Rectangle destWineGoldIcon;
        Rectangle destWoodGoldIcon;
        Rectangle destStoneGoldIcon;
        Rectangle destOreGoldIcon;
        Rectangle destSwordsGoldIcon;
        Rectangle destArmorGoldIcon;
        Rectangle destHorsesGoldIcon;

        Rectangle destWineSilverIcon;
        Rectangle destWoodSilverIcon;
        Rectangle destStoneSilverIcon;
        Rectangle destOreSilverIcon;
        Rectangle destSwordsSilverIcon;
        Rectangle destArmorSilverIcon;
        Rectangle destHorsesSilverIcon;
        
        Rectangle destWineCopperIcon;
        Rectangle destWoodCopperIcon;
        Rectangle destStoneCopperIcon;
        Rectangle destOreCopperIcon;
        Rectangle destSwordsCopperIcon;
        Rectangle destArmorCopperIcon;
        Rectangle destHorsesCopperIcon;

        //Events
        EventHandler ttCloseEvent;
        /// <summary>
        /// Backing delegates for the custom event accessors below. Each stays null until something
        /// subscribes, which is why the On methods test for null before invoking.
        /// </summary>
        guiStringHandler buyClickEvent;
        guiStringHandler sellClickEvent;
        guiIntHandler mouseMoveEvent;



        // Prices

        public Wealth WoodPrice
        {
            get
            {
                // Uses the literal key "Wood" rather than sWood, which carries a trailing space.
                // Each read goes through Elements.World.ActiveWorld, so it reflects the world that
                // is active at that moment.
                return Elements.World.ActiveWorld.Economics["Wood"];
            }
        }
        public Wealth StonePrice
        {
            get
            {
                return Elements.World.ActiveWorld.Economics["Stone"];
            }
        }
        public Wealth OrePrice
        {
            get
            {
                // sOre has no trailing space, so it serves as the key directly. Draw reads this
                // property six times per redraw: once for each coin's text and once for measuring
                // that text.
                return Elements.World.ActiveWorld.Economics[sOre];
            }
        }
        public Wealth WinePrice
        {
            get
            {
                // Wine is the first row in every per-good array here (DestBuySell, buttonOver and
                // the click switches), but Draw reads its price at the same point as the others.
                return Elements.World.ActiveWorld.Economics[sWine];
            }
        }
        public Wealth SwordsPrice
        {
            get
            {
                return Elements.World.ActiveWorld.Economics["Swords"];
            }
        }
        public Wealth ArmorPrice
        {
            get
            {
                return Elements.World.ActiveWorld.Economics["Armor"];
            }
        }
        public Wealth HorsesPrice
        {
            get
            {
                return Elements.World.ActiveWorld.Economics["Horses"];
            }
        }

        // Constructors

        public TTW(Point location)
        {
            // The size is fixed here, before Init, because Init reads width and height to build
            // destArea.
            this.location = location;
            this.width = 330;
            this.height = 240;

            this.closeOver = false;
            // Seven goods by two buttons. All flags start false, so Draw first shows the plain buy
            // and sell images.
            this.buttonOver = new bool[7, 2];

            // Init fills every rectangle before the form handlers below are attached, so the first
            // mouse event already tests real positions.
            Init();

            // The window subscribes to its own events before any outside code can. Raising
            // TTCloseEvent, BuyClickEvent, SellClickEvent or MouseMoveEvent therefore runs these
            // private handlers first, followed by later subscribers in the order they were added.
            this.TTCloseEvent += new EventHandler(TTW_TTCloseEvent);
            this.BuyClickEvent += new guiStringHandler(TTW_BuyClickEvent);
            this.SellClickEvent += new guiStringHandler(TTW_SellClickEvent);
            this.MouseMoveEvent += new guiIntHandler(TTW_MouseMoveEvent);

            // The window has no control of its own. It listens on the host form found from
            // GUI.Current.Handle, so every mouse move and press anywhere on that form reaches
            // these handlers until TTW_TTCloseEvent removes them.
            Control.FromHandle(GUI.Current.Handle).MouseMove += new MouseEventHandler(MouseMoveEventHandler);
            Control.FromHandle(GUI.Current.Handle).MouseDown += new MouseEventHandler(ClickEventHandler);

        }
        

        // Initialise all rectangles
        void Init()
        {
            // A throwaway 2 by 2 bitmap supplies a Graphics object only for MeasureString. Both
            // are disposed at the end of Init.
            Bitmap bitmap = new Bitmap(2, 2);
            Graphics g = Graphics.FromImage(bitmap);

            int heightGoodsIcon = GUI.Current.bitmapWineIcon.Height;
            // The goods icon height is fixed. Otherwise some bitmaps got shifted out of sight.
            heightGoodsIcon = 16;
            

            // Layout works inward from the window frame. Example with location (100, 50): destArea
            // is (100, 50, 330, 240), and the title strip starts 4 pixels lower at y 54, is as
            // wide as the window and as tall as the close bitmap.
            this.destArea = new Rectangle(location.X, location.Y, width, height);
            this.destTitle = new Rectangle(destArea.X, destArea.Y + 4, destArea.Width, GUI.Current.bitmapClose.Height);
            // The close button sits at the title's top, with its right edge 8 pixels in from the
            // title's right edge, and takes the close bitmap's exact size.
            this.destClose = new Rectangle(destTitle.Right - GUI.Current.bitmapClose.Width - 8, destTitle.Y, GUI.Current.bitmapClose.Width, GUI.Current.bitmapClose.Height);
            // The body is inset 4 pixels on each side, so in the example it starts at x 104, is
            // 322 wide and ends at 426. Its height subtracts the title height plus 12, so with a
            // close bitmap h pixels high the body spans from y + h + 8 down to y + 236.
            this.destBody = new Rectangle(destTitle.X + 4, destTitle.Bottom + 4, destArea.Width - 8, destArea.Height - destTitle.Height - 12);


            // Rows stack downward. The heading sits 8 pixels below the body top and is 20 high,
            // and each goods row starts 8 pixels below the previous one. With 16-pixel rows, Wine
            // starts 36 below the body top and Horses 36 + 6 × 24 = 180 below it, ending at 196.
            this.destGoods     = new Rectangle(destBody.X + 4, destBody.Y + 8,(int)g.MeasureString(sGoods, GUI.Current.fontSmall).Width + 2,20);
            // Each label is as wide as its measured text plus 2 pixels. Only the Y of each later
            // row depends on the row above; every other element of a row is placed from the body's
            // right edge, not from the label.
            this.destWine      = new Rectangle(destGoods.X, destGoods.Bottom + 8, (int)g.MeasureString(sWine, GUI.Current.fontSmall).Width + 2, heightGoodsIcon);
            this.destWood      = new Rectangle(destWine.X,  destWine.Bottom + 8,  (int)g.MeasureString(sWood, GUI.Current.fontSmall).Width + 2, heightGoodsIcon);
            this.destStone     = new Rectangle(destWine.X,  destWood.Bottom + 8,  (int)g.MeasureString(sStone, GUI.Current.fontSmall).Width + 2, heightGoodsIcon);
            this.destOre       = new Rectangle(destWine.X,  destStone.Bottom + 8, (int)g.MeasureString(sOre, GUI.Current.fontSmall).Width + 2, heightGoodsIcon);
            this.destSwords    = new Rectangle(destWine.X,  destOre.Bottom + 8,   (int)g.MeasureString(sSwords, GUI.Current.fontSmall).Width + 2, heightGoodsIcon);
            this.destArmor     = new Rectangle(destWine.X,  destSwords.Bottom + 8,(int)g.MeasureString(sArmor, GUI.Current.fontSmall).Width + 2, heightGoodsIcon);
            this.destHorses     = new Rectangle(destWine.X, destArmor.Bottom + 8, (int)g.MeasureString(sHorses, GUI.Current.fontSmall).Width + 2, heightGoodsIcon);
          
            // These widths are fixed pixel counts that do not grow with the digits. A price string
            // wider than its box starts left of the box's left edge, because Draw right-aligns it
            // by subtraction.
            int buttonWidth  = 30;
            int priceWidth   = 50;
            int copperWidth  = 20;
            int silverWidth  = 20;

            // Sell buttons sit 4 pixels in from the body's right edge: with the example right edge
            // of 426 they run from 392 to 422. Their Y and height copy the label row, so every
            // element of a row shares the same vertical band.
            this.destWineSell   = new Rectangle(destBody.Right - buttonWidth - 4, destWine.Y, buttonWidth, destWine.Height);
            this.destWoodSell   = new Rectangle(destBody.Right - buttonWidth - 4, destWood.Y, buttonWidth, destWood.Height);
            this.destStoneSell  = new Rectangle(destBody.Right - buttonWidth - 4, destStone.Y, buttonWidth, destStone.Height);
            this.destOreSell    = new Rectangle(destBody.Right - buttonWidth - 4, destOre.Y, buttonWidth, destOre.Height);
            this.destSwordsSell   = new Rectangle(destBody.Right - buttonWidth - 4, destSwords.Y, buttonWidth, destSwords.Height);
            this.destArmorSell  = new Rectangle(destBody.Right - buttonWidth - 4, destArmor.Y, buttonWidth, destArmor.Height);
            this.destHorsesSell = new Rectangle(destBody.Right - buttonWidth - 4, destHorses.Y, buttonWidth, destHorses.Height);

            // Buy buttons sit 4 pixels left of the sell buttons, at x 358 in the example, giving
            // two 30-pixel buttons that never overlap.
            this.destWineBuy   = new Rectangle(destWineSell.Left   - buttonWidth - 4, destWineSell.Y, buttonWidth, destWine.Height);
            this.destWoodBuy   = new Rectangle(destWoodSell.Left   - buttonWidth - 4, destWoodSell.Y, buttonWidth, destWood.Height);
            this.destStoneBuy  = new Rectangle(destStoneSell.Left  - buttonWidth - 4, destStoneSell.Y, buttonWidth, destStone.Height);
            this.destOreBuy    = new Rectangle(destOreSell.Left    - buttonWidth - 4, destOreSell.Y, buttonWidth, destOre.Height);
            this.destSwordsBuy = new Rectangle(destSwordsSell.Left - buttonWidth - 4, destSwordsSell.Y, buttonWidth, destSwords.Height);
            this.destArmorBuy  = new Rectangle(destArmorSell.Left  - buttonWidth - 4, destArmorSell.Y, buttonWidth, destArmor.Height);
            this.destHorsesBuy = new Rectangle(destHorsesSell.Left - buttonWidth - 4, destHorsesSell.Y, buttonWidth, destHorses.Height);

            // From here on, each element is placed from the left edge of the one to its right, so
            // the row is built right to left: copper icon, copper box, silver icon, silver box,
            // gold icon, gold box, goods icon. Icons are centred with the offset (rowHeight −
            // iconHeight) / 2 using integer division, so a 12-pixel icon in a 16-pixel row sits 2
            // pixels down.
            this.destWineCopperIcon   = new Rectangle(destWineBuy.Left - GUI.Current.copperIcon.Width - SEPARATION, destWineBuy.Y + (destWineBuy.Height  - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
            this.destWoodCopperIcon   = new Rectangle(destWoodBuy.Left - GUI.Current.copperIcon.Width - SEPARATION, destWoodBuy.Y + (destWoodBuy.Height  - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
            this.destStoneCopperIcon  = new Rectangle(destStoneBuy.Left - GUI.Current.copperIcon.Width - SEPARATION, destStoneBuy.Y + (destStoneBuy.Height  - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
            this.destOreCopperIcon    = new Rectangle(destOreBuy.Left - GUI.Current.copperIcon.Width - SEPARATION, destOreBuy.Y + (destOreBuy.Height  - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
            this.destSwordsCopperIcon = new Rectangle(destSwordsBuy.Left - GUI.Current.copperIcon.Width - SEPARATION, destSwordsBuy.Y + (destSwordsBuy.Height  - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
            this.destArmorCopperIcon  = new Rectangle(destArmorBuy.Left - GUI.Current.copperIcon.Width - SEPARATION, destArmorBuy.Y + (destArmorBuy.Height  - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
            this.destHorsesCopperIcon = new Rectangle(destHorsesBuy.Left - GUI.Current.copperIcon.Width - SEPARATION, destHorsesBuy.Y + (destHorsesBuy.Height  - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);

            // Value boxes start 4 pixels left of their icon and span the full row height. The
            // copper and silver boxes are 20 pixels wide and the gold box is priceWidth, 50
            // pixels.
            this.destWineCopperValue   = new Rectangle(destWineCopperIcon.X - copperWidth - 4, destWine.Y, copperWidth, destWine.Height);
            this.destWoodCopperValue   = new Rectangle(destWoodCopperIcon.X - copperWidth - 4, destWood.Y, copperWidth, destWood.Height);
            this.destStoneCopperValue  = new Rectangle(destStoneCopperIcon.X - copperWidth - 4, destStone.Y, copperWidth, destStone.Height);
            this.destOreCopperValue    = new Rectangle(destOreCopperIcon.X - copperWidth - 4, destOre.Y, copperWidth, destOre.Height);
            this.destSwordsCopperValue = new Rectangle(destSwordsCopperIcon.X - copperWidth - 4, destSwords.Y, copperWidth, destSwords.Height);
            this.destArmorCopperValue  = new Rectangle(destArmorCopperIcon.X - copperWidth - 4, destArmor.Y, copperWidth, destArmor.Height);
            this.destHorsesCopperValue = new Rectangle(destHorsesCopperIcon.X - copperWidth - 4, destHorses.Y, copperWidth, destHorses.Height);

            // Silver icons leave SEPARATION / 2, which is 8 pixels, between themselves and the
            // copper box, half the gap used before the copper icon.
            this.destWineSilverIcon    = new Rectangle(destWineCopperValue.Left   - GUI.Current.copperIcon.Width - SEPARATION / 2, destWineCopperValue.Y + (destWineCopperValue.Height   - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
            this.destWoodSilverIcon    = new Rectangle(destWoodCopperValue.Left   - GUI.Current.copperIcon.Width - SEPARATION / 2, destWoodCopperValue.Y + (destWoodCopperValue.Height   - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
            this.destStoneSilverIcon   = new Rectangle(destStoneCopperValue.Left  - GUI.Current.copperIcon.Width - SEPARATION / 2, destStoneCopperValue.Y + (destStoneCopperValue.Height  - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
            this.destOreSilverIcon     = new Rectangle(destOreCopperValue.Left    - GUI.Current.copperIcon.Width - SEPARATION / 2, destOreCopperValue.Y + (destOreCopperValue.Height    - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
            this.destSwordsSilverIcon  = new Rectangle(destSwordsCopperValue.Left - GUI.Current.copperIcon.Width - SEPARATION / 2, destSwordsCopperValue.Y + (destSwordsCopperValue.Height - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
            this.destArmorSilverIcon   = new Rectangle(destArmorCopperValue.Left  - GUI.Current.copperIcon.Width - SEPARATION / 2, destArmorCopperValue.Y + (destArmorCopperValue.Height  - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
            this.destHorsesSilverIcon  = new Rectangle(destHorsesCopperValue.Left - GUI.Current.copperIcon.Width - SEPARATION / 2, destHorsesCopperValue.Y + (destHorsesCopperValue.Height - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);

            this.destWineSilverValue   = new Rectangle(destWineSilverIcon.X - silverWidth - 4, destWine.Y, silverWidth, destWine.Height);
            this.destWoodSilverValue   = new Rectangle(destWoodSilverIcon.X - silverWidth - 4, destWood.Y, silverWidth, destWood.Height);
            this.destStoneSilverValue  = new Rectangle(destStoneSilverIcon.X - silverWidth - 4, destStone.Y, silverWidth, destStone.Height);
            this.destOreSilverValue    = new Rectangle(destOreSilverIcon.X - silverWidth - 4, destOre.Y, silverWidth, destOre.Height);
            this.destSwordsSilverValue = new Rectangle(destSwordsSilverIcon.X - silverWidth - 4, destSwords.Y, silverWidth, destSwords.Height);
            this.destArmorSilverValue  = new Rectangle(destArmorSilverIcon.X - silverWidth - 4, destArmor.Y, silverWidth, destArmor.Height);
            this.destHorsesSilverValue = new Rectangle(destHorsesSilverIcon.X - silverWidth - 4, destHorses.Y, silverWidth, destHorses.Height);

            // Gold icons leave a literal 8 pixels before the silver box and take their size and
            // vertical centring from goldIcon.
            this.destWineGoldIcon    = new Rectangle(destWineSilverValue.Left   - GUI.Current.goldIcon.Width - 8, destWineSilverValue.Y + (destWineSilverValue.Height   - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
            this.destWoodGoldIcon    = new Rectangle(destWoodSilverValue.Left   - GUI.Current.goldIcon.Width - 8, destWoodSilverValue.Y + (destWoodSilverValue.Height   - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
            this.destStoneGoldIcon   = new Rectangle(destStoneSilverValue.Left  - GUI.Current.goldIcon.Width - 8, destStoneSilverValue.Y + (destStoneSilverValue.Height  - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
            this.destOreGoldIcon     = new Rectangle(destOreSilverValue.Left    - GUI.Current.goldIcon.Width - 8, destOreSilverValue.Y + (destOreSilverValue.Height    - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
            this.destSwordsGoldIcon  = new Rectangle(destSwordsSilverValue.Left - GUI.Current.goldIcon.Width - 8, destSwordsSilverValue.Y + (destSwordsSilverValue.Height - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
            this.destArmorGoldIcon   = new Rectangle(destArmorSilverValue.Left  - GUI.Current.goldIcon.Width - 8, destArmorSilverValue.Y + (destArmorSilverValue.Height  - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
            this.destHorsesGoldIcon  = new Rectangle(destHorsesSilverValue.Left - GUI.Current.goldIcon.Width - 8, destHorsesSilverValue.Y + (destHorsesSilverValue.Height - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);

            // The gold box is the leftmost value box, and both the "Prices" heading and the goods
            // icons are placed relative to it.
            this.destWineGoldValue   = new Rectangle(destWineGoldIcon.X - priceWidth - 4, destWine.Y, priceWidth, destWine.Height);
            this.destWoodGoldValue   = new Rectangle(destWoodGoldIcon.X - priceWidth - 4, destWood.Y, priceWidth, destWood.Height);
            this.destStoneGoldValue  = new Rectangle(destStoneGoldIcon.X - priceWidth - 4, destStone.Y, priceWidth, destStone.Height);
            this.destOreGoldValue    = new Rectangle(destOreGoldIcon.X - priceWidth - 4, destOre.Y, priceWidth, destOre.Height);
            this.destSwordsGoldValue = new Rectangle(destSwordsGoldIcon.X - priceWidth - 4, destSwords.Y, priceWidth, destSwords.Height);
            this.destArmorGoldValue  = new Rectangle(destArmorGoldIcon.X - priceWidth - 4, destArmor.Y, priceWidth, destArmor.Height);
            this.destHorsesGoldValue = new Rectangle(destHorsesGoldIcon.X - priceWidth - 4, destHorses.Y, priceWidth, destHorses.Height);


            // The "Prices" heading takes the gold box's X, so it sits above the leftmost coin
            // column on the same line as the "Goods" heading.
            this.destPrice     = new Rectangle(destWineGoldValue.X, destBody.Y + 8, (int)g.MeasureString(sPrice, GUI.Current.fontSmall).Width + 2, 20);
            // Goods icons sit 4 pixels left of the gold box and are centred on it. Because the row
            // height is pinned to 16, a taller icon gets a negative offset: a 20-pixel icon starts
            // (16 − 20) / 2 = −2, that is 2 pixels above its row.
            this.destWineIcon  = new Rectangle(destWineGoldValue.Left  - GUI.Current.bitmapWineIcon.Width  - 4, destWineGoldValue.Y  + (destWineGoldValue.Height  - GUI.Current.bitmapWineIcon.Height)  / 2, GUI.Current.bitmapWineIcon.Width, GUI.Current.bitmapWineIcon.Height);
            this.destWoodIcon  = new Rectangle(destWoodGoldValue.Left  - GUI.Current.bitmapWoodIcon.Width  - 4, destWoodGoldValue.Y  + (destWoodGoldValue.Height  - GUI.Current.bitmapWoodIcon.Height)  / 2, GUI.Current.bitmapWoodIcon.Width, GUI.Current.bitmapWoodIcon.Height);
            this.destStoneIcon = new Rectangle(destStoneGoldValue.Left - GUI.Current.bitmapStoneIcon.Width - 4, destStoneGoldValue.Y + (destStoneGoldValue.Height - GUI.Current.bitmapStoneIcon.Height) / 2, GUI.Current.bitmapStoneIcon.Width, GUI.Current.bitmapStoneIcon.Height);
            this.destOreIcon   = new Rectangle(destOreGoldValue.Left   - GUI.Current.bitmapOreIcon.Width   - 4, destOreGoldValue.Y   + (destOreGoldValue.Height   - GUI.Current.bitmapOreIcon.Height)   / 2, GUI.Current.bitmapOreIcon.Width, GUI.Current.bitmapOreIcon.Height);
            this.destSwordsIcon = new Rectangle(destSwordsGoldValue.Left - GUI.Current.bitmapSwordsIcon.Width - 4, destSwordsGoldValue.Y + (destSwordsGoldValue.Height - GUI.Current.bitmapSwordsIcon.Height) / 2, GUI.Current.bitmapSwordsIcon.Width, GUI.Current.bitmapSwordsIcon.Height);
            this.destArmorIcon  = new Rectangle(destArmorGoldValue.Left  - GUI.Current.bitmapArmorIcon.Width  - 4, destArmorGoldValue.Y  + (destArmorGoldValue.Height  - GUI.Current.bitmapArmorIcon.Height)  / 2, GUI.Current.bitmapArmorIcon.Width, GUI.Current.bitmapArmorIcon.Height);
            this.destHorsesIcon  = new Rectangle(destHorsesGoldValue.Left  - GUI.Current.bitmapHorsesIcon.Width  - 4, destHorsesGoldValue.Y  + (destHorsesGoldValue.Height  - GUI.Current.bitmapHorsesIcon.Height)  / 2, GUI.Current.bitmapHorsesIcon.Width, GUI.Current.bitmapHorsesIcon.Height);
            // Only the measuring objects are released. The rectangles are plain values and stay
            // valid after Init returns.
            g.Dispose();
            bitmap.Dispose();
        }


        // Methods

        // Draw with the given Graphics object
        public override void Draw(Graphics g)
        {
            // Erase out old image
            using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
                g.FillRectangle(brush, destArea);
            // The texture fill repaints the whole window area first, so nothing from the previous
            // frame shows through. Every later image and string is layered on top in order, so
            // later draws cover earlier ones where they overlap.
            g.DrawRectangle(Pens.Black, destArea);

            // Draw Title and close
            g.DrawImage(GUI.Current.bitmapTitle, destTitle);
            g.DrawRectangle(Pens.Black, destBody);
            
            // closeOver, maintained by TTW_MouseMoveEvent, selects the highlighted close image.
            // Hover appearance changes only through this flag and buttonOver.
            if (closeOver) 
            {
                g.DrawImage(GUI.Current.bitmapCloseOver, destClose);
            }
            else
            {
                g.DrawImage(GUI.Current.bitmapClose, destClose);
            }
            g.DrawRectangle(Pens.Black, destTitle);

            // Draw buy and sell buttons
            for (int i = 0; i < 7; i++)
            {
                // DestBuySell and buttonOver share the same indices, with column 1 as sell and
                // column 0 as buy, so a flag and a rectangle with the same index always describe
                // the same button. DestBuySell builds a fresh array on each access, four times per
                // iteration here.
                if (buttonOver[i, 1])
                {
                    g.DrawImage(GUI.Current.bitmapSellOver, this.DestBuySell[i, 1]);
                }
                else
                {
                    g.DrawImage(GUI.Current.bitmapSell, this.DestBuySell[i, 1]);
                }
                g.DrawRectangle(Pens.Black, this.DestBuySell[i, 1]);

                if (buttonOver[i, 0])
                {
                    g.DrawImage(GUI.Current.bitmapBuyOver, this.DestBuySell[i, 0]);
                }
                else
                {
                    g.DrawImage(GUI.Current.bitmapBuy, this.DestBuySell[i, 0]);
                }
                g.DrawRectangle(Pens.Black, this.DestBuySell[i, 0]);

            }

            // Colour keying makes transparent every pixel whose red, green and blue values all
            // fall between the two given colours, so the coin and goods icons show the window
            // background around their shapes. The same ImageAttributes serves every icon below and
            // is disposed after the goods icons.
            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.SetColorKey(Color.FromArgb(150, 110, 60), Color.FromArgb(155, 114, 66));


            // Draw IconValues
            g.DrawImage(GUI.Current.copperIcon, destWineCopperIcon,  0, 0, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.copperIcon, destWoodCopperIcon,  0, 0, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.copperIcon, destStoneCopperIcon, 0, 0, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.copperIcon, destOreCopperIcon,   0, 0, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.copperIcon, destSwordsCopperIcon,  0, 0, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.copperIcon, destArmorCopperIcon, 0, 0, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.copperIcon, destHorsesCopperIcon, 0, 0, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            // Value boxes
            g.DrawImage(GUI.Current.bitmapValues, destWineCopperValue);
            g.DrawImage(GUI.Current.bitmapValues, destWoodCopperValue);
            g.DrawImage(GUI.Current.bitmapValues, destStoneCopperValue);
            g.DrawImage(GUI.Current.bitmapValues, destOreCopperValue);
            g.DrawImage(GUI.Current.bitmapValues, destSwordsCopperValue);
            g.DrawImage(GUI.Current.bitmapValues, destArmorCopperValue);
            g.DrawImage(GUI.Current.bitmapValues, destHorsesCopperValue);
            // borders
            g.DrawRectangle(Pens.Black, destWineCopperValue);
            g.DrawRectangle(Pens.Black, destWoodCopperValue);
            g.DrawRectangle(Pens.Black, destStoneCopperValue);
            g.DrawRectangle(Pens.Black, destOreCopperValue);
            g.DrawRectangle(Pens.Black, destSwordsCopperValue);
            g.DrawRectangle(Pens.Black, destArmorCopperValue);
            g.DrawRectangle(Pens.Black, destHorsesCopperValue);
            // Icon
            g.DrawImage(GUI.Current.silverIcon, destWineSilverIcon,    0, 0, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.silverIcon, destWoodSilverIcon,    0, 0, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.silverIcon, destStoneSilverIcon,   0, 0, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.silverIcon, destOreSilverIcon,     0, 0, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.silverIcon, destSwordsSilverIcon,  0, 0, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.silverIcon, destArmorSilverIcon,   0, 0, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.silverIcon, destHorsesSilverIcon, 0, 0, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            // Values
            g.DrawImage(GUI.Current.bitmapValues, destWineSilverValue);
            g.DrawImage(GUI.Current.bitmapValues, destWoodSilverValue);
            g.DrawImage(GUI.Current.bitmapValues, destStoneSilverValue);
            g.DrawImage(GUI.Current.bitmapValues, destOreSilverValue);
            g.DrawImage(GUI.Current.bitmapValues, destSwordsSilverValue);
            g.DrawImage(GUI.Current.bitmapValues, destArmorSilverValue);
            g.DrawImage(GUI.Current.bitmapValues, destHorsesSilverValue);
            // Borders
            g.DrawRectangle(Pens.Black, destWineSilverValue);
            g.DrawRectangle(Pens.Black, destWoodSilverValue);
            g.DrawRectangle(Pens.Black, destStoneSilverValue);
            g.DrawRectangle(Pens.Black, destOreSilverValue);
            g.DrawRectangle(Pens.Black, destSwordsSilverValue);
            g.DrawRectangle(Pens.Black, destArmorSilverValue);
            g.DrawRectangle(Pens.Black, destHorsesSilverValue);
            // Icons
            g.DrawImage(GUI.Current.goldIcon, destWineGoldIcon,    0, 0, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.goldIcon, destWoodGoldIcon,    0, 0, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.goldIcon, destStoneGoldIcon,   0, 0, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.goldIcon, destOreGoldIcon,     0, 0, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.goldIcon, destSwordsGoldIcon,  0, 0, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.goldIcon, destArmorGoldIcon,   0, 0, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.goldIcon, destHorsesGoldIcon, 0, 0, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            // Values
            g.DrawImage(GUI.Current.bitmapValues, destWineGoldValue);
            g.DrawImage(GUI.Current.bitmapValues, destWoodGoldValue);
            g.DrawImage(GUI.Current.bitmapValues, destStoneGoldValue);
            g.DrawImage(GUI.Current.bitmapValues, destOreGoldValue);
            g.DrawImage(GUI.Current.bitmapValues, destSwordsGoldValue);
            g.DrawImage(GUI.Current.bitmapValues, destArmorGoldValue);
            g.DrawImage(GUI.Current.bitmapValues, destHorsesGoldValue);
            // Borders
            g.DrawRectangle(Pens.Black, destWineGoldValue);
            g.DrawRectangle(Pens.Black, destWoodGoldValue);
            g.DrawRectangle(Pens.Black, destStoneGoldValue);
            g.DrawRectangle(Pens.Black, destOreGoldValue);
            g.DrawRectangle(Pens.Black, destSwordsGoldValue);
            g.DrawRectangle(Pens.Black, destArmorGoldValue);
            g.DrawRectangle(Pens.Black, destHorsesGoldValue);
            //Draw the GoodsIcons
            imageAttributes.SetColorKey(Color.FromArgb(150, 110, 60), Color.FromArgb(155, 114, 66));
            // Goods icons are drawn at their natural size into rectangles of that same size, so no
            // scaling occurs. Only their position depends on the fixed 16-pixel row height.
            g.DrawImage(GUI.Current.bitmapWineIcon, destWineIcon, 0, 0, GUI.Current.bitmapWineIcon.Width, GUI.Current.bitmapWineIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.bitmapWoodIcon, destWoodIcon, 0, 0, GUI.Current.bitmapWoodIcon.Width, GUI.Current.bitmapWoodIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.bitmapStoneIcon, destStoneIcon, 0, 0, GUI.Current.bitmapStoneIcon.Width, GUI.Current.bitmapStoneIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.bitmapOreIcon, destOreIcon, 0, 0, GUI.Current.bitmapOreIcon.Width, GUI.Current.bitmapOreIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.bitmapSwordsIcon, destSwordsIcon, 0, 0, GUI.Current.bitmapSwordsIcon.Width, GUI.Current.bitmapSwordsIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.bitmapArmorIcon, destArmorIcon, 0, 0, GUI.Current.bitmapArmorIcon.Width, GUI.Current.bitmapArmorIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            g.DrawImage(GUI.Current.bitmapHorsesIcon, destHorsesIcon, 0, 0, GUI.Current.bitmapHorsesIcon.Width, GUI.Current.bitmapHorsesIcon.Height, GraphicsUnit.Pixel, imageAttributes);
            imageAttributes.Dispose();
            //Strings
            g.DrawString("Market", GUI.Current.fontTitles, Brushes.Black, destTitle);
            //Items
            g.DrawString(sGoods,   GUI.Current.fontSmall, Brushes.Black, destGoods);
            // Labels are drawn into the rectangles Init sized from these same strings, so each
            // text fits its own measured width plus 2 pixels.
            g.DrawString(sPrice,   GUI.Current.fontSmall, Brushes.Black, destPrice);
            g.DrawString(sWood,    GUI.Current.fontSmall, Brushes.Black, destWood);
            g.DrawString(sStone,   GUI.Current.fontSmall, Brushes.Black, destStone);
            g.DrawString(sOre,     GUI.Current.fontSmall, Brushes.Black, destOre);
            g.DrawString(sWine,    GUI.Current.fontSmall, Brushes.Black, destWine);
            g.DrawString(sSwords,    GUI.Current.fontSmall, Brushes.Black, destSwords);
            g.DrawString(sArmor,   GUI.Current.fontSmall, Brushes.Black, destArmor);
            g.DrawString(sHorses, GUI.Current.fontSmall, Brushes.Black, destHorses);
            //Prices
            g.DrawString(WinePrice.GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destWineGoldValue.Right - (int)g.MeasureString(WinePrice.GoldenCoins.ToString(), GUI.Current.fontDigits).Width, destWineGoldValue.Y, destWineGoldValue.Width, destWineGoldValue.Height));
            g.DrawString(WinePrice.SilverCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destWineSilverValue.Right - (int)g.MeasureString(WinePrice.SilverCoins.ToString(), GUI.Current.fontDigits).Width, destWineSilverValue.Y, destWineSilverValue.Width, destWineSilverValue.Height));
            g.DrawString(WinePrice.CopperCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destWineCopperValue.Right - (int)g.MeasureString(WinePrice.CopperCoins.ToString(), GUI.Current.fontDigits).Width, destWineCopperValue.Y, destWineCopperValue.Width, destWineCopperValue.Height));

            // Every good repeats the same three lines for gold, silver and copper. A new good
            // needs all three, plus its label, icon and the rectangles Init builds.
            g.DrawString(WoodPrice.GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destWoodGoldValue.Right - (int)g.MeasureString(WoodPrice.GoldenCoins.ToString(), GUI.Current.fontDigits).Width, destWoodGoldValue.Y, destWoodGoldValue.Width, destWoodGoldValue.Height));
            g.DrawString(WoodPrice.SilverCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destWoodSilverValue.Right - (int)g.MeasureString(WoodPrice.SilverCoins.ToString(), GUI.Current.fontDigits).Width, destWoodSilverValue.Y, destWoodSilverValue.Width, destWoodSilverValue.Height));
            g.DrawString(WoodPrice.CopperCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destWoodCopperValue.Right - (int)g.MeasureString(WoodPrice.CopperCoins.ToString(), GUI.Current.fontDigits).Width, destWoodCopperValue.Y, destWoodCopperValue.Width, destWoodCopperValue.Height));

            g.DrawString(StonePrice.GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destStoneGoldValue.Right - (int)g.MeasureString(StonePrice.GoldenCoins.ToString(), GUI.Current.fontDigits).Width, destStoneGoldValue.Y, destStoneGoldValue.Width, destStoneGoldValue.Height));
            g.DrawString(StonePrice.SilverCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destStoneSilverValue.Right - (int)g.MeasureString(StonePrice.SilverCoins.ToString(), GUI.Current.fontDigits).Width, destStoneSilverValue.Y, destStoneSilverValue.Width, destStoneSilverValue.Height));
            g.DrawString(StonePrice.CopperCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destStoneCopperValue.Right - (int)g.MeasureString(StonePrice.CopperCoins.ToString(), GUI.Current.fontDigits).Width, destStoneCopperValue.Y, destStoneCopperValue.Width, destStoneCopperValue.Height));

            g.DrawString(OrePrice.GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destOreGoldValue.Right - (int)g.MeasureString(OrePrice.GoldenCoins.ToString(), GUI.Current.fontDigits).Width, destOreGoldValue.Y, destOreGoldValue.Width, destOreGoldValue.Height));
            g.DrawString(OrePrice.SilverCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destOreSilverValue.Right - (int)g.MeasureString(OrePrice.SilverCoins.ToString(), GUI.Current.fontDigits).Width, destOreSilverValue.Y, destOreSilverValue.Width, destOreSilverValue.Height));
            g.DrawString(OrePrice.CopperCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destOreCopperValue.Right - (int)g.MeasureString(OrePrice.CopperCoins.ToString(), GUI.Current.fontDigits).Width, destOreCopperValue.Y, destOreCopperValue.Width, destOreCopperValue.Height));

            g.DrawString(SwordsPrice.GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destSwordsGoldValue.Right - (int)g.MeasureString(SwordsPrice.GoldenCoins.ToString(), GUI.Current.fontDigits).Width, destSwordsGoldValue.Y, destSwordsGoldValue.Width, destSwordsGoldValue.Height));
            g.DrawString(SwordsPrice.SilverCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destSwordsSilverValue.Right - (int)g.MeasureString(SwordsPrice.SilverCoins.ToString(), GUI.Current.fontDigits).Width, destSwordsSilverValue.Y, destSwordsSilverValue.Width, destSwordsSilverValue.Height));
            g.DrawString(SwordsPrice.CopperCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destSwordsCopperValue.Right - (int)g.MeasureString(SwordsPrice.CopperCoins.ToString(), GUI.Current.fontDigits).Width, destSwordsCopperValue.Y, destSwordsCopperValue.Width, destSwordsCopperValue.Height));

            g.DrawString(ArmorPrice.GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destArmorGoldValue.Right - (int)g.MeasureString(ArmorPrice.GoldenCoins.ToString(), GUI.Current.fontDigits).Width, destArmorGoldValue.Y, destArmorGoldValue.Width, destArmorGoldValue.Height));
            g.DrawString(ArmorPrice.SilverCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destArmorSilverValue.Right - (int)g.MeasureString(ArmorPrice.SilverCoins.ToString(), GUI.Current.fontDigits).Width, destArmorSilverValue.Y, destArmorSilverValue.Width, destArmorSilverValue.Height));
            g.DrawString(ArmorPrice.CopperCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destArmorCopperValue.Right - (int)g.MeasureString(ArmorPrice.CopperCoins.ToString(), GUI.Current.fontDigits).Width, destArmorCopperValue.Y, destArmorCopperValue.Width, destArmorCopperValue.Height));

            g.DrawString(HorsesPrice.GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destHorsesGoldValue.Right - (int)g.MeasureString(HorsesPrice.GoldenCoins.ToString(), GUI.Current.fontDigits).Width, destHorsesGoldValue.Y, destHorsesGoldValue.Width, destHorsesGoldValue.Height));
            g.DrawString(HorsesPrice.SilverCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destHorsesSilverValue.Right - (int)g.MeasureString(HorsesPrice.SilverCoins.ToString(), GUI.Current.fontDigits).Width, destHorsesSilverValue.Y, destHorsesSilverValue.Width, destHorsesSilverValue.Height));
            g.DrawString(HorsesPrice.CopperCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destHorsesCopperValue.Right - (int)g.MeasureString(HorsesPrice.CopperCoins.ToString(), GUI.Current.fontDigits).Width, destHorsesCopperValue.Y, destHorsesCopperValue.Width, destHorsesCopperValue.Height));
        }

        /// <summary>
        /// Closing runs through the event instead of doing the work here. TTW_TTCloseEvent,
        /// subscribed in the constructor, unhooks the form handlers and repaints, and any outside
        /// subscribers to TTCloseEvent are notified as well.
        /// </summary>
        public override void Close()
        {
            this.OnTTCloseEvent(EventArgs.Empty);
        }
        


        /// <summary>
        /// Changing the location rebuilds every rectangle through Init. Nothing is repainted here,
        /// so neither the old nor the new area is redrawn by this setter.
        /// </summary>
        public Point  Location
        {
            get
            {
                return this.location;
            }
            set
            {
                this.location = value;
                this.Init();
            }
        }
        /// <summary>
        /// Returns the frame only. The black border pen draws one pixel past its right and bottom
        /// edges, which is why the close handler repaints a rectangle 2 pixels larger.
        /// </summary>
        public override Rectangle DestArea
        {
            get
            {
                return this.destArea;
            }
        }
        /// <summary>
        /// Returns a new 8 by 2 copy laid out for MouseMoveEventHandler. Row 0 holds the close
        /// flag, with column 1 always false, and rows 1 to 7 mirror buttonOver rows 0 to 6. The
        /// one-row shift matches the hundreds digit of the hover codes, where 0 means close and 1
        /// to 7 a goods row. Writing into the returned array changes nothing in the window.
        /// </summary>
        public bool[,] Over 
        {
            get 
            {
                bool[,] over = new bool[8, 2];
                over[0, 0] = this.closeOver;
                over[0, 1] = false;
                over[1, 0] = buttonOver[0, 0];
                over[1, 1] = buttonOver[0, 1];
                over[2, 0] = buttonOver[1, 0];
                over[2, 1] = buttonOver[1, 1];
                over[3, 0] = buttonOver[2, 0];
                over[3, 1] = buttonOver[2, 1];
                over[4, 0] = buttonOver[3, 0];
                over[4, 1] = buttonOver[3, 1];
                over[5, 0] = buttonOver[4, 0];
                over[5, 1] = buttonOver[4, 1];
                over[6, 0] = buttonOver[5, 0];
                over[6, 1] = buttonOver[5, 1];
                over[7, 0] = buttonOver[6, 0];
                over[7, 1] = buttonOver[6, 1];
                return over;
            }
        }
        public Rectangle DestClose
        {
            get 
            {
                return this.destClose;
            }
        }
        /// <summary>
        /// Collects the buy and sell rectangles into a new 7 by 2 array, with column 0 buy and
        /// column 1 sell. Because the fields are copied on every access, the array always reflects
        /// the latest Init. Its row order must match the good names in ClickEventHandler and the
        /// rows of buttonOver.
        /// </summary>
        public Rectangle[,] DestBuySell
        {
            get 
            {
                Rectangle[,] buy = new Rectangle[7, 2];
                buy[0, 0] = destWineBuy;
                buy[0, 1] = destWineSell;
                buy[1, 0] = destWoodBuy;
                buy[1, 1] = destWoodSell;
                buy[2, 0] = destStoneBuy;
                buy[2, 1] = destStoneSell;
                buy[3, 0] = destOreBuy;
                buy[3, 1] = destOreSell;
                buy[4, 0] = destSwordsBuy;
                buy[4, 1] = destSwordsSell;
                buy[5, 0] = destArmorBuy;
                buy[5, 1] = destArmorSell;
                buy[6, 0] = destHorsesBuy;
                buy[6, 1] = destHorsesSell;
                return buy;
            }
        }

        // TTCloseEvent

        ///<summary>
        ///Event gets raised when the TTWindow is closed.
        ///</summary>
        public event EventHandler TTCloseEvent
        {
            // Each accessor is marked Synchronized, which for an instance member locks on this
            // object, so concurrent subscriptions and removals on this window are serialised. The
            // three other events follow the same pattern.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add 
            {
                this.ttCloseEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove 
            {
                this.ttCloseEvent -= value;
            }
        }

        // BuyClickEvent

        ///<summary>
        ///Event gets raised when the player tries to buy some goods.
        ///</summary>
        public event guiStringHandler BuyClickEvent
        {
            // Subscribers receive the bare name of the good, as passed by ClickEventHandler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.buyClickEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.buyClickEvent -= value;
            }
        }

        // SellClickEvent
        
        ///<summary>
        ///Event gets raised when the player tries to sell some goods.
        ///</summary>
        public event guiStringHandler SellClickEvent
        {
            // Subscribers receive the bare name of the good, just as for BuyClickEvent.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.sellClickEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.sellClickEvent -= value;
            }
        }

        /// MouseMoveEvent
        
        ///<summary>
        ///Event gets raised with the tracked element when the mouse hovers over an element that shows a shade.
        ///</summary>
        public event guiIntHandler MouseMoveEvent
        {
            // Handlers receive the integer hover code described at OnMouseMoveEvent.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.mouseMoveEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.mouseMoveEvent -= value;
            }

        }

        /// <summary>
        /// Raises MouseMoveEvent with a hover code built as row × 100 + column × 10 + state. Row 0
        /// is the close button and rows 1 to 7 are the goods rows; column 0 is buy and 1 is sell;
        /// state 1 means entered and 0 means left. Example: the pointer entering the Stone sell
        /// button gives 3 × 100 + 10 + 1 = 311. Does nothing when no handler is attached.
        /// </summary>
        public void OnMouseMoveEvent(int arg)
        {
            if (this.mouseMoveEvent != null)
            {
                this.mouseMoveEvent(arg);
            }

        }
        // OnTTCloseEvent

        ///<summary>
        ///Raises the OnTTCloseEvent and notifies the possible listeners.
        ///</summary>
        ///<param name="arg">No Arguments</param>
        public void OnTTCloseEvent(EventArgs arg)
        {
            // When nothing is subscribed, closing does nothing at all. That includes the unhooking
            // normally done by TTW_TTCloseEvent.
            if (this.ttCloseEvent != null)
            {
                this.ttCloseEvent(this, arg);
            }
        }

        // OnBuyClickEvent

        ///<summary>
        ///Raises the OnBuyClickEvent and notifies the possible listeners.
        ///</summary>
        ///<param name="arg">The name of the good the player whats to buy.</param>
        public void OnBuyClickEvent(string arg)
        {
            // If a buy/sell dialog is already open, the click only closes it and the event is not
            // raised, so a second click is needed to open a dialog for the newly chosen good. When
            // no handler is subscribed nothing happens at all, even if a dialog is open.
            if (this.buyClickEvent != null)
            {
                if (GUI.Current.BuySell != null) 
                {
                    GUI.Current.BuySell.Close();
                }
                else 
                {
                    this.buyClickEvent(arg);
                }
            }
        }

        // OnSellClickEvent

        ///<summary>
        ///Raises the OnSellClickEvent and notifies the possible listeners.
        ///</summary>
        ///<param name="arg">The name of the good the player whats to sell.</param>
        public void OnSellClickEvent(string arg)
        {
            // Same rule as OnBuyClickEvent: an open dialog is closed instead of a second one being
            // opened.
            if (this.sellClickEvent != null)
            {
                if (GUI.Current.BuySell != null)
                {
                    GUI.Current.BuySell.Close();
                }
                else 
                {
                    this.sellClickEvent(arg);
                }
            }
        }


        // Private Event handlers


        // TTW_TTCloseEvent

        ///<summary>
        ///Handler for receiving TTW_TTCloseEvent and performing the necessary
        ///operations in response.
        ///</summary>
        ///<param name="sender">The object that raised the event.</param>
        ///<param name="e">No Arguments.</param>
        void TTW_TTCloseEvent(object sender, EventArgs e)
        {
            // The repaint rectangle is 2 pixels wider and taller than the frame, so the right and
            // bottom border lines, which fall just outside DestArea, are erased too. It is
            // captured before anything else changes.
            Rectangle redraw = new Rectangle(this.DestArea.X, this.DestArea.Y, this.DestArea.Width + 2, this.DestArea.Height + 2);
            // An open buy/sell dialog is closed through its own close event before this window
            // goes away.
            if (GUI.Current.BuySell != null) 
            {
                GUI.Current.BuySell.OnCloseEvent(EventArgs.Empty);
            }
            // Removing a newly created delegate works because delegates compare equal when they
            // wrap the same method on the same object. Once removed, form mouse events no longer
            // reach this instance.
            Control.FromHandle(GUI.Current.Handle).MouseMove -= new MouseEventHandler(MouseMoveEventHandler);
            Control.FromHandle(GUI.Current.Handle).MouseDown -= new MouseEventHandler(ClickEventHandler);
            // Slot 2 is cleared first, so by the time GUI.Current.Draw repaints the enlarged
            // rectangle the store no longer holds this window there.
            GUI.Current.GuiStore[2] = null;
            GUI.Current.Draw(redraw);
        }


        // TTW_BuyClickEvent

        ///<summary>
        ///Handler for receiving TTW_BuyClickEvent and performing the necessary
        ///operations in response.
        ///</summary>
        ///<param name="arg">The name of the good the player whants to buy.</param>
        void TTW_BuyClickEvent(string arg)
        {
            // Mode 0 asks AddBuySell for the buy side; TTW_SellClickEvent passes 1 for sell. The
            // good's name is passed through unchanged.
            GUI.Current.AddBuySell(arg, 0);
        }


        // TTW_SellClickEvent

        ///<summary>
        ///Handler for receiving TTW_SellClickEvent and performing the necessary
        ///operations in response.
        ///</summary>
        ///<param name="arg">The name of the good the player whants to sell.</param>
        void TTW_SellClickEvent(string arg)
        {

            // Same call as for buying, with mode 1 selecting the sell side.
            GUI.Current.AddBuySell(arg, 1);

        }

        void TTW_MouseMoveEvent(int arg)
        {
            // Decodes the hover code. The hundreds digit picks the close button (0) or goods row 1
            // to 7, the tens digit of the remainder picks buy (0) or sell (anything else), and the
            // units digit turns the flag off (0) or on (1). Tracing 311: 311 / 100 = 3, (311 %
            // 100) / 10 = 1 and 311 % 100 % 10 = 1, so buttonOver[2, 1] becomes true. A hundreds
            // digit above 7 matches no case and is ignored.
            switch (arg / 100)
            {
                case 0: 
                    {
                        // Here only exactly 0 clears the flag; any other code that lands in this
                        // case sets it.
                        if (arg == 0)
                        {
                            this.closeOver = false;
                            // Only the close button's rectangle is repainted, so hovering never
                            // redraws the rest of the window.
                            GUI.Current.Draw(this.destClose);
                        }
                        else 
                        {
                            this.closeOver = true;
                            GUI.Current.Draw(this.destClose);
                        }
                        break;
                    }
                case 1: 
                    {
                        // Code row 1 maps to buttonOver row 0. Goods rows in the code start at 1
                        // because 0 is taken by the close button.
                        if ((arg % 100)/10 == 0)
                        {
                            // A units digit other than 0 or 1 matches neither case and leaves the
                            // flag unchanged.
                            switch (arg % 100 % 10)
                            {
                                case 0: 
                                    {
                                        this.buttonOver[0, 0] = false;
                                        // The flag is updated before the repaint is requested, and
                                        // only the affected button's rectangle is passed.
                                        GUI.Current.Draw(this.DestBuySell[0, 0]);
                                        break;
                                    }
                                case 1:
                                    {
                                        this.buttonOver[0, 0] = true;
                                        GUI.Current.Draw(this.DestBuySell[0, 0]);
                                        break;
                                    }
                            }
                           
                        }
                        else
                        {
                            switch (arg % 100 % 10)
                            {
                                case 0:
                                    {
                                        this.buttonOver[0, 1] = false;
                                        GUI.Current.Draw(this.DestBuySell[0, 1]);
                                        break;
                                    }
                                case 1:
                                    {
                                        this.buttonOver[0, 1] = true;
                                        GUI.Current.Draw(this.DestBuySell[0, 1]);
                                        break;
                                    }
                            }
                        }
                        break;
                    }
                // Codes 2xx belong to Wood, buttonOver row 1.
                case 2:
                    {
                        if ((arg % 100) / 10 == 0)
                        {
                            switch (arg % 100 % 10)
                            {
                                case 0:
                                    {
                                        this.buttonOver[1, 0] = false;
                                        GUI.Current.Draw(this.DestBuySell[1, 0]);
                                        break;
                                    }
                                case 1:
                                    {
                                        this.buttonOver[1, 0] = true;
                                        GUI.Current.Draw(this.DestBuySell[1, 0]);
                                        break;
                                    }
                            }

                        }
                        else
                        {
                            switch (arg % 100 % 10)
                            {
                                case 0:
                                    {
                                        this.buttonOver[1, 1] = false;
                                        GUI.Current.Draw(this.DestBuySell[1, 1]);
                                        break;
                                    }
                                case 1:
                                    {
                                        this.buttonOver[1, 1] = true;
                                        GUI.Current.Draw(this.DestBuySell[1, 1]);
                                        break;
                                    }
                            }
                        }
                        break;
                    }
                // Codes 3xx belong to Stone, buttonOver row 2.
                case 3:
                    {
                        if ((arg % 100) / 10 == 0)
                        {
                            switch (arg % 100 % 10)
                            {
                                case 0:
                                    {
                                        this.buttonOver[2, 0] = false;
                                        GUI.Current.Draw(this.DestBuySell[2, 0]);
                                        break;
                                    }
                                case 1:
                                    {
                                        this.buttonOver[2, 0] = true;
                                        GUI.Current.Draw(this.DestBuySell[2, 0]);
                                        break;
                                    }
                            }

                        }
                        else
                        {
                            switch (arg % 100 % 10)
                            {
                                case 0:
                                    {
                                        this.buttonOver[2, 1] = false;
                                        GUI.Current.Draw(this.DestBuySell[2, 1]);
                                        break;
                                    }
                                case 1:
                                    {
                                        this.buttonOver[2, 1] = true;
                                        GUI.Current.Draw(this.DestBuySell[2, 1]);
                                        break;
                                    }
                            }
                        }
                        break;
                    }
                // Codes 4xx belong to Ore, buttonOver row 3.
                case 4:
                    {
                        if ((arg % 100) / 10 == 0)
                        {
                            switch (arg % 100 % 10)
                            {
                                case 0:
                                    {
                                        this.buttonOver[3, 0] = false;
                                        GUI.Current.Draw(this.DestBuySell[3, 0]);
                                        break;
                                    }
                                case 1:
                                    {
                                        this.buttonOver[3, 0] = true;
                                        GUI.Current.Draw(this.DestBuySell[3, 0]);
                                        break;
                                    }
                            }

                        }
                        else
                        {
                            switch (arg % 100 % 10)
                            {
                                case 0:
                                    {
                                        this.buttonOver[3, 1] = false;
                                        GUI.Current.Draw(this.DestBuySell[3, 1]);
                                        break;
                                    }
                                case 1:
                                    {
                                        this.buttonOver[3, 1] = true;
                                        GUI.Current.Draw(this.DestBuySell[3, 1]);
                                        break;
                                    }
                            }
                        }
                        break;
                    }
                // Codes 5xx belong to Swords, buttonOver row 4.
                case 5:
                    {
                        if ((arg % 100) / 10 == 0)
                        {
                            switch (arg % 100 % 10)
                            {
                                case 0:
                                    {
                                        this.buttonOver[4, 0] = false;
                                        GUI.Current.Draw(this.DestBuySell[4, 0]);
                                        break;
                                    }
                                case 1:
                                    {
                                        this.buttonOver[4, 0] = true;
                                        GUI.Current.Draw(this.DestBuySell[4, 0]);
                                        break;
                                    }
                            }

                        }
                        else
                        {
                            switch (arg % 100 % 10)
                            {
                                case 0:
                                    {
                                        this.buttonOver[4, 1] = false;
                                        GUI.Current.Draw(this.DestBuySell[4, 1]);
                                        break;
                                    }
                                case 1:
                                    {
                                        this.buttonOver[4, 1] = true;
                                        GUI.Current.Draw(this.DestBuySell[4, 1]);
                                        break;
                                    }
                            }
                        }
                        break;
                    }
                // Codes 6xx belong to Armor, buttonOver row 5.
                case 6:
                    {
                        if ((arg % 100) / 10 == 0)
                        {
                            switch (arg % 100 % 10)
                            {
                                case 0:
                                    {
                                        this.buttonOver[5, 0] = false;
                                        GUI.Current.Draw(this.DestBuySell[5, 0]);
                                        break;
                                    }
                                case 1:
                                    {
                                        this.buttonOver[5, 0] = true;
                                        GUI.Current.Draw(this.DestBuySell[5, 0]);
                                        break;
                                    }
                            }

                        }
                        else
                        {
                            switch (arg % 100 % 10)
                            {
                                case 0:
                                    {
                                        this.buttonOver[5, 1] = false;
                                        GUI.Current.Draw(this.DestBuySell[5, 1]);
                                        break;
                                    }
                                case 1:
                                    {
                                        this.buttonOver[5, 1] = true;
                                        GUI.Current.Draw(this.DestBuySell[5, 1]);
                                        break;
                                    }
                            }
                        }
                        break;
                    }
                // Codes 7xx belong to Horses, buttonOver row 6, the last goods row.
                case 7:
                    {
                        if ((arg % 100) / 10 == 0)
                        {
                            switch (arg % 100 % 10)
                            {
                                case 0:
                                    {
                                        this.buttonOver[6, 0] = false;
                                        GUI.Current.Draw(this.DestBuySell[6, 0]);
                                        break;
                                    }
                                case 1:
                                    {
                                        this.buttonOver[6, 0] = true;
                                        GUI.Current.Draw(this.DestBuySell[6, 0]);
                                        break;
                                    }
                            }

                        }
                        else
                        {
                            switch (arg % 100 % 10)
                            {
                                case 0:
                                    {
                                        this.buttonOver[6, 1] = false;
                                        GUI.Current.Draw(this.DestBuySell[6, 1]);
                                        break;
                                    }
                                case 1:
                                    {
                                        this.buttonOver[6, 1] = true;
                                        GUI.Current.Draw(this.DestBuySell[6, 1]);
                                        break;
                                    }
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Event handler to treat any clicks on Dialog Elements.
        /// </summary>
        /// <param name="sender">The object that raised the event. In this case it is the parent Windows Form.</param>
        /// <param name="args">The MouseEvent triggered by the click. With all coordinates and modifier keys.</param>
        public void ClickEventHandler(object sender, MouseEventArgs args)
        {
            // Fires for any mouse button pressed anywhere on the host form, since the button is
            // not checked. The close button is tested first and the handler returns at once, so a
            // click there never reaches the goods buttons. A click that hits no rectangle does
            // nothing here.
            if (this.destClose.Contains(new Point(args.X, args.Y)))
            {
                AudioEngine.Play("Click");
                // OnTTCloseEvent runs TTW_TTCloseEvent, which detaches this handler from the form.
                // Returning right after keeps the loop below from testing the rectangles of a
                // window that is closing.
                this.OnTTCloseEvent(EventArgs.Empty);
                return;
            }
            
            // Rows are tested in DestBuySell order and the first hit returns, so a click raises at
            // most one buy or sell event.
            for (int i = 0; i < 7; i++)
            {
                 // Buy is tested before sell in each row, though the two buttons never overlap
                 // because they sit 4 pixels apart.
                 if (DestBuySell[i,0].Contains(new Point(args.X,args.Y)))
                 {
                     switch (i)
                     {
                         case 0: 
                             {
                                 AudioEngine.Play("Click");
                                 // The names passed are the bare good names that match the price
                                 // keys, not the padded label constants. sWine and sOre carry no
                                 // padding, so those two constants are used directly.
                                 this.OnBuyClickEvent(sWine);
                                 return;
                             }
                         case 1:
                             {
                                 AudioEngine.Play("Click");
                                 this.OnBuyClickEvent("Wood");
                                 return;
                             }
                         case 2:
                             {
                                 AudioEngine.Play("Click");
                                 this.OnBuyClickEvent("Stone");
                                 return;
                             }
                         case 3:
                             {
                                 AudioEngine.Play("Click");
                                 this.OnBuyClickEvent(sOre);
                                 return;
                             }
                         case 4:
                             {
                                 AudioEngine.Play("Click");
                                 this.OnBuyClickEvent("Swords");
                                 return;
                             }
                         case 5:
                             {
                                 AudioEngine.Play("Click");
                                 this.OnBuyClickEvent("Armor");
                                 return;
                             }
                         case 6:
                             {
                                 AudioEngine.Play("Click");
                                 this.OnBuyClickEvent("Horses");
                                 return;
                             }
                     }
                 }
                 // The sell names mirror the buy list row for row. Changing the row order means
                 // changing both switches, DestBuySell and buttonOver together.
                 if (DestBuySell[i, 1].Contains(new Point(args.X, args.Y)))
                 {
                     switch (i)
                     {
                         case 0: 
                             {
                                 AudioEngine.Play("Click");
                                 this.OnSellClickEvent(sWine);
                                 return;
                             }
                         case 1: 
                             {
                                 AudioEngine.Play("Click");
                                 this.OnSellClickEvent("Wood");
                                 return;
                             }
                         case 2: 
                             {
                                 AudioEngine.Play("Click");
                                 this.OnSellClickEvent("Stone");
                                 return;
                             }
                         case 3: 
                             {
                                 AudioEngine.Play("Click");
                                 this.OnSellClickEvent(sOre);
                                 return;
                             }
                         case 4: 
                             {
                                 AudioEngine.Play("Click");
                                 this.OnSellClickEvent("Swords");
                                 return;
                             }
                         case 5: 
                             {
                                 AudioEngine.Play("Click");
                                 this.OnSellClickEvent("Armor");
                                 return;
                             }
                         case 6: 
                             {
                                 AudioEngine.Play("Click");
                                 this.OnSellClickEvent("Horses");
                                 return;
                             }
                     }
                 }
                  
            }
        }

        // MouseMoveEventHandler

        ///<summary>
        ///MousMoveEventHandler to handle the onMouseMoveEvent in TTW allowing the interaction with the Dialog.
        ///</summary>
        ///<param name="sender">The object that sent the Event, the Parent Form.</param>
        ///<param name="e">A MouseEventArgs instance containing the location of the mous cursor and modifier keys.</param>
        public void MouseMoveEventHandler(object sender, MouseEventArgs e)
        {
            // Hover handling is edge-triggered: an event is raised only when the pointer's
            // containment differs from the stored flag, so moving within a button or outside all
            // buttons raises nothing and causes no repaint. Example: entering Wood's buy button
            // while its flag is false raises (1 + 1) × 100 + 1 = 201, and leaving it later raises
            // 200.
            for (int i = 0; i < 7; i++)
            {
                if (DestBuySell[i, 0].Contains(e.X, e.Y))
                {
                    // Over is shifted down one row relative to DestBuySell, so row i + 1 here is
                    // goods row i.
                    if (!this.Over[i+1, 0])
                    {
                        this.OnMouseMoveEvent(((i + 1) * 100) + 1);
                    }
                }
                else if (this.Over[i+1,0])
                {
                    this.OnMouseMoveEvent((i+1) * 100);
                }
                // Sell codes add 10, so the tens digit marks the sell column when
                // TTW_MouseMoveEvent decodes them.
                if (DestBuySell[i, 1].Contains(e.X, e.Y))
                {
                    if (!this.Over[i+1, 1])
                    {
                        this.OnMouseMoveEvent(((i + 1) * 100) + 10 + 1);
                    }
                }
                else if (this.Over[i+1, 1])
                {
                    this.OnMouseMoveEvent(((i + 1) * 100) + 10);
                }

            }
            // The close button is checked after the goods rows, with code 1 for entering and 0 for
            // leaving. If the pointer jumps straight from a button to the close button, one move
            // raises both the leave and the enter event.
            if (destClose.Contains(e.X, e.Y))
            {
                if (!this.Over[0,0])
                {
                    this.OnMouseMoveEvent(1);
                }
            }
            else if (this.Over[0,0])
            {
                this.OnMouseMoveEvent(0);
            }
        }

    }
}

/*
 * Keeps a single GUI object for the game window. It loads every image and font from the data
 * folders, holds up to four open windows in a four-slot store plus one message window, and
 * repaints all of them into an off-screen bitmap before copying that bitmap to the window. Create
 * must run once with a Windows Forms control handle before Current returns anything; the
 * constructor loads the assets and hooks the control's key presses. Each Add method closes the
 * windows that would clash with the new one, puts the new window in its slot at a fixed or
 * computed position, and calls Draw. Typed properties read the slots back by type, and the key
 * handler uses them to route Enter, Escape and single-letter shortcuts.
 */
using System;
using System.Drawing;
using System.Threading;

namespace ELBEFEN
{
    /// <summary>
    /// Slot use in guiStore: 0 holds the Hud or MainMenu; 1 holds Menu, TaxesW, WarehouseW, BuildW
    /// or AlterplanW; 2 holds CreditsW, NewGameW, LoadMainW, NameDialog, SaveW, LoadW or TTW; 3
    /// holds BuySellW or AmountW. Opening a window into a slot displaces whatever was there before.
    /// </summary>
    public class GUI
    {
        /// <summary>
        /// Slots of the gui store.
        /// </summary>
        public enum GUIWindows
        {
            /// <summary>
            /// These values match the guiStore indices read by the Menu property (1) and the Save
            /// property (2).
            /// </summary>
            Menu = 1,
            Save = 2
        }

        /// <summary>
        /// Every asset path is relative, so Image.FromFile in Init resolves it against the
        /// process's current directory. Each constant is loaded into the public image field of
        /// matching name.
        /// </summary>
        private const string texBackgroundPlan = "data/background/plan.jpg";

        private const string texBackgroundWaterMill = "data/background/watermill.jpg";
        private const string texBackgroundWindMill = "data/background/windmill.jpg";
        private const string texBackgroundBakery = "data/background/bakery.jpg";
        private const string texBackgroundMine = "data/background/mine.jpg";
        private const string texBackgroundQuarry = "data/background/quarry.jpg";
        private const string texBackgroundSawmill = "data/background/sawmill.jpg";
        private const string texBackgroundWinePress = "data/background/winepress.jpg";
        private const string texBackgroundForge = "data/background/forge.jpg";
        private const string texBackgroundHorseFarm = "data/background/horsefarm.jpg";

        private const string texClose = "data/gui/close.bmp";
        private const string texCloseOver = "data/gui/close_over.bmp";
        private const string texTitle = "data/gui/title.bmp";
        private const string texValues = "data/gui/values.bmp";
        private const string texValuesOver = "data/gui/values_over.bmp";
        private const string texMessageClose = "data/Message/close.bmp";
        private const string texMessageCloseOver = "data/Message/close_over.bmp";
        private const string texMessageStory = "data/Message/story.bmp";
        private const string texF = "data/Message/texF.bmp";
        private const string texWarehouseButton = "data/gui/warehouse_button.bmp";
        private const string texWarehouseButtonOver = "data/gui/warehouse_button_over.bmp";
        private const string texClearIcon = "data/HUD/clearIcon.bmp";
        private const string texSnowingIcon = "data/HUD/snowingIcon.bmp";
        private const string texStormingIcon = "data/HUD/stormingIcon.bmp";

        private const string texL = "data/Message/texL.bmp";
        private const string texT = "data/Message/texT.bmp";
        private const string texMT = "data/Message/texMT.bmp";
        private const string texMB = "data/Message/texMB.bmp";
        private const string texML = "data/Message/texML.bmp";
        private const string texMR = "data/Message/texMR.bmp";
        private const string texR = "data/Message/texR.bmp";
        private const string texB = "data/Message/texB.bmp";
        private const string texListIcon = "data/Message/listIcon.bmp";
        private const string texGoldIcon = "data/HUD/goldIcon.bmp";
        private const string texSilverIcon = "data/HUD/silverIcon.bmp";
        private const string texCopperIcon = "data/HUD/copperIcon.bmp";

        private const string texBuy = "data/Economics/buy.bmp";
        private const string texBuyOver = "data/Economics/buy_over.bmp";
        private const string texSell = "data/Economics/sell.bmp";
        private const string texSellOver = "data/Economics/sell_over.bmp";
        private const string texTT = "data/Economics/tt_button.bmp";
        private const string texTTOver = "data/Economics/tt_button_over.bmp";
        private const string texBuySellButton = "data/gui/buysell_button.bmp";
        private const string texBuySellButtonOver = "data/gui/buysell_button_over.bmp";
        private const string texBuySellReset = "data/gui/buysell_reset.bmp";
        private const string texBuySellResetOver = "data/gui/buysell_reset_over.bmp";
        private const string texWineIcon = "data/Economics/wine.bmp";
        private const string texWoodIcon = "data/Economics/wood.bmp";
        private const string texStoneIcon = "data/Economics/stone.bmp";
        private const string texOreIcon = "data/Economics/ore.bmp";
        private const string texSwordsIcon = "data/Economics/swords.bmp";
        private const string texArmorIcon = "data/Economics/armor.bmp";
        private const string texHorsesIcon = "data/Economics/horses.bmp";

        private const string texAutumnHarvesting = "data/AlterPlan/autumnHarvesting.bmp";
        private const string texAutumnPlanting = "data/AlterPlan/autumnPlanting.bmp";
        private const string texNone = "data/AlterPlan/none.bmp";
        private const string texSpringHarvesting = "data/AlterPlan/springHarvesting.bmp";
        private const string texSpringPlanting = "data/AlterPlan/springPlanting.bmp";
        private const string texAutumnHarvestingOver = "data/AlterPlan/autumnHarvesting_over.bmp";
        private const string texAutumnPlantingOver = "data/AlterPlan/autumnPlanting_over.bmp";
        private const string texNoneOver = "data/AlterPlan/none_over.bmp";
        private const string texSpringHarvestingOver = "data/AlterPlan/springHarvesting_over.bmp";
        private const string texSpringPlantingOver = "data/AlterPlan/springPlanting_over.bmp";
        private const string texEdge = "data/AlterPlan/edge.bmp";
        private const string texFrance = "data/AlterPlan/france.bmp";
        private const string texPlan = "data/AlterPlan/plan.bmp";
        private const string texAutumn = "data/AlterPlan/autumn.bmp";
        private const string texSpring = "data/AlterPlan/spring.bmp";
        private const string texSummer = "data/AlterPlan/summer.bmp";
        private const string texWinter = "data/AlterPlan/winter.bmp";
        private const string texAlterplanClose = "data/AlterPlan/close.bmp";
        private const string texAlterplanCloseOver = "data/AlterPlan/close_over.bmp";

        private const string texBakery = "data/Buildings/bakery.bmp";
        private const string texMine = "data/Buildings/mine.bmp";
        private const string texQuarry = "data/Buildings/quarry.bmp";
        private const string texSawmill = "data/Buildings/sawmill.bmp";
        private const string texWinePress = "data/Buildings/winepress.bmp";
        private const string texMineOver = "data/Buildings/mine_over.bmp";
        private const string texQuarryOver = "data/Buildings/quarry_over.bmp";
        private const string texSawmillOver = "data/Buildings/sawmill_over.bmp";
        private const string texWinePressOver = "data/Buildings/winepress_over.bmp";
        private const string texForge = "data/Buildings/forge.bmp";
        private const string texHorseFarm = "data/Buildings/horseFarm.bmp";
        private const string texWindMillBig = "data/Buildings/windmill_big.bmp";
        private const string texWaterMillBig = "data/Buildings/watermill_big.bmp";
        private const string texBakeryBig = "data/Buildings/bakery_big.bmp";
        private const string texMineBig = "data/Buildings/mine_big.bmp";
        private const string texQuarryBig = "data/Buildings/quarry_big.bmp";
        private const string texSawmillBig = "data/Buildings/sawmill_big.bmp";
        private const string texWinePressBig = "data/Buildings/winepress_big.bmp";
        private const string texForgeBig = "data/Buildings/forge_big.bmp";
        private const string texHorseFarmBig = "data/Buildings/horseFarm_big.bmp";
        private const string texBuildButton = "data/Buildings/build_button.bmp";
        private const string texBuildButtonOver = "data/Buildings/build_button_over.bmp";

        private const string texMarket = "data/HUD/market.bmp";
        private const string texMarketOver = "data/HUD/market_over.bmp";
        private const string texTreasury = "data/HUD/treasury.bmp";
        private const string texBuild = "data/HUD/build.bmp";
        private const string texBuildOver = "data/HUD/build_over.bmp";
        private const string texTaxes = "data/HUD/taxes.bmp";
        private const string texTaxesOver = "data/HUD/taxes_over.bmp";
        private const string texWarehouse = "data/HUD/warehouse.bmp";
        private const string texWarehouseOver = "data/HUD/warehouse_over.bmp";
        private const string texEquipKnights = "data/HUD/equipknights.bmp";
        private const string texEquipKnightsOver = "data/HUD/equipknights_over.bmp";
        private const string texWeather = "data/HUD/weather.bmp";
        private const string texEndTurn = "data/HUD/endturn.bmp";
        private const string texEndTurnOver = "data/HUD/endturn_over.bmp";
        private const string texMenu = "data/HUD/menu.bmp";
        private const string texMenuOver = "data/HUD/menu_over.bmp";
        private const string texAmountOk = "data/gui/amount_ok.bmp";
        private const string texAmountOkOver = "data/gui/amount_ok_over.bmp";
        private const string texArrow1 = "data/gui/arrow1.bmp";
        private const string texArrow0 = "data/gui/arrow0.bmp";
        private const string texArrow1Over = "data/gui/arrow1_over.bmp";
        private const string texArrow0Over = "data/gui/arrow0_over.bmp";

        private const string texTaxesTitles = "data/gui/taxes_titles.bmp";

        private const string texMenuTitle = "data/gui/menu_title.bmp";
        private const string texMenuReturn = "data/gui/menu_return.bmp";
        private const string texMenuSave = "data/gui/menu_save.bmp";
        private const string texMenuLoad = "data/gui/menu_load.bmp";
        private const string texMenuQuit = "data/gui/menu_quit.bmp";
        private const string texMenuReturnOver = "data/gui/menu_return_over.bmp";
        private const string texMenuSaveOver = "data/gui/menu_save_over.bmp";
        private const string texMenuLoadOver = "data/gui/menu_load_over.bmp";
        private const string texMenuQuitOver = "data/gui/menu_quit_over.bmp";

        private const string texSaveButton = "data/gui/save_button.bmp";
        private const string texSaveButtonOver = "data/gui/save_button_over.bmp";
        private const string texLoadButton = "data/gui/load_button.bmp";
        private const string texLoadButtonOver = "data/gui/load_button_over.bmp";

        private const string texMainMenu = "data/gui/mainmenu.bmp";

        private const string texMainMenuGame = "data/gui/mainmenu_game.bmp";
        private const string texMainMenuLoad = "data/gui/mainmenu_load.bmp";
        private const string texMainMenuCredits = "data/gui/mainmenu_credits.bmp";
        private const string texMainMenuQuit = "data/gui/mainmenu_quit.bmp";

        private const string texMainMenuGameOver = "data/gui/mainmenu_game_over.bmp";
        private const string texMainMenuLoadOver = "data/gui/mainmenu_load_over.bmp";
        private const string texMainMenuCreditsOver = "data/gui/mainmenu_credits_over.bmp";
        private const string texMainMenuQuitOver = "data/gui/mainmenu_quit_over.bmp";

        private const string texNameDialogAccept = "data/gui/name_accept.bmp";
        private const string texNameDialogCancel = "data/gui/name_cancel.bmp";

        private const string texNameDialogAcceptOver = "data/gui/name_accept_over.bmp";
        private const string texNameDialogCancelOver = "data/gui/name_cancel_over.bmp";


        public System.Threading.Thread ThreadShell;
        /// <summary>
        /// This is the handle given to Create. Each Draw and each placement calculation maps it
        /// back to its control with Control.FromHandle to read the current size.
        /// </summary>
        private IntPtr handle;
        /// <summary>
        /// Graphics for the window itself, made once in the constructor. Every Draw ends by copying
        /// the finished frame onto it.
        /// </summary>
        private Graphics g;
        /// <summary>
        /// The off-screen frame and its Graphics are rebuilt at the start of each Draw and disposed
        /// at its end, so they hold nothing usable between calls.
        /// </summary>
        private Image bufferImage;
        private Graphics buffer = null;
        /// <summary>
        /// The message window lives outside guiStore. It is painted after every slot, so it always
        /// sits on top, and each AddMessage call overwrites it.
        /// </summary>
        private MessageW messagew = null;
        /// <summary>
        /// Draw paints these four slots in index order. Every non-null entry must implement IGui,
        /// because Draw and the Add methods reach it through an as-cast to IGui.
        /// </summary>
        private object[] guiStore;
        /// <summary>
        /// Created on the first call to the parameterless Draw and reused afterwards.
        /// </summary>
        private Background back = null;

        /// <summary>
        /// Fixed pixel positions, set in Init. The economics, taxes, warehouse and build windows
        /// share (190, 20); ttLocation (380, 20) is the second spot AddTT uses when a warehouse
        /// already holds the left one.
        /// </summary>
        private Point hudLocation;
        private Point economicsLocation;
        private Point taxesLocation;
        private Point warehouseLocation;
        private Point ttLocation;
        private Point messageLocation;
        private Point alterplanLocation;
        private Point buysellLocation;
        private Point buildLocation;

        /// <summary>
        /// Set in Init and public so the window classes can draw text with them.
        /// </summary>
        public Font fontTitles = null;
        public Font fontSmall = null;
        public Font fontDigits = null;
        public Image stateClearIcon = null;
        public Image stateSnowingIcon = null;
        public Image stateStormingIcon = null;

        public Image backgroundPlan;

        #region GUI images

        /// <summary>
        /// Each image field is filled once in Init from the constant of matching name and read by
        /// the window classes. Nothing in this class reloads or disposes them.
        /// </summary>
        public Image backgroundWaterMill;
        public Image backgroundWindMill;
        public Image backgroundBakery;
        public Image backgroundMine;
        public Image backgroundQuarry;
        public Image backgroundSawmill;
        public Image backgroundWinePress;
        public Image backgroundForge;
        public Image backgroundHorseFarm;

        public Image bitmapNameDialogAccept;
        public Image bitmapNameDialogCancel;

        public Image bitmapNameDialogAcceptOver;
        public Image bitmapNameDialogCancelOver;

        public Image bitmapMainMenu;
        public Image bitmapMainMenuGame;
        public Image bitmapMainMenuLoad;
        public Image bitmapMainMenuCredits;
        public Image bitmapMainMenuQuit;

        public Image bitmapMainMenuGameOver;
        public Image bitmapMainMenuLoadOver;
        public Image bitmapMainMenuCreditsOver;
        public Image bitmapMainMenuQuitOver;

        public Image bitmapMenuTitle;
        public Image bitmapMenuReturn;
        public Image bitmapMenuSave;
        public Image bitmapMenuLoad;
        public Image bitmapMenuQuit;
        public Image bitmapMenuReturnOver;
        public Image bitmapMenuSaveOver;
        public Image bitmapMenuLoadOver;
        public Image bitmapMenuQuitOver;

        public Image bitmapSaveButton;
        public Image bitmapSaveButtonOver;
        public Image bitmapLoadButton;
        public Image bitmapLoadButtonOver;

        public Image bitmapF;
        public Image bitmapClose;
        public Image bitmapCloseOver;
        public Image bitmapTitle;
        public Image bitmapValues;
        public Image bitmapValuesOver;
        public Image bitmapWarehouseButton;
        public Image bitmapWarehouseButtonOver;
        public Image bitmapL;
        public Image bitmapT;
        public Image bitmapMT;
        public Image bitmapML;
        public Image bitmapMR;
        public Image bitmapMB;
        public Image bitmapR;
        public Image bitmapB;
        public Image bitmapMessageClose;
        public Image bitmapMessageCloseOver;
        public Image bitmapMessageStory;
        public Image listIcon;
        public Image goldIcon;
        public Image silverIcon;
        public Image copperIcon;

        public Image bitmapWineIcon;
        public Image bitmapWoodIcon;
        public Image bitmapStoneIcon;
        public Image bitmapOreIcon;
        public Image bitmapSwordsIcon;
        public Image bitmapArmorIcon;
        public Image bitmapHorsesIcon;
        public Image bitmapBuy;
        public Image bitmapBuyOver;
        public Image bitmapSell;
        public Image bitmapSellOver;
        public Image bitmapTT;
        public Image bitmapTTOver;
        public Image bitmapBuySellButton;
        public Image bitmapBuySellButtonOver;
        public Image bitmapBuySellReset;
        public Image bitmapBuySellResetOver;

        public Image bitmapMarket;
        public Image bitmapMarketOver;
        public Image bitmapTreasury;
        public Image bitmapBuild;
        public Image bitmapBuildOver;
        public Image bitmapTaxes;
        public Image bitmapTaxesOver;
        public Image bitmapWarehouse;
        public Image bitmapWarehouseOver;
        public Image bitmapEquipKnights;
        public Image bitmapEquipKnightsOver;
        public Image bitmapWeather;
        public Image bitmapEndTurn;
        public Image bitmapEndTurnOver;
        public Image bitmapMenu;
        public Image bitmapMenuOver;
        public Image bitmapAmountOk;
        public Image bitmapAmountOkOver;
        public Image bitmapArrow1;
        public Image bitmapArrow0;
        public Image bitmapArrow1Over;
        public Image bitmapArrow0Over;

        public Image bitmapTaxesTitles;

        public Image bitmapAutumnHarvesting;
        public Image bitmapAutumnPlanting;
        public Image bitmapNone;
        public Image bitmapSpringHarvesting;
        public Image bitmapSpringPlanting;
        public Image bitmapAutumnHarvestingOver;
        public Image bitmapAutumnPlantingOver;
        public Image bitmapNoneOver;
        public Image bitmapSpringHarvestingOver;
        public Image bitmapSpringPlantingOver;
        public Image bitmapEdge;
        public Image bitmapFrance;
        public Image bitmapPlan;
        public Image bitmapAutumn;
        public Image bitmapSpring;
        public Image bitmapSummer;
        public Image bitmapWinter;
        public Image bitmapAlterplanClose;
        public Image bitmapAlterplanCloseOver;

        public Image bitmapMine;
        public Image bitmapQuarry;
        public Image bitmapSawmill;
        public Image bitmapWinePress;
        public Image bitmapMineOver;
        public Image bitmapQuarryOver;
        public Image bitmapSawmillOver;
        public Image bitmapWinePressOver;
        public Image bitmapForge;
        public Image bitmapHorseFarm;
        public Image bitmapBuildButton;
        public Image bitmapBuildButtonOver;
        public Image bitmapWindMillBig;
        public Image bitmapWaterMillBig;
        public Image bitmapBakeryBig;
        public Image bitmapMineBig;
        public Image bitmapQuarryBig;
        public Image bitmapSawmillBig;
        public Image bitmapWinePressBig;
        public Image bitmapForgeBig;
        public Image bitmapHorseFarmBig;

        #endregion

        /// <summary>
        /// Starts at -1. This class only stores the value, through MessageResult, for other code to
        /// set and read.
        /// </summary>
        int messageResult = -1;
        public int MessageResult
        {
            get { return messageResult; }
            set { messageResult = value; }
        }

        //Singleton
        static GUI current = null;

        //Create
        public static void Create(IntPtr hwd)
        {
            // Only the first call constructs an instance; later calls, even with a different
            // handle, keep the existing one. If the constructor throws, for example on a missing
            // image file, current stays null and a later call tries again.
            if (current == null)
                current = new GUI(hwd);
        }

        public IntPtr Handle
        {
            get { return handle; }
        }

        /// <summary>
        /// The setter replaces the whole array. Draw reads indices 0 to 3, so a replacement needs
        /// at least four elements.
        /// </summary>
        public object[] GuiStore
        {
            get { return guiStore; }
            set { guiStore = value; }
        }

        //Current
        public static GUI Current
        {
            // Null until Create has run successfully.
            get { return current; }
        }

        //Konstruktor
        private GUI(IntPtr hwd)
        {
            // hwd must belong to a Windows Forms control. Control.FromHandle returns null
            // otherwise, and the KeyPress subscription below, like every later size lookup, needs
            // that control.
            g = Graphics.FromHwnd(hwd);
            handle = hwd;
            // Init runs before the key handler is attached, so a failed asset load throws out of
            // the constructor before any handler is hooked.
            Init();
            // Key presses on the control reach GUI_KeyPress for the whole life of the instance;
            // this class never unsubscribes.
            System.Windows.Forms.Control.FromHandle(hwd).KeyPress += new System.Windows.Forms.KeyPressEventHandler(GUI_KeyPress);
        }

        //Init
        private void Init()
        {
            // Positions are in pixels from the top-left corner of the drawing surface.
            hudLocation = new Point(0, 0);
            economicsLocation = new Point(190, 20);
            taxesLocation = new Point(190, 20);
            warehouseLocation = new Point(190, 20);
            ttLocation = new Point(380, 20);
            messageLocation = new Point(400, 300);
            alterplanLocation = new Point(240, 70);
            buysellLocation = new Point(760, 20);
            buildLocation = new Point(190, 20);

            // Image.FromFile throws FileNotFoundException for a missing file, which aborts the
            // whole constructor. Each loaded image also keeps its file open until the image is
            // disposed.
            backgroundPlan = Image.FromFile(texBackgroundPlan);

            backgroundWaterMill = Image.FromFile(texBackgroundWaterMill);
            backgroundWindMill = Image.FromFile(texBackgroundWindMill);
            backgroundBakery = Image.FromFile(texBackgroundBakery);
            backgroundMine = Image.FromFile(texBackgroundMine);
            backgroundQuarry = Image.FromFile(texBackgroundQuarry);
            backgroundSawmill = Image.FromFile(texBackgroundSawmill);
            backgroundWinePress = Image.FromFile(texBackgroundWinePress);
            backgroundForge = Image.FromFile(texBackgroundForge);
            backgroundHorseFarm = Image.FromFile(texBackgroundHorseFarm);

            bitmapNameDialogAccept = Image.FromFile(texNameDialogAccept);
            bitmapNameDialogCancel = Image.FromFile(texNameDialogCancel);

            bitmapNameDialogAcceptOver = Image.FromFile(texNameDialogAcceptOver);
            bitmapNameDialogCancelOver = Image.FromFile(texNameDialogCancelOver);

            bitmapMainMenu = Image.FromFile(texMainMenu);

            bitmapMainMenuGame = Image.FromFile(texMainMenuGame);
            bitmapMainMenuLoad = Image.FromFile(texMainMenuLoad);
            bitmapMainMenuCredits = Image.FromFile(texMainMenuCredits);
            bitmapMainMenuQuit = Image.FromFile(texMainMenuQuit);

            bitmapMainMenuGameOver = Image.FromFile(texMainMenuGameOver);
            bitmapMainMenuLoadOver = Image.FromFile(texMainMenuLoadOver);
            bitmapMainMenuCreditsOver = Image.FromFile(texMainMenuCreditsOver);
            bitmapMainMenuQuitOver = Image.FromFile(texMainMenuQuitOver);

            bitmapValues = Image.FromFile(texValues);
            bitmapValuesOver = Image.FromFile(texValuesOver);
            bitmapTitle = Image.FromFile(texTitle);
            bitmapClose = Image.FromFile(texClose);
            bitmapCloseOver = Image.FromFile(texCloseOver);
            bitmapF = Image.FromFile(texF);
            bitmapWarehouseButton = Image.FromFile(texWarehouseButton);
            bitmapWarehouseButtonOver = Image.FromFile(texWarehouseButtonOver);
            stateClearIcon = Image.FromFile(texClearIcon);
            stateSnowingIcon = Image.FromFile(texSnowingIcon);
            stateStormingIcon = Image.FromFile(texStormingIcon);

            bitmapMenuTitle = Image.FromFile(texMenuTitle);
            bitmapMenuReturn = Image.FromFile(texMenuReturn);
            bitmapMenuSave = Image.FromFile(texMenuSave);
            bitmapMenuLoad = Image.FromFile(texMenuLoad);
            bitmapMenuQuit = Image.FromFile(texMenuQuit);

            bitmapMenuReturnOver = Image.FromFile(texMenuReturnOver);
            bitmapMenuSaveOver = Image.FromFile(texMenuSaveOver);
            bitmapMenuLoadOver = Image.FromFile(texMenuLoadOver);
            bitmapMenuQuitOver = Image.FromFile(texMenuQuitOver);

            bitmapSaveButton = Image.FromFile(texSaveButton);
            bitmapSaveButtonOver = Image.FromFile(texSaveButtonOver);
            bitmapLoadButton = Image.FromFile(texLoadButton);
            bitmapLoadButtonOver = Image.FromFile(texLoadButtonOver);

            bitmapBuy = Image.FromFile(texBuy);
            bitmapBuyOver = Image.FromFile(texBuyOver);
            bitmapSell = Image.FromFile(texSell);
            bitmapSellOver = Image.FromFile(texSellOver);
            bitmapTT = Image.FromFile(texTT);
            bitmapTTOver = Image.FromFile(texTTOver);

            bitmapBuySellButton = Image.FromFile(texBuySellButton);
            bitmapBuySellButtonOver = Image.FromFile(texBuySellButtonOver);
            bitmapBuySellReset = Image.FromFile(texBuySellReset);
            bitmapBuySellResetOver = Image.FromFile(texBuySellResetOver);

            bitmapWineIcon = Image.FromFile(texWineIcon);
            bitmapWoodIcon = Image.FromFile(texWoodIcon);
            bitmapStoneIcon = Image.FromFile(texStoneIcon);
            bitmapOreIcon = Image.FromFile(texOreIcon);
            bitmapSwordsIcon = Image.FromFile(texSwordsIcon);
            bitmapArmorIcon = Image.FromFile(texArmorIcon);
            bitmapHorsesIcon = Image.FromFile(texHorsesIcon);

            bitmapMarket = Image.FromFile(texMarket);
            bitmapMarketOver = Image.FromFile(texMarketOver);
            bitmapTreasury = Image.FromFile(texTreasury);
            bitmapBuild = Image.FromFile(texBuild);
            bitmapBuildOver = Image.FromFile(texBuildOver);
            bitmapTaxes = Image.FromFile(texTaxes);
            bitmapTaxesOver = Image.FromFile(texTaxesOver);
            bitmapWarehouse = Image.FromFile(texWarehouse);
            bitmapWarehouseOver = Image.FromFile(texWarehouseOver);
            bitmapEquipKnights = Image.FromFile(texEquipKnights);
            bitmapEquipKnightsOver = Image.FromFile(texEquipKnightsOver);
            bitmapWeather = Image.FromFile(texWeather);
            bitmapEndTurn = Image.FromFile(texEndTurn);
            bitmapEndTurnOver = Image.FromFile(texEndTurnOver);
            bitmapMenu = Image.FromFile(texMenu);
            bitmapMenuOver = Image.FromFile(texMenuOver);
            bitmapAmountOk = Image.FromFile(texAmountOk);
            bitmapAmountOkOver = Image.FromFile(texAmountOkOver);
            bitmapArrow1 = Image.FromFile(texArrow1);
            bitmapArrow0 = Image.FromFile(texArrow0);
            bitmapArrow1Over = Image.FromFile(texArrow1Over);
            bitmapArrow0Over = Image.FromFile(texArrow0Over);

            bitmapTaxesTitles = Image.FromFile(texTaxesTitles);

            bitmapL = Image.FromFile(texL);
            bitmapT = Image.FromFile(texT);
            bitmapMT = Image.FromFile(texMT);
            bitmapML = Image.FromFile(texML);
            bitmapMR = Image.FromFile(texMR);
            bitmapMB = Image.FromFile(texMB);
            bitmapR = Image.FromFile(texR);
            bitmapB = Image.FromFile(texB);

            bitmapMessageClose = Image.FromFile(texMessageClose);
            bitmapMessageCloseOver = Image.FromFile(texMessageCloseOver);
            bitmapMessageStory = Image.FromFile(texMessageStory);
            listIcon = Image.FromFile(texListIcon);

            bitmapAutumnHarvesting = Image.FromFile(texAutumnHarvesting);
            bitmapAutumnPlanting = Image.FromFile(texAutumnPlanting);
            bitmapNone = Image.FromFile(texNone);
            bitmapSpringHarvesting = Image.FromFile(texSpringHarvesting);
            bitmapSpringPlanting = Image.FromFile(texSpringPlanting);
            bitmapAutumnHarvestingOver = Image.FromFile(texAutumnHarvestingOver);
            bitmapAutumnPlantingOver = Image.FromFile(texAutumnPlantingOver);
            bitmapNoneOver = Image.FromFile(texNoneOver);
            bitmapSpringHarvestingOver = Image.FromFile(texSpringHarvestingOver);
            bitmapSpringPlantingOver = Image.FromFile(texSpringPlantingOver);
            bitmapEdge = Image.FromFile(texEdge);
            bitmapFrance = Image.FromFile(texFrance);
            bitmapPlan = Image.FromFile(texPlan);
            bitmapAutumn = Image.FromFile(texAutumn);
            bitmapSpring = Image.FromFile(texSpring);
            bitmapSummer = Image.FromFile(texSummer);
            bitmapWinter = Image.FromFile(texWinter);
            bitmapAlterplanClose = Image.FromFile(texAlterplanClose);
            bitmapAlterplanCloseOver = Image.FromFile(texAlterplanCloseOver);

            bitmapMine = Image.FromFile(texMine);
            bitmapQuarry = Image.FromFile(texQuarry);
            bitmapSawmill = Image.FromFile(texSawmill);
            bitmapWinePress = Image.FromFile(texWinePress);
            bitmapMineOver = Image.FromFile(texMineOver);
            bitmapQuarryOver = Image.FromFile(texQuarryOver);
            bitmapSawmillOver = Image.FromFile(texSawmillOver);
            bitmapWinePressOver = Image.FromFile(texWinePressOver);
            bitmapForge = Image.FromFile(texForge);
            bitmapHorseFarm = Image.FromFile(texHorseFarm);
            bitmapWindMillBig = Image.FromFile(texWindMillBig);
            bitmapWaterMillBig = Image.FromFile(texWaterMillBig);
            bitmapBakeryBig = Image.FromFile(texBakeryBig);
            bitmapMineBig = Image.FromFile(texMineBig);
            bitmapQuarryBig = Image.FromFile(texQuarryBig);
            bitmapSawmillBig = Image.FromFile(texSawmillBig);
            bitmapWinePressBig = Image.FromFile(texWinePressBig);
            bitmapForgeBig = Image.FromFile(texForgeBig);
            bitmapHorseFarmBig = Image.FromFile(texHorseFarmBig);
            bitmapBuildButton = Image.FromFile(texBuildButton);
            bitmapBuildButtonOver = Image.FromFile(texBuildButtonOver);

            // Sizes are in points, the default unit of this Font constructor.
            fontTitles = new Font("arial", 12);
            fontSmall = new Font("arial", 9);
            fontDigits = new Font("arial", 10);

            goldIcon = Image.FromFile(texGoldIcon);
            silverIcon = Image.FromFile(texSilverIcon);
            copperIcon = Image.FromFile(texCopperIcon);


            // Four empty slots, one for each index that Draw paints.
            guiStore = new object[4];
        }

        //Draw
        public void Draw()
        {
            // The background is created lazily here and reused afterwards. Draw(Rectangle) does
            // not create it.
            if (back == null)
                back = new Background();

            // A new bitmap is allocated on every call, sized to the control's current Width and
            // Height, so a resized window is picked up on the next draw.
            bufferImage = new Bitmap(System.Windows.Forms.Control.FromHandle(handle).Width, System.Windows.Forms.Control.FromHandle(handle).Height);
            buffer = Graphics.FromImage(bufferImage);
            buffer.Clear(Color.Black);
            // The background is painted only while slot 0 holds a Hud. The main-menu screen
            // therefore gets the black clear colour behind it.
            if (Hud != null)
                back.Draw(buffer);

            // Slots are painted from 0 to 3, so a higher slot overlaps a lower one wherever their
            // areas meet, and the message is painted last of all.
            if (guiStore[0] != null)
                (guiStore[0] as IGui).Draw(buffer);
            if (guiStore[1] != null)
                (guiStore[1] as IGui).Draw(buffer);
            if (guiStore[2] != null)
                (guiStore[2] as IGui).Draw(buffer);
            if (guiStore[3] != null)
                (guiStore[3] as IGui).Draw(buffer);
            if (messagew != null)
                messagew.Draw(buffer);
            // The frame is built off-screen and copied in one call, so the window never shows a
            // half-drawn frame.
            g.DrawImage(bufferImage, 0, 0);
            // Both objects are disposed here because the next call allocates fresh ones.
            buffer.Dispose();
            bufferImage.Dispose();
        }
        /// <summary>
        /// Composes the same full frame as Draw() but copies only destArea to the window, at the
        /// same coordinates. The message methods use it to refresh just the message's rectangle.
        /// </summary>
        public void Draw(Rectangle destArea)
        {
            
            bufferImage = new Bitmap(System.Windows.Forms.Control.FromHandle(handle).Width, System.Windows.Forms.Control.FromHandle(handle).Height);
            buffer = Graphics.FromImage(bufferImage);
            buffer.Clear(Color.Black);
            // Unlike Draw(), this overload does not create the background, so it relies on an
            // earlier Draw() having done so.
            if (Hud != null)
                back.Draw(buffer);
            if (guiStore[0] != null)
                (guiStore[0] as IGui).Draw(buffer);
            if (guiStore[1] != null)
                (guiStore[1] as IGui).Draw(buffer);
            if (guiStore[2] != null)
                (guiStore[2] as IGui).Draw(buffer);
            if (guiStore[3] != null)
                (guiStore[3] as IGui).Draw(buffer);
            if (messagew != null)
                messagew.Draw(buffer);
            // Source and destination rectangles are identical, so the region is copied 1:1 with no
            // scaling.
            g.DrawImage(bufferImage, destArea, destArea, GraphicsUnit.Pixel);
            buffer.Dispose();
            bufferImage.Dispose();
        }

        public void AddCredits()
        {
            // Slot 2 holds one dialog at a time; the previous occupant is closed before it is
            // overwritten.
            if (guiStore[2] != null)
                (guiStore[2] as IGui).Close();
            // Anchored 200 pixels left of the client-area centre, at its vertical middle. For a
            // 1024 by 768 client area the point is (312, 384).
            guiStore[2] = new CreditsW(new Point(System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Width / 2 - 200, System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Height / 2));
            Draw();
        }

        public void AddNewGame()
        {
            // Uses the same vertical centre but an offset of 104 pixels; a 1024 by 768 client area
            // gives (408, 384).
            guiStore[2] = new NewGameW(new Point(System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Width / 2 - 104, System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Height / 2));
            Draw();
        }

        public void AddLoadMain()
        {
            if (guiStore[2] != null)
                (guiStore[2] as IGui).Close();
            // Offset 150 pixels left of centre; a 1024 by 768 client area gives (362, 384).
            guiStore[2] = new LoadMainW(new Point(System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Width / 2 - 150, System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Height / 2));
            Draw();
        }

        public void AddNameDialog()
        {
            if (guiStore[2] != null)
                (guiStore[2] as IGui).Close();
            // Uses the same 104-pixel offset as the new-game window, so both open at the same
            // spot.
            guiStore[2] = new NameDialog(new Point(System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Width / 2 - 104, System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Height / 2));
            Draw();
        }

        public void AddSave()
        {
            if (guiStore[2] != null)
                (guiStore[2] as IGui).Close();
            // Placed 10 pixels right of the open Menu, level with its top. Menu is null unless
            // slot 1 holds a Menu, so this call needs the in-game menu open.
            guiStore[2] = new SaveW(new Point(Menu.DestArea.Right + 10, Menu.DestArea.Y));
            Draw();
        }

        public void AddLoad()
        {
            if (guiStore[2] != null)
                (guiStore[2] as IGui).Close();
            // Positioned the same way as the save window, so it also needs the in-game Menu in
            // slot 1.
            guiStore[2] = new LoadW(new Point(Menu.DestArea.Right + 10, Menu.DestArea.Y));
            Draw();
        }

        //AddHUD
        public void AddHUD()
        {
            // A Hud in slot 0 is also what makes Draw paint the background, because Draw checks
            // for a Hud rather than for the background itself.
            guiStore[0] = new Hud(hudLocation);
            Draw();
        }

        public void AddMainMenu()
        {
            // All four slots are closed because the main menu replaces the whole game screen. Once
            // slot 0 is no longer a Hud, Draw skips the background and the Hud-only key shortcuts
            // stop.
            if (guiStore[0] != null)
                (guiStore[0] as IGui).Close();
            if (guiStore[1] != null)
                (guiStore[1] as IGui).Close();
            if (guiStore[2] != null)
                (guiStore[2] as IGui).Close();
            if (guiStore[3] != null)
                (guiStore[3] as IGui).Close();
            guiStore[0] = new MainMenu();
            Draw();
        }

        //AddMenu
        public void AddMenu()
        {
            // Slot 0 is left alone so the Hud stays under the menu; slots 1 to 3 are closed.
            if (guiStore[1] != null)
                (guiStore[1] as IGui).Close();
            if (guiStore[2] != null)
                (guiStore[2] as IGui).Close();
            if (guiStore[3] != null)
                (guiStore[3] as IGui).Close();
            // Centre minus (200, 100); for a 1024 by 768 client area that is (312, 284).
            guiStore[1] = new Menu(new Point(System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Width / 2 - 200, System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Height / 2 - 100));
            Draw();
        }

        //Taxes
        public void AddTaxes()
        {
            // Slot 2 is closed as well, so no TTW, SaveW or LoadW stays open beside the taxes
            // window.
            if (guiStore[1] != null)
                (guiStore[1] as IGui).Close();
            if (guiStore[2] != null)
                (guiStore[2] as IGui).Close();
            guiStore[1] = new TaxesW(taxesLocation);
            Draw();
        }

        //Warehouse
        public void AddWarehouse()
        {
            // Only slot 1 is replaced. A TTW in slot 2 stays open, and the warehouse is positioned
            // around it.
            if (guiStore[1] != null)
                (guiStore[1] as IGui).Close();
            // A TTW whose X is above 300 sits at ttLocation (380, 20), which leaves (190, 20) free
            // for the warehouse. Otherwise the TTW holds the left spot, and the warehouse goes 20
            // pixels past its right edge at the same top; a TTW ending at x 500 puts the warehouse
            // at (520, 20).
            if (Current.TT != null)
                guiStore[1] = new WarehouseW(TT.DestArea.X > 300 ? warehouseLocation : new Point(TT.DestArea.Right + 20, TT.DestArea.Y));
            else
                guiStore[1] = new WarehouseW(warehouseLocation);
            Draw();
        }

        //TT
        public void AddTT()
        {
            // Only slot 2 is closed at first; the warehouse check below decides whether slot 1
            // survives.
            if (guiStore[2] != null)
                (guiStore[2] as IGui).Close();
            // A warehouse with X above 400 was pushed right of an earlier TTW, so the new TTW
            // takes (190, 20). A warehouse sitting at (190, 20) gets the TTW beside it at (380,
            // 20).
            if (Current.Warehouse != null)
                guiStore[2] = new TTW(Warehouse.DestArea.X > 400 ? economicsLocation : ttLocation);
            else
            {
                // With no warehouse open, any other slot-1 window (TaxesW, BuildW, Menu or
                // AlterplanW) is closed so it cannot overlap the TTW at (190, 20).
                if (guiStore[1] != null)
                    (guiStore[1] as IGui).Close();
                guiStore[2] = new TTW(economicsLocation);
            }
            Draw();
        }

        /// <summary>
        /// Needs a TTW open in slot 2, because TT is read without a null check. arg and op are
        /// passed straight to BuySellW.
        /// </summary>
        public void AddBuySell(string arg, int op)
        {
            if (guiStore[3] != null)
                (guiStore[3] as IGui).Close();
            // x is 10 pixels past whichever right edge lies further right, the TTW's or the
            // warehouse's, and y follows the TTW's top. A TTW ending at 570 and a warehouse ending
            // at 760 give x = 770.
            if(Warehouse != null)
                guiStore[3] = new BuySellW(new Point( 
                    (TT.DestArea.Right > Warehouse.DestArea.Right ? TT.DestArea.Right : Warehouse.DestArea.Right)+10 , TT.DestArea.Y), arg, op);
            else
                guiStore[3] = new BuySellW(new Point(
                    (TT.DestArea.Right + 10), TT.DestArea.Y), arg, op);
            Draw();
        }
        /// <summary>
        /// Replaces slot 3 the same way, but at a position the caller chooses instead of one
        /// derived from the open windows.
        /// </summary>
        public void AddBuySell(Point p, string arg, int op)
        {
            if (guiStore[3] != null)
                (guiStore[3] as IGui).Close();
            guiStore[3] = new BuySellW(p, arg, op);
            Draw();
        }
        /// <summary>
        /// Needs a WarehouseW in slot 1. The amount window opens 4 pixels right of it, level with
        /// one of its buttons.
        /// </summary>
        public void AddAmount(int op)
        {
            if (guiStore[3] != null)
                (guiStore[3] as IGui).Close();
            // op selects the row: 0 aligns with DestButton[3], and 1, 2, 3 align with
            // DestButton[0], [1], [2]. Any other op creates no window, although slot 3's previous
            // occupant has already been closed, and the screen is still redrawn.
            switch (op)
            {
                case 0: guiStore[3] = new AmountW(new Point(Warehouse.DestArea.Right + 4, Warehouse.DestButton[3].Y), op); break;
                case 1: guiStore[3] = new AmountW(new Point(Warehouse.DestArea.Right + 4, Warehouse.DestButton[0].Y), op); break;
                case 2: guiStore[3] = new AmountW(new Point(Warehouse.DestArea.Right + 4, Warehouse.DestButton[1].Y), op); break;
                case 3: guiStore[3] = new AmountW(new Point(Warehouse.DestArea.Right + 4, Warehouse.DestButton[2].Y), op); break;
                default: break;
            }
            Draw();
        }
        /// <summary>
        /// Like AddTaxes, this clears slots 1 and 2 and opens the window at (190, 20).
        /// </summary>
        public void AddBuild()
        {
            if (guiStore[1] != null)
                (guiStore[1] as IGui).Close();
            if (guiStore[2] != null)
                (guiStore[2] as IGui).Close();
            guiStore[1] = new BuildW(buildLocation);
            Draw();
        }

        //Message
        public void AddMessage(string message)
        {
            Elements.AudioEngine.Play("Message");
            // messageLocation is only a starting value; the window is recentred below using the
            // size of its own DestArea.
            MessageW M = new MessageW(messageLocation, message, false);
            // Centres the window in the client area: a 400 by 200 message in a 1024 by 768 area
            // lands at (312, 284).
            M.Location = new Point((System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Width - M.DestArea.Width) / 2, 
                                    (System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Height - M.DestArea.Height) / 2);
            // Only one message is kept; a new one overwrites the field, and whatever it held is no
            // longer drawn.
            messagew = M;
            // Draw(Rectangle) still composes the full frame but copies only the message's
            // rectangle to the window, using the DestArea read after the Location change.
            Draw(messagew.DestArea);
        }
        /// <summary>
        /// Follows the same flow but passes the reply strings to MessageW. GUI_KeyPress lets Enter
        /// close a message only when its DestReply is null.
        /// </summary>
        public void AddMessage(string message, string[] reply)
        {
            Elements.AudioEngine.Play("Message");
            MessageW M = new MessageW(messageLocation, message, reply);
            M.Location = new Point((System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Width - M.DestArea.Width) / 2,
                                    (System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Height - M.DestArea.Height) / 2);
            messagew = M;
            Draw(messagew.DestArea);
        }

        public void AddStoryMessage(string message)
        {
            Elements.AudioEngine.Play("Message");
            // The only difference from the single-argument AddMessage is true instead of false as
            // the third constructor argument.
            MessageW M = new MessageW(messageLocation, message, true);
            M.Location = new Point((System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Width - M.DestArea.Width) / 2,
                                    (System.Windows.Forms.Control.FromHandle(handle).ClientRectangle.Height - M.DestArea.Height) / 2);
            messagew = M;
            Draw(messagew.DestArea);
        }

        //Alterplan
        public void AddAlterplan(Elements.Action[] actions)
        {
            // Plays "Plan" instead of "Message". Then, like AddBuild, it frees slots 1 and 2 and
            // opens the new window at (240, 70) with the given actions.
            Elements.AudioEngine.Play("Plan");
            if (guiStore[1] != null)
                (guiStore[1] as IGui).Close();
            if (guiStore[2] != null)
                (guiStore[2] as IGui).Close();
            guiStore[1] = new AlterplanW(alterplanLocation, actions);
            Draw();
        }

        /// <summary>
        /// Typed views of the slots return the occupant only when it has the expected type,
        /// otherwise null, so a null result means that window is not open. Save, Load and TT read
        /// slot 2; Hud reads slot 0; Menu, Taxes, Warehouse, Build and Alterplan read slot 1;
        /// BuySell and Amount read slot 3.
        /// </summary>
        public SaveW Save
        {
            get
            {
                if (guiStore[2] is SaveW)
                    return guiStore[2] as SaveW;
                return null;
            }
        }
        public LoadW Load
        {
            get
            {
                if (guiStore[2] is LoadW)
                    return guiStore[2] as LoadW;
                return null;
            }
        }

        public Hud Hud
        {
            get
            {
                if (guiStore[0] is Hud)
                    return guiStore[0] as Hud;
                return null;
            }
        }
        public Menu Menu
        {
            get
            {
                if (guiStore[1] is Menu)
                    return guiStore[1] as Menu;
                return null;
            }
        }
        public TaxesW Taxes
        {
            get
            {
                if (guiStore[1] is TaxesW)
                    return guiStore[1] as TaxesW;
                return null;
            }
        }
        public WarehouseW Warehouse
        {
            get
            {
                if (guiStore[1] is WarehouseW)
                    return guiStore[1] as WarehouseW;
                return null;
            }
        }
        public TTW TT
        {
            get
            {
                if (guiStore[2] is TTW)
                    return guiStore[2] as TTW;
                return null;
            }
        }
        public BuySellW BuySell
        {
            get
            {
                if (guiStore[3] is BuySellW)
                    return guiStore[3] as BuySellW;
                return null;
            }
        }
        public AmountW Amount
        {
            get
            {
                if (guiStore[3] is AmountW)
                    return guiStore[3] as AmountW;
                return null;
            }
        }
        public BuildW Build
        {
            get
            {
                if (guiStore[1] is BuildW)
                    return guiStore[1] as BuildW;
                return null;
            }
        }
        /// <summary>
        /// Unlike the slot views, this is a plain field. Setting it to null removes the message
        /// from the next Draw.
        /// </summary>
        public MessageW Message
        {
            get { return messagew; }
            set { messagew = value; }
        }
        public AlterplanW Alterplan
        {
            get
            {
                if (guiStore[1] is AlterplanW)
                    return guiStore[1] as AlterplanW;
                return null;
            }
        }

        /// <summary>
        /// Runs on every key press of the control. Checks run in this order: Enter for messages
        /// without replies, then, only while a Hud is shown, the letter shortcuts and Escape.
        /// KeyChar comparisons are case-sensitive, so 'E' does not match 'e'.
        /// </summary>
        private void GUI_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Enter closes a message only when neither AlterplanW nor Menu is open and the message
            // has a null DestReply.
            if (Alterplan == null && Menu == null && Message != null && Message.DestReply == null)
            {
                if (e.KeyChar == '\r')
                {
                    Message.Close();
                }
            }
            // There is no return after the Enter case, so every key also reaches this block; Enter
            // matches none of the checks inside. Everything here needs a Hud in slot 0, so on the
            // main-menu screen only the Enter case applies.
            if (Hud != null)
            {
                // Shortcuts are disabled while the plan window or the menu is open. They raise the
                // Hud's click events directly with EventArgs.Empty instead of going through a
                // mouse click.
                if (Alterplan == null && Menu == null)
                {
                    if (e.KeyChar == 'e')
                        Current.Hud.EndTurn.OnHUDEndTurnClickEvent(EventArgs.Empty);
                    else if (e.KeyChar == 't')
                        Current.Hud.CurrentManor.OnHUDTaxesClickEvent(EventArgs.Empty);
                    else if (e.KeyChar == 'w')
                        Current.Hud.CurrentManor.OnHUDWarehouseClickEvent(EventArgs.Empty);
                    else if (e.KeyChar == 'b')
                        Current.Hud.CurrentManor.OnHUDBuildClickEvent(EventArgs.Empty);
                }
                if (Menu != null)
                {
                    // 27 is the Escape character. Escape unwinds one level: an open SaveW or LoadW
                    // is closed first and the handler returns, and only when neither is open does
                    // the menu's return action run.
                    if (e.KeyChar == 27)
                    {
                        if (Save != null)
                        {
                            Save.Close();
                            return;
                        }
                        if (Load != null)
                        {
                            Load.Close();
                            return;
                        }
                        Menu.OnReturnClickEvent();
                    }
                }
            }
        }



    }
}

/*
 * Shows the active manor's taxes in a fixed-size 214×366 window and lets the player raise or lower
 * each one. The window has five stacked sections: bakery usage, mill usage, court charge, tenant
 * change and output part. The constructor builds every screen rectangle through Init, subscribes
 * the window's own handlers to its own events, and hooks mouse and key input on the GUI control.
 * Clicks and key presses raise IncreaseEvent or DecreaseEvent with a section index from 0 to 4;
 * the handlers then call the matching Tax method and redraw that section. Mouse moves raise
 * numeric hover codes that flip highlight flags. Closing unhooks the input handlers, clears
 * GuiStore slot 1 and repaints the freed region.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Elements;

namespace ELBEFEN
{
	/// <summary>
	/// Window of the manor's taxes.
	/// </summary>
	public class TaxesW : IGui
	{
		#region Fields

		/// <summary>
		/// Heading texts that Draw writes into each section's 20-pixel strip with fontTitles,
		/// starting at the strip's top-left corner.
		/// </summary>
		private const String sBakeryUsage = "Bakery usage charge";
		private const String sCourtCharge = "Court charge ";
		private const String sMillUsage = "Mill usage charge";
		private const String sTenantChange = "Tenant change ";
		private const String sOutputPart = "Output part ";
		/// <summary>
		/// Init measures this label with fontSmall to size destOutputPartHelp, so changing the text
		/// also moves the output part value box to its right.
		/// </summary>
		private const String sHelp = "Part of the harvest";

		/// <summary>
		/// Top-left corner of the window on the control; every rectangle is derived from it, and
		/// setting Location rebuilds them all through Init.
		/// </summary>
		private Point location;
		/// <summary>
		/// Width and height are fixed in the constructor; Init takes the section width (width - 8)
		/// and the window bounds from them.
		/// </summary>
		private int width;
		private int height;
		/// <summary>
		/// True while the pointer is over the close button; Draw uses it to pick the hover bitmap,
		/// and MouseMoveEventHandler compares against it so the hover event fires only when this
		/// state changes.
		/// </summary>
		private bool closeOver;
		/// <summary>
		/// Hover flags for the ten arrow buttons, two per section in stacking order: even indices
		/// are increase arrows and odd are decrease arrows. 0/1 are bakery, 2/3 mill, 4/5 court,
		/// 6/7 tenant change, 8/9 output part.
		/// </summary>
		private bool[] over;
		
		/// <summary>
		/// Label box left of the output part value; its width comes from measuring sHelp in Init
		/// plus 2 pixels.
		/// </summary>
		private Rectangle destOutputPartHelp;

		/// <summary>
		/// Whole window bounds; ClickEventHandler ignores any click outside it, and DestArea
		/// exposes it.
		/// </summary>
		private Rectangle destArea;
		private Rectangle destTitle;
		private Rectangle destClose;
		/// <summary>
		/// Section boxes, each 206×56 and stacked 12 pixels apart; ClickEventHandler hit-tests them
		/// to decide which section gains keyboard focus.
		/// </summary>
		private Rectangle destOutputPartArea;
		private Rectangle destBakeryUsageArea;
		private Rectangle destCourtChargeArea;
		private Rectangle destMillUsageArea;
		private Rectangle destTenantChangeArea;
		/// <summary>
		/// Heading strips, 20 pixels tall, 4 pixels below the top of each section box, and as wide
		/// as the box.
		/// </summary>
		private Rectangle destOutputPart;
		private Rectangle destBakeryUsage;
		private Rectangle destCourtCharge;
		private Rectangle destMillUsage;
		private Rectangle destTenantChange;

		/// <summary>
		/// Output part value box; at 38 pixels wide it is wider than the coin boxes and shows a
		/// single number instead of three coin counts.
		/// </summary>
		private Rectangle destOutputPartValue;

		/// <summary>
		/// Gold count boxes are 30 pixels wide; the silver and copper boxes below are 26.
		/// </summary>
		private Rectangle destBakeryUsageGoldValue;
		private Rectangle destCourtChargeGoldValue;
		private Rectangle destMillUsageGoldValue;
		private Rectangle destTenantChangeGoldValue;

		private Rectangle destBakeryUsageSilverValue;
		private Rectangle destCourtChargeSilverValue;
		private Rectangle destMillUsageSilverValue;
		private Rectangle destTenantChangeSilverValue;

		private Rectangle destBakeryUsageCopperValue;
		private Rectangle destCourtChargeCopperValue;
		private Rectangle destMillUsageCopperValue;
		private Rectangle destTenantChangeCopperValue;

		/// <summary>
		/// Icon rectangles sit 4 pixels right of their value box and are vertically centred on it.
		/// </summary>
		private Rectangle destBakeryUsageGoldIcon;
		private Rectangle destCourtChargeGoldIcon;
		private Rectangle destMillUsageGoldIcon;
		private Rectangle destTenantChangeGoldIcon;

		private Rectangle destBakeryUsageSilverIcon;
		private Rectangle destCourtChargeSilverIcon;
		private Rectangle destMillUsageSilverIcon;
		private Rectangle destTenantChangeSilverIcon;

		private Rectangle destBakeryUsageCopperIcon;
		private Rectangle destCourtChargeCopperIcon;
		private Rectangle destMillUsageCopperIcon;
		private Rectangle destTenantChangeCopperIcon;

		/// <summary>
		/// Arrow buttons; increase rectangles are sized from bitmapArrow1 and decrease rectangles
		/// from bitmapArrow0, with the decrease arrow stacked directly under the increase arrow.
		/// </summary>
		private Rectangle destIncreaseOutputPart;
		private Rectangle destDecreaseOutputPart;

		private Rectangle destIncreaseBakeryUsage;
		private Rectangle destDecreaseBakeryUsage;
		private Rectangle destIncreaseCourtCharge;
		private Rectangle destDecreaseCourtCharge;
		private Rectangle destIncreaseMillUsage;
		private Rectangle destDecreaseMillUsage;
		private Rectangle destIncreaseTenantChange;
		private Rectangle destDecreaseTenantChange;


		/// <summary>
		/// Index 0–4 of the section last clicked, in the same order as the event arguments. It
		/// starts at -1, so key presses do nothing until a section has been clicked.
		/// </summary>
		private int focused;

		/// <summary>
		/// Backing delegates for the custom event accessors below; the On* methods invoke them.
		/// </summary>
		private EventHandler eClose;
		private guiIntHandler eIncreaseEvent;
		private guiIntHandler eDecreaseEvent;
		private guiIntHandler eKeyPressEvent;
		private guiIntHandler eMouseMoveEvent;

		#endregion

		#region Properties

		/// <summary>
		/// Reads and writes go through World.ActiveWorld.ActiveManor on every access, so Draw
		/// always shows the Tax of whichever manor is active at paint time.
		/// </summary>
		public Tax Taxes
		{
			get { return World.ActiveWorld.ActiveManor.Tax; }
			set { World.ActiveWorld.ActiveManor.Tax = value; }
		}

		#endregion

		#region Construction and init

		/// <summary>
		/// Creates a Taxes gui at the specified location
		/// </summary>
		/// <param name="location">The location of the Taxes to create</param>
		public TaxesW(Point location)
		{
			// Records the location and fixed size, resets focus and hover state, and lays out the
			// rectangles. It then wires the window's own events to its handlers and subscribes to
			// the control's input.
			this.location = location;

			this.width = 214;
			this.height = 366;
			
			// No section is focused yet, so TaxesW_KeyPressedEvent matches no case and ignores
			// keys.
			this.focused = -1;
			this.closeOver = false;
			// Ten flags, one per arrow button; all start false so Draw begins with the normal
			// arrow bitmaps.
			this.over = new bool[10];

			// Layout runs before the input handlers are attached, so the first mouse event is
			// hit-tested against real rectangles instead of empty ones.
			Init();

			// The window subscribes to its own events, so raising IncreaseEvent or DecreaseEvent
			// through an On* method is what actually changes a tax. Other code can add listeners
			// to the same events.
			this.TaxesCloseEvent += this.TaxesW_TaxesCloseEvent;
			this.IncreaseEvent += this.TaxesW_IncreaseEvent;
			this.DecreaseEvent += this.TaxesW_DecreaseEvent;
			this.MouseMoveEvent += this.TaxesW_MouseMoveEvent;
			this.KeyPressedEvent += this.TaxesW_KeyPressedEvent;

			// These three subscriptions on the control found from GUI.Current.Handle are removed
			// in TaxesW_TaxesCloseEvent; while they stay attached, the window keeps reacting to
			// input.
			Control.FromHandle(GUI.Current.Handle).MouseDown += this.ClickEventHandler;
			Control.FromHandle(GUI.Current.Handle).MouseMove += this.MouseMoveEventHandler;
			Control.FromHandle(GUI.Current.Handle).KeyPress += this.KeyPressEventHandler;
		}

		/// <summary>
		/// Initializes all the stuff
		/// </summary>
		private void Init()
		{
			// A 2×2 bitmap is created only to obtain a Graphics for MeasureString on sHelp; both
			// are disposed at the end of Init.
			Bitmap bitmap = new Bitmap(2, 2);
			Graphics g = Graphics.FromImage(bitmap);

			// Worked example: a location of (100, 50) gives a window spanning x 100–314 and y
			// 50–416.
			this.destArea = new Rectangle(this.location.X, this.location.Y, this.width, this.height);

			// With width 214 this is 206, leaving 4 pixels on each side of every section box.
			int areaWidth = this.destArea.Width - 8;
			int areaHeight = 56;
			int boxWidth = 30;
			int boxWidthSmall = 26;
			int boxHeight = 16;

			// The title bar's height equals the close bitmap's height, and the close button sits 8
			// pixels in from the title's right edge.
			this.destTitle = new Rectangle(this.destArea.X, this.destArea.Y + 4, this.destArea.Width, GUI.Current.bitmapClose.Height);
			this.destClose = new Rectangle(this.destTitle.Right - GUI.Current.bitmapClose.Width - 8, this.destTitle.Y, GUI.Current.bitmapClose.Width, GUI.Current.bitmapClose.Height);

			// Each section starts 12 pixels below the previous one. Five 56-pixel boxes plus five
			// 12-pixel gaps take 340 pixels, so with the 4-pixel title offset the output section
			// stays inside the 366-pixel height as long as the close bitmap is at most 22 pixels
			// tall.
			this.destBakeryUsageArea	= new Rectangle(this.destArea.X + 4, this.destTitle.Bottom + 12, areaWidth, areaHeight);
			this.destMillUsageArea		= new Rectangle(this.destArea.X + 4, this.destBakeryUsageArea.Bottom + 12, areaWidth, areaHeight);
			this.destCourtChargeArea	= new Rectangle(this.destArea.X + 4, this.destMillUsageArea.Bottom + 12, areaWidth, areaHeight);
			this.destTenantChangeArea	= new Rectangle(this.destArea.X + 4, this.destCourtChargeArea.Bottom + 12, areaWidth, areaHeight);
			this.destOutputPartArea		= new Rectangle(this.destArea.X + 4, this.destTenantChangeArea.Bottom + 12, areaWidth, areaHeight);

			// Each strip occupies section Y+4 to Y+24, the same band where the arrow buttons
			// begin.
			this.destBakeryUsage	= new Rectangle(this.destBakeryUsageArea.X, this.destBakeryUsageArea.Y + 4, this.destBakeryUsageArea.Width, 20);
			this.destMillUsage		= new Rectangle(this.destMillUsageArea.X, this.destMillUsageArea.Y + 4, this.destMillUsageArea.Width, 20);
			this.destCourtCharge	= new Rectangle(this.destCourtChargeArea.X, this.destCourtChargeArea.Y + 4, this.destCourtChargeArea.Width, 20);
			this.destTenantChange	= new Rectangle(this.destTenantChangeArea.X, this.destTenantChangeArea.Y + 4, this.destTenantChangeArea.Width, 20);
			this.destOutputPart		= new Rectangle(this.destOutputPartArea.X, this.destOutputPartArea.Y + 4, this.destOutputPartArea.Width, 20);

			// Value boxes start at strip bottom + 8, which is section Y+32. Being 16 pixels tall,
			// they end at Y+48, inside the 56-pixel section.
			this.destBakeryUsageGoldValue	= new Rectangle(this.destBakeryUsage.X + 8, this.destBakeryUsage.Bottom + 8, boxWidth, boxHeight);
			// Vertical centring example: with a 12-pixel gold icon, (16 - 12) / 2 = 2, so the icon
			// starts 2 pixels below the box top.
			this.destBakeryUsageGoldIcon   	= new Rectangle(this.destBakeryUsageGoldValue.Right + 4, this.destBakeryUsageGoldValue.Y + (this.destBakeryUsageGoldValue.Height - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
			// A 16-pixel gap separates each coin icon from the next value box; the silver and
			// copper boxes reuse the gold box's Y so all three line up.
			this.destBakeryUsageSilverValue	= new Rectangle(this.destBakeryUsageGoldIcon.Right + 16, this.destBakeryUsageGoldValue.Y, boxWidthSmall, boxHeight);
			this.destBakeryUsageSilverIcon	= new Rectangle(this.destBakeryUsageSilverValue.Right + 4, this.destBakeryUsageSilverValue.Y + (this.destBakeryUsageSilverValue.Height - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
			this.destBakeryUsageCopperValue	= new Rectangle(this.destBakeryUsageSilverIcon.Right + 16, this.destBakeryUsageGoldValue.Y, boxWidthSmall, boxHeight);
			this.destBakeryUsageCopperIcon	= new Rectangle(this.destBakeryUsageCopperValue.Right + 4, this.destBakeryUsageCopperValue.Y + (this.destBakeryUsageCopperValue.Height - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
			// The increase arrow's top is the strip bottom and the decrease arrow's top is the
			// increase arrow's bottom, so the pair forms one column 16 pixels right of the copper
			// icon.
			this.destIncreaseBakeryUsage	= new Rectangle(this.destBakeryUsageCopperIcon.Right + 16, this.destBakeryUsage.Bottom, GUI.Current.bitmapArrow1.Width, GUI.Current.bitmapArrow1.Height);
			this.destDecreaseBakeryUsage	= new Rectangle(this.destBakeryUsageCopperIcon.Right + 16, this.destIncreaseBakeryUsage.Bottom, GUI.Current.bitmapArrow0.Width, GUI.Current.bitmapArrow0.Height);
			
			// The court, mill and tenant change rows repeat the bakery row's offsets relative to
			// their own strip, so spacing changes must be made in all four blocks.
			this.destCourtChargeGoldValue	= new Rectangle(this.destCourtCharge.X + 8, this.destCourtCharge.Bottom + 8, boxWidth, boxHeight);
			this.destCourtChargeGoldIcon   	= new Rectangle(this.destCourtChargeGoldValue.Right + 4, this.destCourtChargeGoldValue.Y + (this.destCourtChargeGoldValue.Height - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
			this.destCourtChargeSilverValue	= new Rectangle(this.destCourtChargeGoldIcon.Right + 16, this.destCourtChargeGoldValue.Y, boxWidthSmall, boxHeight);
			this.destCourtChargeSilverIcon	= new Rectangle(this.destCourtChargeSilverValue.Right + 4, this.destCourtChargeSilverValue.Y + (this.destCourtChargeSilverValue.Height - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
			this.destCourtChargeCopperValue	= new Rectangle(this.destCourtChargeSilverIcon.Right + 16, this.destCourtChargeGoldValue.Y, boxWidthSmall, boxHeight);
			this.destCourtChargeCopperIcon	= new Rectangle(this.destCourtChargeCopperValue.Right + 4, this.destCourtChargeCopperValue.Y + (this.destCourtChargeCopperValue.Height - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
			this.destIncreaseCourtCharge	= new Rectangle(this.destCourtChargeCopperIcon.Right + 16, this.destCourtCharge.Bottom, GUI.Current.bitmapArrow1.Width, GUI.Current.bitmapArrow1.Height);
			this.destDecreaseCourtCharge	= new Rectangle(this.destCourtChargeCopperIcon.Right + 16, this.destIncreaseCourtCharge.Bottom, GUI.Current.bitmapArrow0.Width, GUI.Current.bitmapArrow0.Height);
			
			this.destMillUsageGoldValue  	= new Rectangle(this.destMillUsage.X + 8, this.destMillUsage.Bottom + 8, boxWidth, boxHeight);
			this.destMillUsageGoldIcon   	= new Rectangle(this.destMillUsageGoldValue.Right + 4, this.destMillUsageGoldValue.Y + (this.destMillUsageGoldValue.Height - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
			this.destMillUsageSilverValue	= new Rectangle(this.destMillUsageGoldIcon.Right + 16, this.destMillUsageGoldValue.Y, boxWidthSmall, boxHeight);
			this.destMillUsageSilverIcon	= new Rectangle(this.destMillUsageSilverValue.Right + 4, this.destMillUsageSilverValue.Y + (this.destMillUsageSilverValue.Height - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
			this.destMillUsageCopperValue	= new Rectangle(this.destMillUsageSilverIcon.Right + 16, this.destMillUsageGoldValue.Y, boxWidthSmall, boxHeight);
			this.destMillUsageCopperIcon	= new Rectangle(this.destMillUsageCopperValue.Right + 4, this.destMillUsageCopperValue.Y + (this.destMillUsageCopperValue.Height - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
			this.destIncreaseMillUsage   	= new Rectangle(this.destMillUsageCopperIcon.Right + 16, this.destMillUsage.Bottom, GUI.Current.bitmapArrow1.Width, GUI.Current.bitmapArrow1.Height);
			this.destDecreaseMillUsage   	= new Rectangle(this.destMillUsageCopperIcon.Right + 16, this.destIncreaseMillUsage.Bottom, GUI.Current.bitmapArrow0.Width, GUI.Current.bitmapArrow0.Height);
			
			this.destTenantChangeGoldValue  = new Rectangle(this.destTenantChange.X + 8, this.destTenantChange.Bottom + 8, boxWidth, boxHeight);
			this.destTenantChangeGoldIcon   = new Rectangle(this.destTenantChangeGoldValue.Right + 4, this.destTenantChangeGoldValue.Y + (this.destTenantChangeGoldValue.Height - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
			this.destTenantChangeSilverValue= new Rectangle(this.destTenantChangeGoldIcon.Right + 16, this.destTenantChangeGoldValue.Y, boxWidthSmall, boxHeight);
			this.destTenantChangeSilverIcon = new Rectangle(this.destTenantChangeSilverValue.Right + 4, this.destTenantChangeSilverValue.Y + (this.destTenantChangeSilverValue.Height - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
			this.destTenantChangeCopperValue= new Rectangle(this.destTenantChangeSilverIcon.Right + 16, this.destTenantChangeGoldValue.Y, boxWidthSmall, boxHeight);
			this.destTenantChangeCopperIcon = new Rectangle(this.destTenantChangeCopperValue.Right + 4, this.destTenantChangeCopperValue.Y + (this.destTenantChangeCopperValue.Height - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);
			this.destIncreaseTenantChange   = new Rectangle(this.destTenantChangeCopperIcon.Right + 16, this.destTenantChange.Bottom, GUI.Current.bitmapArrow1.Width, GUI.Current.bitmapArrow1.Height);
			this.destDecreaseTenantChange   = new Rectangle(this.destTenantChangeCopperIcon.Right + 16, this.destIncreaseTenantChange.Bottom, GUI.Current.bitmapArrow0.Width, GUI.Current.bitmapArrow0.Height);

			// The label starts 8 pixels into the output section, below its strip, and is 16 pixels
			// tall; adding 2 to the measured width keeps the drawn text from being clipped by the
			// rectangle.
			this.destOutputPartHelp		= new Rectangle(this.destOutputPartArea.X + 8, this.destOutputPart.Bottom + 8, (int)g.MeasureString(sHelp, GUI.Current.fontSmall).Width + 2, 16);
			// The value box sits 18 pixels right of the label. Its Y offset is (16 - boxHeight) /
			// 2 = 0, so the two share a top edge.
			this.destOutputPartValue	= new Rectangle(this.destOutputPartHelp.Right + 18, this.destOutputPartHelp.Y + (this.destOutputPartHelp.Height - boxHeight) / 2, 38, boxHeight);
			// Unlike the coin rows, these arrows are anchored 20 pixels left of the strip's right
			// edge instead of after an icon.
			this.destIncreaseOutputPart	= new Rectangle(this.destOutputPart.Right - 20, this.destOutputPart.Bottom, GUI.Current.bitmapArrow1.Width, GUI.Current.bitmapArrow1.Height);
			this.destDecreaseOutputPart	= new Rectangle(this.destIncreaseOutputPart.X, this.destIncreaseOutputPart.Bottom, GUI.Current.bitmapArrow0.Width, GUI.Current.bitmapArrow0.Height);
			// Only the measuring surface is released here; every rectangle is a value already
			// stored in a field.
			g.Dispose();
			bitmap.Dispose();
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Paints the whole window in layers: textured background and border, title, section boxes
		/// and strips, coin icons, value boxes, arrow buttons and their borders, and finally all
		/// text so that it lies on top.
		/// </summary>
		public override void Draw(Graphics g)
		{
			// The using block disposes the texture brush right after the fill; the bitmap it wraps
			// belongs to GUI.Current.
			using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
				g.FillRectangle(brush, this.destArea);
			g.DrawRectangle(Pens.Black, this.destArea);

			g.DrawString(sHelp, GUI.Current.fontSmall, Brushes.Black, this.destOutputPartHelp);

			// Title's things
			g.DrawImage(GUI.Current.bitmapTitle, this.destTitle);			
			// The close button uses the hover bitmap while closeOver is set by the mouse-move
			// handler.
			if (closeOver)
				g.DrawImage(GUI.Current.bitmapCloseOver, this.destClose);
			else
				g.DrawImage(GUI.Current.bitmapClose, this.destClose);
			g.DrawRectangle(Pens.Black, this.destTitle);
			
			// window's things
			g.DrawRectangle(Pens.Black, this.destBakeryUsageArea);
			g.DrawRectangle(Pens.Black, this.destMillUsageArea);
			g.DrawRectangle(Pens.Black, this.destCourtChargeArea);
			g.DrawRectangle(Pens.Black, this.destTenantChangeArea);
			g.DrawRectangle(Pens.Black, this.destOutputPartArea);
			
			// The same title bitmap is stretched into each strip before its border and heading
			// text are drawn.
			g.DrawImage(GUI.Current.bitmapTaxesTitles, this.destBakeryUsage);
			g.DrawRectangle(Pens.Black, this.destBakeryUsage);
			g.DrawImage(GUI.Current.bitmapTaxesTitles, this.destMillUsage);
			g.DrawRectangle(Pens.Black, this.destMillUsage);
			g.DrawImage(GUI.Current.bitmapTaxesTitles, this.destCourtCharge);
			g.DrawRectangle(Pens.Black, this.destCourtCharge);
			g.DrawImage(GUI.Current.bitmapTaxesTitles, this.destTenantChange);
			g.DrawRectangle(Pens.Black, this.destTenantChange);
			g.DrawImage(GUI.Current.bitmapTaxesTitles, this.destOutputPart);
			g.DrawRectangle(Pens.Black, this.destOutputPart);

			// The colour key makes pixels whose colour lies in the given range draw as
			// transparent, so only the coin shape shows over the textured background. All twelve
			// icon draws share this one ImageAttributes.
			ImageAttributes ia = new ImageAttributes();
			ia.SetColorKey(Color.FromArgb(150, 110, 60), Color.FromArgb(155, 114, 66));

			g.DrawImage(GUI.Current.goldIcon, this.destBakeryUsageGoldIcon, 0, 0, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height, GraphicsUnit.Pixel, ia);
			g.DrawImage(GUI.Current.goldIcon, this.destCourtChargeGoldIcon, 0, 0, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height, GraphicsUnit.Pixel, ia);
			g.DrawImage(GUI.Current.goldIcon, this.destMillUsageGoldIcon, 0, 0, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height, GraphicsUnit.Pixel, ia);
			g.DrawImage(GUI.Current.goldIcon, this.destTenantChangeGoldIcon, 0, 0, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height, GraphicsUnit.Pixel, ia);

			g.DrawImage(GUI.Current.silverIcon, this.destBakeryUsageSilverIcon, 0, 0, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height, GraphicsUnit.Pixel, ia);
			g.DrawImage(GUI.Current.silverIcon, this.destCourtChargeSilverIcon, 0, 0, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height, GraphicsUnit.Pixel, ia);
			g.DrawImage(GUI.Current.silverIcon, this.destMillUsageSilverIcon, 0, 0, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height, GraphicsUnit.Pixel, ia);
			g.DrawImage(GUI.Current.silverIcon, this.destTenantChangeSilverIcon, 0, 0, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height, GraphicsUnit.Pixel, ia);

			g.DrawImage(GUI.Current.copperIcon, this.destBakeryUsageCopperIcon, 0, 0, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height, GraphicsUnit.Pixel, ia);
			g.DrawImage(GUI.Current.copperIcon, this.destCourtChargeCopperIcon, 0, 0, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height, GraphicsUnit.Pixel, ia);
			g.DrawImage(GUI.Current.copperIcon, this.destMillUsageCopperIcon, 0, 0, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height, GraphicsUnit.Pixel, ia);
			g.DrawImage(GUI.Current.copperIcon, this.destTenantChangeCopperIcon, 0, 0, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height, GraphicsUnit.Pixel, ia);
			// Disposed after the last icon draw because every icon call above uses it.
			ia.Dispose();
			
			// Value box backgrounds are drawn before their text; the numbers are written at the
			// end of Draw.
			g.DrawImage(GUI.Current.bitmapValues, this.destBakeryUsageGoldValue);
			g.DrawRectangle(Pens.Black, this.destBakeryUsageGoldValue);
			g.DrawImage(GUI.Current.bitmapValues, this.destBakeryUsageSilverValue);
			g.DrawRectangle(Pens.Black, this.destBakeryUsageSilverValue);
			g.DrawImage(GUI.Current.bitmapValues, this.destBakeryUsageCopperValue);
			g.DrawRectangle(Pens.Black, this.destBakeryUsageCopperValue);
			
			g.DrawImage(GUI.Current.bitmapValues, this.destCourtChargeGoldValue);
			g.DrawRectangle(Pens.Black, this.destCourtChargeGoldValue);
			g.DrawImage(GUI.Current.bitmapValues, this.destCourtChargeSilverValue);
			g.DrawRectangle(Pens.Black, this.destCourtChargeSilverValue);
			g.DrawImage(GUI.Current.bitmapValues, this.destCourtChargeCopperValue);
			g.DrawRectangle(Pens.Black, this.destCourtChargeCopperValue);
			
			g.DrawImage(GUI.Current.bitmapValues, this.destMillUsageGoldValue);
			g.DrawRectangle(Pens.Black, this.destMillUsageGoldValue);
			g.DrawImage(GUI.Current.bitmapValues, this.destMillUsageSilverValue);
			g.DrawRectangle(Pens.Black, this.destMillUsageSilverValue);
			g.DrawImage(GUI.Current.bitmapValues, this.destMillUsageCopperValue);
			g.DrawRectangle(Pens.Black, this.destMillUsageCopperValue);
			
			g.DrawImage(GUI.Current.bitmapValues, this.destTenantChangeGoldValue);
			g.DrawRectangle(Pens.Black, this.destTenantChangeGoldValue);
			g.DrawImage(GUI.Current.bitmapValues, this.destTenantChangeSilverValue);
			g.DrawRectangle(Pens.Black, this.destTenantChangeSilverValue);
			g.DrawImage(GUI.Current.bitmapValues, this.destTenantChangeCopperValue);
			g.DrawRectangle(Pens.Black, this.destTenantChangeCopperValue);

			g.DrawImage(GUI.Current.bitmapValues, this.destOutputPartValue);
			g.DrawRectangle(Pens.Black, this.destOutputPartValue);

			// down & up things...
			if (over[0])
				g.DrawImage(GUI.Current.bitmapArrow1Over, this.destIncreaseBakeryUsage);
			else
				g.DrawImage(GUI.Current.bitmapArrow1, this.destIncreaseBakeryUsage);

			// Each arrow shows its "Over" bitmap while its hover flag is set; the flag index
			// follows the mapping described on the over field.
			if (over[1])
				g.DrawImage(GUI.Current.bitmapArrow0Over, this.destDecreaseBakeryUsage);
			else
				g.DrawImage(GUI.Current.bitmapArrow0, this.destDecreaseBakeryUsage);
						
			if (over[2])
				g.DrawImage(GUI.Current.bitmapArrow1Over, this.destIncreaseMillUsage);
			else
				g.DrawImage(GUI.Current.bitmapArrow1, this.destIncreaseMillUsage);

			if (over[3])
				g.DrawImage(GUI.Current.bitmapArrow0Over, this.destDecreaseMillUsage);
			else
				g.DrawImage(GUI.Current.bitmapArrow0, this.destDecreaseMillUsage);
						
			if (over[4])
				g.DrawImage(GUI.Current.bitmapArrow1Over, this.destIncreaseCourtCharge);
			else
				g.DrawImage(GUI.Current.bitmapArrow1, this.destIncreaseCourtCharge);

			if (over[5])
				g.DrawImage(GUI.Current.bitmapArrow0Over, this.destDecreaseCourtCharge);
			else
				g.DrawImage(GUI.Current.bitmapArrow0, this.destDecreaseCourtCharge);
						
			if (over[6])
				g.DrawImage(GUI.Current.bitmapArrow1Over, this.destIncreaseTenantChange);
			else
				g.DrawImage(GUI.Current.bitmapArrow1, this.destIncreaseTenantChange);

			if (over[7])
				g.DrawImage(GUI.Current.bitmapArrow0Over, this.destDecreaseTenantChange);
			else
				g.DrawImage(GUI.Current.bitmapArrow0, this.destDecreaseTenantChange);

			if (over[8])
				g.DrawImage(GUI.Current.bitmapArrow1Over, this.destIncreaseOutputPart);
			else
				g.DrawImage(GUI.Current.bitmapArrow1, this.destIncreaseOutputPart);

			if (over[9])
				g.DrawImage(GUI.Current.bitmapArrow0Over, this.destDecreaseOutputPart);
			else
				g.DrawImage(GUI.Current.bitmapArrow0, this.destDecreaseOutputPart);

			// Borders are drawn after the arrow bitmaps so the outline stays visible whichever
			// bitmap was used.
			g.DrawRectangle(Pens.Black, this.destIncreaseBakeryUsage);
			g.DrawRectangle(Pens.Black, this.destDecreaseBakeryUsage);
			g.DrawRectangle(Pens.Black, this.destIncreaseCourtCharge);
			g.DrawRectangle(Pens.Black, this.destDecreaseCourtCharge);
			g.DrawRectangle(Pens.Black, this.destIncreaseMillUsage);
			g.DrawRectangle(Pens.Black, this.destDecreaseMillUsage);
			g.DrawRectangle(Pens.Black, this.destIncreaseTenantChange);
			g.DrawRectangle(Pens.Black, this.destDecreaseTenantChange);
			g.DrawRectangle(Pens.Black, this.destIncreaseOutputPart);
			g.DrawRectangle(Pens.Black, this.destDecreaseOutputPart);

			// Text is drawn last so no later image covers it.
			g.DrawString("Taxes", GUI.Current.fontTitles, Brushes.Black, this.destTitle);

			g.DrawString(sBakeryUsage, GUI.Current.fontTitles, Brushes.Black, this.destBakeryUsage);
			g.DrawString(sMillUsage, GUI.Current.fontTitles, Brushes.Black, this.destMillUsage);
			g.DrawString(sCourtCharge, GUI.Current.fontTitles, Brushes.Black, this.destCourtCharge);
			g.DrawString(sTenantChange, GUI.Current.fontTitles, Brushes.Black, this.destTenantChange);
			g.DrawString(sOutputPart, GUI.Current.fontTitles, Brushes.Black, this.destOutputPart);

			// Numbers are right-aligned by starting the rectangle at box.Right minus the measured
			// text width. Example: a box ending at x=150 with text 14 pixels wide starts the text
			// at x=136, so its end meets the box's right edge.
			g.DrawString(Taxes.BakeryUsage.GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBakeryUsageGoldValue.Right - (int)g.MeasureString(Taxes.BakeryUsage.GoldenCoins.ToString(), GUI.Current.fontDigits).Width, this.destBakeryUsageGoldValue.Y, this.destBakeryUsageGoldValue.Width, this.destBakeryUsageGoldValue.Height));
			g.DrawString(Taxes.BakeryUsage.SilverCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBakeryUsageSilverValue.Right - (int)g.MeasureString(Taxes.BakeryUsage.SilverCoins.ToString(), GUI.Current.fontDigits).Width, this.destBakeryUsageSilverValue.Y, this.destBakeryUsageSilverValue.Width, this.destBakeryUsageSilverValue.Height));
			g.DrawString(Taxes.BakeryUsage.CopperCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBakeryUsageCopperValue.Right - (int)g.MeasureString(Taxes.BakeryUsage.CopperCoins.ToString(), GUI.Current.fontDigits).Width, this.destBakeryUsageCopperValue.Y, this.destBakeryUsageCopperValue.Width, this.destBakeryUsageCopperValue.Height));

			g.DrawString(Taxes.CourtCharge.GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destCourtChargeGoldValue.Right - (int)g.MeasureString(Taxes.CourtCharge.GoldenCoins.ToString(), GUI.Current.fontDigits).Width, this.destCourtChargeGoldValue.Y, this.destCourtChargeGoldValue.Width, this.destCourtChargeGoldValue.Height));
			g.DrawString(Taxes.CourtCharge.SilverCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destCourtChargeSilverValue.Right - (int)g.MeasureString(Taxes.CourtCharge.SilverCoins.ToString(), GUI.Current.fontDigits).Width, this.destCourtChargeSilverValue.Y, this.destCourtChargeSilverValue.Width, this.destCourtChargeSilverValue.Height));
			g.DrawString(Taxes.CourtCharge.CopperCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destCourtChargeCopperValue.Right - (int)g.MeasureString(Taxes.CourtCharge.CopperCoins.ToString(), GUI.Current.fontDigits).Width, this.destCourtChargeCopperValue.Y, this.destCourtChargeCopperValue.Width, this.destCourtChargeCopperValue.Height));

			g.DrawString(Taxes.MillUsage.GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destMillUsageGoldValue.Right - (int)g.MeasureString(Taxes.MillUsage.GoldenCoins.ToString(), GUI.Current.fontDigits).Width, this.destMillUsageGoldValue.Y, this.destMillUsageGoldValue.Width, this.destMillUsageGoldValue.Height));
			g.DrawString(Taxes.MillUsage.SilverCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destMillUsageSilverValue.Right - (int)g.MeasureString(Taxes.MillUsage.SilverCoins.ToString(), GUI.Current.fontDigits).Width, this.destMillUsageSilverValue.Y, this.destMillUsageSilverValue.Width, this.destMillUsageSilverValue.Height));
			g.DrawString(Taxes.MillUsage.CopperCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destMillUsageCopperValue.Right - (int)g.MeasureString(Taxes.MillUsage.CopperCoins.ToString(), GUI.Current.fontDigits).Width, this.destMillUsageCopperValue.Y, this.destMillUsageCopperValue.Width, this.destMillUsageCopperValue.Height));

			g.DrawString(Taxes.TenantChange.GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destTenantChangeGoldValue.Right - (int)g.MeasureString(Taxes.TenantChange.GoldenCoins.ToString(), GUI.Current.fontDigits).Width, this.destTenantChangeGoldValue.Y, this.destTenantChangeGoldValue.Width, this.destTenantChangeGoldValue.Height));
			g.DrawString(Taxes.TenantChange.SilverCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destTenantChangeSilverValue.Right - (int)g.MeasureString(Taxes.TenantChange.SilverCoins.ToString(), GUI.Current.fontDigits).Width, this.destTenantChangeSilverValue.Y, this.destTenantChangeSilverValue.Width, this.destTenantChangeSilverValue.Height));
			g.DrawString(Taxes.TenantChange.CopperCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destTenantChangeCopperValue.Right - (int)g.MeasureString(Taxes.TenantChange.CopperCoins.ToString(), GUI.Current.fontDigits).Width, this.destTenantChangeCopperValue.Y, this.destTenantChangeCopperValue.Width, this.destTenantChangeCopperValue.Height));

			// The output part is a single value, shown with the same right alignment as the coin
			// counts.
			g.DrawString(Taxes.OutputPart.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destOutputPartValue.Right - (int)g.MeasureString(Taxes.OutputPart.ToString(), GUI.Current.fontDigits).Width, this.destOutputPartValue.Y, this.destOutputPartValue.Width, this.destOutputPartValue.Height));
		}

		#endregion

		#region Close(), Location, DestClose, DestArea

		/// <summary>
		/// Closes this TaxesW
		/// </summary>
		public override void Close()
		{
			// Close goes through the same event as the close button, so TaxesW_TaxesCloseEvent and
			// any other listener run the same teardown.
			OnTaxesCloseEvent(EventArgs.Empty);
		}

		/// <summary>
		/// Gets or sets the location of this TaxesW
		/// </summary>
		public Point Location
		{
			// Setting the location rebuilds every rectangle through Init; it does not repaint the
			// old or new area.
			get { return this.location; }
			set
			{
				this.location = value;
				Init();
			}
		}
		
		/// <summary>
		/// Get the bounds of this TaxesW in the screen
		/// </summary>
		public override Rectangle DestArea
		{
			// Returns the rectangle built by Init, so it reflects the latest Location.
			get { return this.destArea; }		
		}

		/// <summary>
		/// Gets the bounds of the close button in the screen
		/// </summary>
		public Rectangle DestClose
		{
			// Same close rectangle that ClickEventHandler and MouseMoveEventHandler hit-test.
			get { return this.destClose; }
		}

		#endregion

		#region Events

		/// <summary>
		/// Synchronized accessors lock on this instance, so concurrent add and remove calls on the
		/// same window run one at a time.
		/// </summary>
		public event EventHandler TaxesCloseEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.eClose += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.eClose -= value; }
		}

		public event guiIntHandler IncreaseEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { eIncreaseEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { eIncreaseEvent -= value; }
		}
		public event guiIntHandler DecreaseEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { eDecreaseEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { eDecreaseEvent -= value; }
		}
		public event guiIntHandler KeyPressedEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { eKeyPressEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { eKeyPressEvent -= value; }
		}

		public event guiIntHandler MouseMoveEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { eMouseMoveEvent += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { eMouseMoveEvent -= value; }
		}

		/// <summary>
		/// Each On* method skips the call when no handler is attached; the constructor attaches one
		/// to each event.
		/// </summary>
		public void OnIncreaseEvent(int arg)
		{
			if (this.eIncreaseEvent != null)
				this.eIncreaseEvent(arg);
		}
		public void OnDecreaseEvent(int arg)
		{
			if (this.eDecreaseEvent != null)
				this.eDecreaseEvent(arg);
		}
		public void OnMouseMoveEvent(int arg)
		{
			if (this.eMouseMoveEvent != null)
				this.eMouseMoveEvent(arg);
		}
		public void OnKeyPressedEvent(int arg)
		{
			if (this.eKeyPressEvent != null)
				this.eKeyPressEvent(arg);
		}
		/// <summary>
		/// Passes this window as sender to every close handler.
		/// </summary>
		public void OnTaxesCloseEvent(EventArgs arg)
		{
			if (this.eClose != null)
				this.eClose(this, arg);
		}

		#region Event Handlers

		#region TaxesW

		/// <summary>
		/// Tears down the window: detaches its input handlers, clears GuiStore slot 1 and repaints
		/// the region it covered.
		/// </summary>
		private void TaxesW_TaxesCloseEvent(Object sender, EventArgs e)
		{
			// Drawing hack
			Rectangle destAreaTemp = new Rectangle(DestArea.X, DestArea.Y, DestArea.Width + 2, DestArea.Height + 2);

            // Removing the handlers stops further clicks, moves and keys from reaching this window
            // once it is gone from the store.
            Control.FromHandle(GUI.Current.Handle).MouseDown -= this.ClickEventHandler;
			Control.FromHandle(GUI.Current.Handle).MouseMove -= this.MouseMoveEventHandler;
			Control.FromHandle(GUI.Current.Handle).KeyPress -= this.KeyPressEventHandler;
			
			GUI.Current.GuiStore[1] = null;
			// Repaints the former window area after the slot is cleared, so whatever lies beneath
			// is drawn there.
			GUI.Current.Draw(destAreaTemp);
		}

		/// <summary>
		/// Turns a key event into a change of the focused section: arg 1 increases and any other
		/// value decreases. Example: with focused = 2 and 'd' pressed, arg is 0 and
		/// OnDecreaseEvent(2) lowers the court charge. With focused at -1, nothing happens.
		/// </summary>
		private void TaxesW_KeyPressedEvent(int arg)
		{
			switch (this.focused)
			{
				case 0:
					if (arg == 1)
						OnIncreaseEvent(0);
					else
						OnDecreaseEvent(0);
					break;

				case 1:
					if (arg == 1)
						OnIncreaseEvent(1);
					else
						OnDecreaseEvent(1);
					break;

				case 2:
					if (arg == 1)
						OnIncreaseEvent(2);
					else
						OnDecreaseEvent(2);
					break;

				case 3:
					if (arg == 1)
						OnIncreaseEvent(3);
					else
						OnDecreaseEvent(3);
					break;				
				
				case 4:
					if (arg == 1)
						OnIncreaseEvent(4);
					else
						OnDecreaseEvent(4);
					break;
			}			
		}

		/// <summary>
		/// Hover codes: -1 and -10 mean the pointer entered or left the close button. Otherwise the
		/// tens digit is the over index and the units digit is 1 for entering or 0 for leaving; for
		/// example, 51 sets over[5], the court decrease arrow. Each case updates the flag and
		/// repaints.
		/// </summary>
		private void TaxesW_MouseMoveEvent(int arg)
		{
			switch (arg)
			{
				case -1:
					this.closeOver = true;
					GUI.Current.Draw(this.destClose);
					break;

				case -10:
					this.closeOver = false;
					GUI.Current.Draw(this.destClose);
					break;
							
				// The bakery cases repaint the whole bakery section, which covers both of its
				// arrows; the remaining cases repaint only the affected arrow.
				case 0:
					this.over[0] = false;
					GUI.Current.Draw(this.destBakeryUsageArea);
					break;

				case 1:
					this.over[0] = true;
					GUI.Current.Draw(this.destBakeryUsageArea);
					break;
							
				case 10:
					this.over[1] = false;
					GUI.Current.Draw(this.destBakeryUsageArea);
					break;

				case 11:
					this.over[1] = true;
					GUI.Current.Draw(this.destBakeryUsageArea);
					break;				
				
				case 20:
					this.over[2] = false;
					GUI.Current.Draw(this.destIncreaseMillUsage);
					break;

				case 21:
					this.over[2] = true;
					GUI.Current.Draw(this.destIncreaseMillUsage);
					break;
							
				case 30:
					this.over[3] = false;
					GUI.Current.Draw(this.destDecreaseMillUsage);
					break;

				case 31:
					this.over[3] = true;
					GUI.Current.Draw(this.destDecreaseMillUsage);
					break;
				
				case 40:
					this.over[4] = false;
					GUI.Current.Draw(this.destIncreaseCourtCharge);
					break;

				case 41:
					this.over[4] = true;
					GUI.Current.Draw(this.destIncreaseCourtCharge);
					break;
							
				case 50:
					this.over[5] = false;
					GUI.Current.Draw(this.destDecreaseCourtCharge);
					break;

				case 51:
					this.over[5] = true;
					GUI.Current.Draw(this.destDecreaseCourtCharge);
					break;				
				
				case 60:
					this.over[6] = false;
					GUI.Current.Draw(this.destIncreaseTenantChange);
					break;

				case 61:
					this.over[6] = true;
					GUI.Current.Draw(this.destIncreaseTenantChange);
					break;
							
				case 70:
					this.over[7] = false;
					GUI.Current.Draw(this.destDecreaseTenantChange);
					break;

				case 71:
					this.over[7] = true;
					GUI.Current.Draw(this.destDecreaseTenantChange);
					break;				
				
				case 80:
					this.over[8] = false;
					GUI.Current.Draw(this.destIncreaseOutputPart);
					break;

				case 81:
					this.over[8] = true;
					GUI.Current.Draw(this.destIncreaseOutputPart);
					break;
							
				case 90:
					this.over[9] = false;
					GUI.Current.Draw(this.destDecreaseOutputPart);
					break;

				case 91:
					this.over[9] = true;
					GUI.Current.Draw(this.destDecreaseOutputPart);
					break;
			}
		}

		/// <summary>
		/// Gui's mouse click event handler
		/// </summary>
		/// <param name="s">The sender</param>
		/// <param name="args">Arguments with all the details</param>
		public void ClickEventHandler(Object s, MouseEventArgs args)
		{
			// Only clicks inside the window are handled. The close button is tested first, then
			// the sections from top to bottom; they do not overlap, so at most one branch runs.
			if (this.destArea.Contains(new Point(args.X, args.Y)))
			{
				if (this.destClose.Contains(new Point(args.X, args.Y)))
				{
					AudioEngine.Play("Click");
					OnTaxesCloseEvent(EventArgs.Empty);	
				}

				// BakeryUsage area
				else if (this.destBakeryUsageArea.Contains(new Point(args.X, args.Y)))
				{
					// Focus moves to the section on any click inside it, even one that misses both
					// arrows, so key presses then apply to that section.
					this.focused = 0;
					
					if (this.destIncreaseBakeryUsage.Contains(new Point(args.X, args.Y)))
					{
						AudioEngine.Play("Click");
						OnIncreaseEvent(0);
					}

					else if (this.destDecreaseBakeryUsage.Contains(new Point(args.X, args.Y)))
					{
                        AudioEngine.Play("Click");
                        OnDecreaseEvent(0);
                    }
				}

				// MillUsage area
				else if (this.destMillUsageArea.Contains(new Point(args.X, args.Y)))
				{
					this.focused = 1;
					
					if (this.destIncreaseMillUsage.Contains(new Point(args.X, args.Y)))
					{
						AudioEngine.Play("Click");
						OnIncreaseEvent(1);
					}

					else if (this.destDecreaseMillUsage.Contains(new Point(args.X, args.Y)))
					{
                        AudioEngine.Play("Click");
                        OnDecreaseEvent(1);
                    }
				}
				
				// CourtCharge area
				else if (this.destCourtChargeArea.Contains(new Point(args.X, args.Y)))
				{
					this.focused = 2;

					if (this.destIncreaseCourtCharge.Contains(new Point(args.X, args.Y)))
					{
						AudioEngine.Play("Click");
						OnIncreaseEvent(2);
					}

					else if (this.destDecreaseCourtCharge.Contains(new Point(args.X, args.Y)))
					{
                        AudioEngine.Play("Click");
                        OnDecreaseEvent(2);
                    }
				}

				// TenantChange area
				else if (this.destTenantChangeArea.Contains(new Point(args.X, args.Y)))
				{
					this.focused = 3;

					if (this.destIncreaseTenantChange.Contains(new Point(args.X, args.Y)))
					{
						AudioEngine.Play("Click");
						OnIncreaseEvent(3);
					}
					else if (this.destDecreaseTenantChange.Contains(new Point(args.X, args.Y)))
					{
						AudioEngine.Play("Click");
						OnDecreaseEvent(3);
					}
				}

				// OuputPart
				else if (this.destOutputPartArea.Contains(new Point(args.X, args.Y)))
				{
					this.focused = 4;

					if (this.destIncreaseOutputPart.Contains(new Point(args.X, args.Y)))
					{
						AudioEngine.Play("Click");
						OnIncreaseEvent(4);
					}
					else if (this.destDecreaseOutputPart.Contains(new Point(args.X, args.Y)))
					{
						AudioEngine.Play("Click");
						OnDecreaseEvent(4);
					}
				}
			}
		}

		/// <summary>
		/// Checks the close button and all ten arrows on every move but raises an event only when a
		/// hover state changes, so the repaint happens once per enter or leave instead of on every
		/// pixel of movement. It does not check destArea first.
		/// </summary>
		public void MouseMoveEventHandler(Object a, MouseEventArgs e)
		{
			if (this.destClose.Contains(e.X, e.Y))
			{
				if (!this.closeOver)
					OnMouseMoveEvent(-1);
			}
			else
			{
				if (this.closeOver)
					OnMouseMoveEvent(-10);
			}
			
			if (this.destIncreaseBakeryUsage.Contains(e.X, e.Y))
			{
				if (!this.over[0])
					OnMouseMoveEvent(1);
			}
			else
			{
				if (this.over[0])
					OnMouseMoveEvent(0);
			}
			
			if (this.destDecreaseBakeryUsage.Contains(e.X, e.Y))
			{
				if (!this.over[1])
					OnMouseMoveEvent(11);
			}
			else
			{
				if (this.over[1])
					OnMouseMoveEvent(10);
			}
			
			if (this.destIncreaseMillUsage.Contains(e.X, e.Y))
			{
				if (!this.over[2])
					OnMouseMoveEvent(21);
			}
			else
			{
				if (this.over[2])
					OnMouseMoveEvent(20);
			}
						
			if (this.destDecreaseMillUsage.Contains(e.X, e.Y))
			{
				if (!this.over[3])
					OnMouseMoveEvent(31);
			}
			else
			{
				if (this.over[3])
					OnMouseMoveEvent(30);
			}
						
			if (this.destIncreaseCourtCharge.Contains(e.X, e.Y))
			{
				if (!this.over[4])
					OnMouseMoveEvent(41);
			}
			else
			{
				if (this.over[4])
					OnMouseMoveEvent(40);
			}
						
			if (this.destDecreaseCourtCharge.Contains(e.X, e.Y))
			{
				if (!this.over[5])
					OnMouseMoveEvent(51);
			}
			else
			{
				if (this.over[5])
					OnMouseMoveEvent(50);
			}
						
			if (this.destIncreaseTenantChange.Contains(e.X, e.Y))
			{
				if (!this.over[6])
					OnMouseMoveEvent(61);
			}
			else
			{
				if (this.over[6])
					OnMouseMoveEvent(60);
			}
						
			if (this.destDecreaseTenantChange.Contains(e.X, e.Y))
			{
				if (!this.over[7])
					OnMouseMoveEvent(71);
			}
			else
			{
				if (this.over[7])
					OnMouseMoveEvent(70);
			}
						
			if (this.destIncreaseOutputPart.Contains(e.X, e.Y))
			{
				if (!this.over[8])
					OnMouseMoveEvent(81);
			}
			else
			{
				if (this.over[8])
					OnMouseMoveEvent(80);
			}
						
			if (this.destDecreaseOutputPart.Contains(e.X, e.Y))
			{
				if (!this.over[9])
					OnMouseMoveEvent(91);
			}
			else
			{
				if (this.over[9])
					OnMouseMoveEvent(90);
			}
		}

		/// <summary>
		/// KeyPress event handler: emits an event in direction with the given value
		/// </summary>
		/// <param name="s">The sender</param>
		/// <param name="e">Argumetns with the keypress details</param>
		public void KeyPressEventHandler(Object s, KeyPressEventArgs e)
		{
			// 'i' and '&' request an increase (arg 1), and 'd' and '(' request a decrease (arg 0).
			// An apostrophe and every other character raise no event.
			switch (e.KeyChar)
			{
				case 'i':
					OnKeyPressedEvent(1);
					break;

				case 'd':
					OnKeyPressedEvent(0);
					break;

				case '&':
					OnKeyPressedEvent(1);
					break;

				case '(':
					OnKeyPressedEvent(0);
					break;

				case '\'':
					break;
			}
		}

		/// <summary>
		/// Applies one step of increase to the chosen tax on the active manor's Tax, then repaints
		/// that section so the new value appears. This handler applies no bound of its own, and an
		/// index outside 0–4 does nothing.
		/// </summary>
		private void TaxesW_IncreaseEvent(int arg)
		{
			int what = arg;

			switch (what)
			{
				case 0://bakery usage 
					// Goes straight through World.ActiveWorld.ActiveManor, the same object the
					// Taxes property returns.
					World.ActiveWorld.ActiveManor.Tax.IncreaseBakeryUsage();
					// Repainting the whole section box also refreshes all three coin boxes, so a
					// change that moves value between gold, silver and copper is fully shown.
					GUI.Current.Draw(this.destBakeryUsageArea);
					break;

				case 1://mill usage 
					World.ActiveWorld.ActiveManor.Tax.IncreaseMillUsage();
					GUI.Current.Draw(this.destMillUsageArea);
					break;

				case 2://court charge 
					World.ActiveWorld.ActiveManor.Tax.IncreaseCourtCharge();
					GUI.Current.Draw(this.destCourtChargeArea);
					break;

				case 3://tenant change 
					World.ActiveWorld.ActiveManor.Tax.IncreaseTenantChange();
					GUI.Current.Draw(this.destTenantChangeArea);
					break;

				case 4://output part
					World.ActiveWorld.ActiveManor.Tax.IncreaseOutputPart();
					GUI.Current.Draw(this.destOutputPartArea);
					break;
			}
		}

		/// <summary>
		/// Mirrors TaxesW_IncreaseEvent with the Decrease methods, using the same 0–4 section
		/// indices and repainting the same section boxes.
		/// </summary>
		private void TaxesW_DecreaseEvent(int arg)
		{
			int what = arg;

			switch (what)
			{
				case 0://bakery usage 
					World.ActiveWorld.ActiveManor.Tax.DecreaseBakeryUsage();
					GUI.Current.Draw(this.destBakeryUsageArea);
					break;

				case 1://mill usage 
					World.ActiveWorld.ActiveManor.Tax.DecreaseMillUsage();
					GUI.Current.Draw(this.destMillUsageArea);
					break;

				case 2://court charge 
					World.ActiveWorld.ActiveManor.Tax.DecreaseCourtCharge();
					GUI.Current.Draw(this.destCourtChargeArea);
					break;

				case 3://tenant change 
					World.ActiveWorld.ActiveManor.Tax.DecreaseTenantChange();
					GUI.Current.Draw(this.destTenantChangeArea);
					break;

				case 4://output part
					World.ActiveWorld.ActiveManor.Tax.DecreaseOutputPart();
					GUI.Current.Draw(this.destOutputPartArea);
					break;
			}
		}

		#endregion
		#endregion
		#endregion
	}
}

/*
 * Shows a fixed-size warehouse panel on the main game control. Init lays out its rectangles, Draw
 * paints the panel with the active manor's current stock counts, and two handlers hit-test the raw
 * MouseDown and MouseMove events of the control found through GUI.Current.Handle. Mouse input
 * flows from ClickEventHandler and MouseMoveEventHandler into the On* raisers, which invoke the
 * public events. The constructor subscribes the class's own WarehouseW_* handlers to those events,
 * so raising one runs the built-in behavior before any outside subscriber. Hover state lives in
 * the seven-slot over array, which MouseMoveEventHandler reads and WarehouseW_MouseMoveEvent
 * writes before asking GUI.Current to repaint just the affected rectangle; closing unhooks both
 * mouse handlers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace ELBEFEN
{
	public class WarehouseW: IGui
	{
		/// <summary>
		/// Keys handed to the active manor's Warehouse.Count. Init and Draw use matching string
		/// literals for the visible labels, so changing a key here does not change the text shown.
		/// </summary>
		private const string sWine = "Wine";
		
		private const string sWood = "Wood";
		
		private const string sStone = "Stone";
		
		private const string sOre = "Ore";
		
		private const string sSwords = "Swords";
		
		private const string sArmor = "Armor";
		
		private const string sHorses = "Horses";
		
		/// <summary>
		/// Each count property queries the active manor's warehouse on every read, so Draw always
		/// shows current stock. Nothing is cached here, and the whole
		/// Elements.World.ActiveWorld.ActiveManor chain must be non-null while the panel paints.
		/// </summary>
		public int WineCount
		{
			get
			{
				return Elements.World.ActiveWorld.ActiveManor.Warehouse.Count(WarehouseW.sWine);
			}
			
		}
		
		public int WoodCount
		{
			get
			{
				return Elements.World.ActiveWorld.ActiveManor.Warehouse.Count(WarehouseW.sWood);
			}
			
		}
		
		public int StoneCount
		{
			get
			{
				return Elements.World.ActiveWorld.ActiveManor.Warehouse.Count(WarehouseW.sStone);
			}
			
		}
		
		public int OreCount
		{
			get
			{
				return Elements.World.ActiveWorld.ActiveManor.Warehouse.Count(WarehouseW.sOre);
			}
			
		}
		
		public int SwordsCount
		{
			get
			{
				return Elements.World.ActiveWorld.ActiveManor.Warehouse.Count(WarehouseW.sSwords);
			}
			
		}
		
		public int ArmorCount
		{
			get
			{
				return Elements.World.ActiveWorld.ActiveManor.Warehouse.Count(WarehouseW.sArmor);
			}
			
		}
		
		public int HorsesCount
		{
			get
			{
				return Elements.World.ActiveWorld.ActiveManor.Warehouse.Count(WarehouseW.sHorses);
			}
			
		}
		
		/// <summary>
		/// Top-left corner of the panel in the control's coordinates. Every rectangle below is
		/// derived from it in Init, so changing it through Location keeps them in step.
		/// </summary>
		private Point location;
		
		private int width;
		
		private int height;
		
		/// <summary>
		/// Hover flags indexed 0 Forge swords, 1 Forge armor, 2 Train horses, 3 Equip knights, 4
		/// Feast, 5 close button, 6 market button. Draw picks the "Over" bitmap for a region while
		/// its flag is true.
		/// </summary>
		private bool[] over;
		
		/// <summary>
		/// Whole-panel bounds. ClickEventHandler ignores any click outside it, and the close
		/// handler repaints it, plus a two-pixel margin, when the panel goes away.
		/// </summary>
		private System.Drawing.Rectangle destArea;
		
		private System.Drawing.Rectangle destTitle;
		
		private System.Drawing.Rectangle destBody;
		
		private System.Drawing.Rectangle destMarket;
		
		private System.Drawing.Rectangle destClose;
		
		/// <summary>
		/// Label rectangles for the seven resource rows, stacked 24 pixels apart (16 high plus an
		/// 8-pixel gap) and as wide as the measured text.
		/// </summary>
		private System.Drawing.Rectangle destWine;
		
		private System.Drawing.Rectangle destWood;
		
		private System.Drawing.Rectangle destStone;
		
		private System.Drawing.Rectangle destOre;
		
		private System.Drawing.Rectangle destSwords;
		
		private System.Drawing.Rectangle destArmor;
		
		private System.Drawing.Rectangle destHorses;
		
		/// <summary>
		/// Boxes holding the counts, each 70 wide and aligned 4 pixels in from the body's right
		/// edge.
		/// </summary>
		private System.Drawing.Rectangle destWineValue;
		
		private System.Drawing.Rectangle destWoodValue;
		
		private System.Drawing.Rectangle destStoneValue;
		
		private System.Drawing.Rectangle destOreValue;
		
		private System.Drawing.Rectangle destSwordsValue;
		
		private System.Drawing.Rectangle destArmorValue;
		
		private System.Drawing.Rectangle destHorsesValue;
		
		/// <summary>
		/// Icons sit just left of each value box, vertically centered on its row.
		/// </summary>
		private System.Drawing.Rectangle destWineIcon;
		
		private System.Drawing.Rectangle destWoodIcon;
		
		private System.Drawing.Rectangle destStoneIcon;
		
		private System.Drawing.Rectangle destOreIcon;
		
		private System.Drawing.Rectangle destSwordsIcon;
		
		private System.Drawing.Rectangle destArmorIcon;
		
		private System.Drawing.Rectangle destHorsesIcon;
		
		/// <summary>
		/// The five action buttons all share bitmapWarehouseButton's width and a fixed height of
		/// 16.
		/// </summary>
		private System.Drawing.Rectangle destFeast;
		
		private System.Drawing.Rectangle destForgeSwords;
		
		private System.Drawing.Rectangle destForgeArmor;
		
		private System.Drawing.Rectangle destTrainHorses;
		
		private System.Drawing.Rectangle destEquipKnights;
		
		/// <summary>
		/// Backing delegates for the events below. The constructor adds the class's own handler to
		/// each one first, so they stay non-null unless that handler is removed through the event.
		/// </summary>
		private EventHandler warehouseCloseHandler;
		
		private guiEmptyHandler forgeSwordsClickHandler;
		
		private guiEmptyHandler forgeArmorClickHandler;
		
		private guiEmptyHandler trainHorsesClickHandler;
		
		private guiEmptyHandler equipKnightsClickHandler;
		
		private guiEmptyHandler feastClickHandler;
		
		private EventHandler marketClickHandler;
		
		private guiIntHandler mouseMoveHandler;
		
		/// <summary>
		/// GUI.Current and its bitmaps and fonts must already exist, because Init reads their sizes
		/// and the constructor hooks into the control behind GUI.Current.Handle.
		/// </summary>
		public WarehouseW(Point location)
		{
			this.location = location;
			this.width = 160;
			this.height = 342;
			// Seven flags, one per hoverable region; all start false, so every button is first
			// drawn in its normal state.
			this.over = new bool[7];
			// Layout is computed before the mouse handlers are attached, because those handlers
			// hit-test the rectangles that Init fills.
			this.Init();
			// Self-subscription: each On* raiser invokes these handlers, which carry the panel's
			// real behavior, and outside code added to the same events runs after them.
			this.warehouseCloseHandler += new EventHandler(this.WarehouseW_WarehouseCloseEvent);
			this.marketClickHandler += new EventHandler(this.WarehouseW_MarketClickEvent);
			this.equipKnightsClickHandler += new guiEmptyHandler(this.WarehouseW_EquipKnightsClickEvent);
			this.forgeSwordsClickHandler += new guiEmptyHandler(this.WarehouseW_ForgeSwordsClickEvent);
			this.forgeArmorClickHandler += new guiEmptyHandler(this.WarehouseW_ForgeArmorClickEvent);
			this.trainHorsesClickHandler += new guiEmptyHandler(this.WarehouseW_TrainHorsesClickEvent);
			this.feastClickHandler += new guiEmptyHandler(this.WarehouseW_FeastClickEvent);
			this.mouseMoveHandler += new guiIntHandler(this.WarehouseW_MouseMoveEvent);
			// Hooks the raw WinForms mouse events of the main control.
			// WarehouseW_WarehouseCloseEvent removes exactly these two delegates, which works
			// because delegate equality compares target and method.
			Control.FromHandle(GUI.Current.Handle).MouseDown += new MouseEventHandler(this.ClickEventHandler);
			Control.FromHandle(GUI.Current.Handle).MouseMove += new MouseEventHandler(this.MouseMoveEventHandler);
		}
		
		/// <summary>
		/// Recomputes all rectangles from location, width and height. With bitmapClose height h and
		/// bitmapTT height t, the title spans Y+4 to Y+4+h, and the body starts at Y+8+h. The body
		/// is 342-h-16-t tall, so it ends at Y+334-t. The market button starts 4 below that and
		/// ends at Y+338, leaving 4 pixels to the panel's bottom edge whatever h and t are.
		/// </summary>
		private void Init()
		{
			// A 2x2 scratch bitmap exists only to get a Graphics for MeasureString; both are
			// disposed at the end of Init.
			Bitmap bitmap = new Bitmap(2, 2);
			Graphics graphics = Graphics.FromImage(bitmap);
			// With a 70-wide value box and the body running from panel X+4 to X+156, each box
			// spans panel X+82 to X+152.
			int valueWidth = 70;
			int labelHeight = 16;
			this.destArea = new System.Drawing.Rectangle(this.location.X, this.location.Y, this.width, this.height);
			this.destTitle = new System.Drawing.Rectangle(this.destArea.X, this.destArea.Y + 4, this.destArea.Width, GUI.Current.bitmapClose.Height);
			// The close button is right-aligned in the title with a 16-pixel gap from the panel's
			// right edge, and it is as tall as the title.
			this.destClose = new System.Drawing.Rectangle(this.destTitle.Right - GUI.Current.bitmapClose.Width - 16, this.destTitle.Y, GUI.Current.bitmapClose.Width, GUI.Current.bitmapClose.Height);
			this.destBody = new System.Drawing.Rectangle(this.destTitle.X + 4, this.destTitle.Bottom + 4, this.destArea.Width - 8, this.destArea.Height - this.destTitle.Height - 16 - GUI.Current.bitmapTT.Height);
			this.destMarket = new System.Drawing.Rectangle(this.destBody.X, this.destBody.Bottom + 4, GUI.Current.bitmapTT.Width, GUI.Current.bitmapTT.Height);
			// Wine starts at body.Y+12 and each following row is 24 lower, so Horses spans
			// body.Y+156 to body.Y+172. Label width is the measured text width plus 2, truncated
			// to int.
			this.destWine = new System.Drawing.Rectangle(this.destBody.X + 4, this.destBody.Y + 12, (int)(graphics.MeasureString("Wine", GUI.Current.fontSmall).Width + 2f), labelHeight);
			this.destWood = new System.Drawing.Rectangle(this.destWine.X, this.destWine.Bottom + 8, (int)(graphics.MeasureString("Wood", GUI.Current.fontSmall).Width + 2f), labelHeight);
			this.destStone = new System.Drawing.Rectangle(this.destWine.X, this.destWood.Bottom + 8, (int)(graphics.MeasureString("Stone", GUI.Current.fontSmall).Width + 2f), labelHeight);
			this.destOre = new System.Drawing.Rectangle(this.destWine.X, this.destStone.Bottom + 8, (int)(graphics.MeasureString("Ore", GUI.Current.fontSmall).Width + 2f), labelHeight);
			this.destSwords = new System.Drawing.Rectangle(this.destWine.X, this.destOre.Bottom + 8, (int)(graphics.MeasureString("Swords", GUI.Current.fontSmall).Width + 2f), labelHeight);
			this.destArmor = new System.Drawing.Rectangle(this.destWine.X, this.destSwords.Bottom + 8, (int)(graphics.MeasureString("Armor", GUI.Current.fontSmall).Width + 2f), labelHeight);
			this.destHorses = new System.Drawing.Rectangle(this.destWine.X, this.destArmor.Bottom + 8, (int)(graphics.MeasureString("Horses", GUI.Current.fontSmall).Width + 2f), labelHeight);
			// Value boxes take their row's Y and height from the matching label, so rows line up
			// even though the label widths differ.
			this.destWineValue = new System.Drawing.Rectangle(this.destBody.Right - valueWidth - 4, this.destWine.Y, valueWidth, this.destWine.Height);
			this.destWoodValue = new System.Drawing.Rectangle(this.destBody.Right - valueWidth - 4, this.destWood.Y, valueWidth, this.destWood.Height);
			this.destStoneValue = new System.Drawing.Rectangle(this.destBody.Right - valueWidth - 4, this.destStone.Y, valueWidth, this.destStone.Height);
			this.destOreValue = new System.Drawing.Rectangle(this.destBody.Right - valueWidth - 4, this.destOre.Y, valueWidth, this.destOre.Height);
			this.destSwordsValue = new System.Drawing.Rectangle(this.destBody.Right - valueWidth - 4, this.destSwords.Y, valueWidth, this.destSwords.Height);
			this.destArmorValue = new System.Drawing.Rectangle(this.destBody.Right - valueWidth - 4, this.destArmor.Y, valueWidth, this.destArmor.Height);
			this.destHorsesValue = new System.Drawing.Rectangle(this.destBody.Right - valueWidth - 4, this.destHorses.Y, valueWidth, this.destHorses.Height);
			// Icon X is the value box's left edge minus the icon width minus 4. Y centers the icon
			// in the 16-pixel row: a 12-pixel icon gets (16-12)/2 = 2 pixels of offset, and an
			// icon taller than 16 gets a negative offset and overhangs the row.
			this.destWineIcon = new System.Drawing.Rectangle(this.destWineValue.Left - GUI.Current.bitmapWineIcon.Width - 4, this.destWineValue.Y + (this.destWineValue.Height - GUI.Current.bitmapWineIcon.Height) / 2, GUI.Current.bitmapWineIcon.Width, GUI.Current.bitmapWineIcon.Height);
			this.destWoodIcon = new System.Drawing.Rectangle(this.destWoodValue.Left - GUI.Current.bitmapWoodIcon.Width - 4, this.destWoodValue.Y + (this.destWoodValue.Height - GUI.Current.bitmapWoodIcon.Height) / 2, GUI.Current.bitmapWoodIcon.Width, GUI.Current.bitmapWoodIcon.Height);
			this.destStoneIcon = new System.Drawing.Rectangle(this.destStoneValue.Left - GUI.Current.bitmapStoneIcon.Width - 4, this.destStoneValue.Y + (this.destStoneValue.Height - GUI.Current.bitmapStoneIcon.Height) / 2, GUI.Current.bitmapStoneIcon.Width, GUI.Current.bitmapStoneIcon.Height);
			this.destOreIcon = new System.Drawing.Rectangle(this.destOreValue.Left - GUI.Current.bitmapOreIcon.Width - 4, this.destOreValue.Y + (this.destOreValue.Height - GUI.Current.bitmapOreIcon.Height) / 2, GUI.Current.bitmapOreIcon.Width, GUI.Current.bitmapOreIcon.Height);
			this.destSwordsIcon = new System.Drawing.Rectangle(this.destSwordsValue.Left - GUI.Current.bitmapSwordsIcon.Width - 4, this.destSwordsValue.Y + (this.destSwordsValue.Height - GUI.Current.bitmapSwordsIcon.Height) / 2, GUI.Current.bitmapSwordsIcon.Width, GUI.Current.bitmapSwordsIcon.Height);
			this.destArmorIcon = new System.Drawing.Rectangle(this.destArmorValue.Left - GUI.Current.bitmapArmorIcon.Width - 4, this.destArmorValue.Y + (this.destArmorValue.Height - GUI.Current.bitmapArmorIcon.Height) / 2, GUI.Current.bitmapArmorIcon.Width, GUI.Current.bitmapArmorIcon.Height);
			this.destHorsesIcon = new System.Drawing.Rectangle(this.destHorsesValue.Left - GUI.Current.bitmapHorsesIcon.Width - 4, this.destHorsesValue.Y + (this.destHorsesValue.Height - GUI.Current.bitmapHorsesIcon.Height) / 2, GUI.Current.bitmapHorsesIcon.Width, GUI.Current.bitmapHorsesIcon.Height);
			// Buttons follow the Horses row. Forge swords spans body.Y+180 to 196, Forge armor 200
			// to 216 and Train horses 220 to 236. A 12-pixel gap then puts Equip knights at 248 to
			// 264 and Feast at 268 to 284.
			this.destForgeSwords = new System.Drawing.Rectangle(this.destBody.X + 4, this.destHorses.Bottom + 8, GUI.Current.bitmapWarehouseButton.Width, 16);
			this.destForgeArmor = new System.Drawing.Rectangle(this.destBody.X + 4, this.destForgeSwords.Bottom + 4, GUI.Current.bitmapWarehouseButton.Width, 16);
			this.destTrainHorses = new System.Drawing.Rectangle(this.destBody.X + 4, this.destForgeArmor.Bottom + 4, GUI.Current.bitmapWarehouseButton.Width, 16);
			this.destEquipKnights = new System.Drawing.Rectangle(this.destBody.X + 4, this.destTrainHorses.Bottom + 12, GUI.Current.bitmapWarehouseButton.Width, 16);
			this.destFeast = new System.Drawing.Rectangle(this.destBody.X + 4, this.destEquipKnights.Bottom + 4, GUI.Current.bitmapWarehouseButton.Width, 16);
			graphics.Dispose();
			bitmap.Dispose();
		}
		
		/// <summary>
		/// Paints the whole panel on every call. The hover-dependent parts read over, and the
		/// counts are re-queried from the warehouse, so a repaint after stock changes shows the new
		/// values.
		/// </summary>
		public override void Draw(Graphics g)
		{
			// Tiles bitmapF across the panel as the background; the brush is disposed right after
			// the fill.
			using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
				g.FillRectangle(brush, this.destArea);
			g.DrawRectangle(Pens.Black, this.destArea);
			g.DrawImage(GUI.Current.bitmapTitle, this.destTitle);
			g.DrawRectangle(Pens.Black, this.destBody);
			// The market and close buttons swap to their hover bitmaps only while over[6] and
			// over[5] are set.
			if (this.over[6])
			{
				g.DrawImage(GUI.Current.bitmapTTOver, this.destMarket);
			}
			else
			{
				g.DrawImage(GUI.Current.bitmapTT, this.destMarket);
			}
			g.DrawRectangle(Pens.Black, this.destMarket);
			if (this.over[5])
			{
				g.DrawImage(GUI.Current.bitmapCloseOver, this.destClose);
			}
			else
			{
				g.DrawImage(GUI.Current.bitmapClose, this.destClose);
			}
			g.DrawRectangle(Pens.Black, this.destTitle);
			// Buttons 0 to 4 share the same normal and hover bitmaps; only the label drawn later
			// tells them apart.
			if (this.over[0])
			{
				g.DrawImage(GUI.Current.bitmapWarehouseButtonOver, this.destForgeSwords);
			}
			else
			{
				g.DrawImage(GUI.Current.bitmapWarehouseButton, this.destForgeSwords);
			}
			g.DrawRectangle(Pens.Black, this.destForgeSwords);
			if (this.over[1])
			{
				g.DrawImage(GUI.Current.bitmapWarehouseButtonOver, this.destForgeArmor);
			}
			else
			{
				g.DrawImage(GUI.Current.bitmapWarehouseButton, this.destForgeArmor);
			}
			g.DrawRectangle(Pens.Black, this.destForgeArmor);
			if (this.over[2])
			{
				g.DrawImage(GUI.Current.bitmapWarehouseButtonOver, this.destTrainHorses);
			}
			else
			{
				g.DrawImage(GUI.Current.bitmapWarehouseButton, this.destTrainHorses);
			}
			g.DrawRectangle(Pens.Black, this.destTrainHorses);
			if (this.over[3])
			{
				g.DrawImage(GUI.Current.bitmapWarehouseButtonOver, this.destEquipKnights);
			}
			else
			{
				g.DrawImage(GUI.Current.bitmapWarehouseButton, this.destEquipKnights);
			}
			g.DrawRectangle(Pens.Black, this.destEquipKnights);
			if (this.over[4])
			{
				g.DrawImage(GUI.Current.bitmapWarehouseButtonOver, this.destFeast);
			}
			else
			{
				g.DrawImage(GUI.Current.bitmapWarehouseButton, this.destFeast);
			}
			g.DrawRectangle(Pens.Black, this.destFeast);
			// Value box backgrounds go down before the icons and text so those stay visible on
			// top.
			g.DrawImage(GUI.Current.bitmapValues, this.destWineValue);
			g.DrawRectangle(Pens.Black, this.destWineValue);
			g.DrawImage(GUI.Current.bitmapValues, this.destWoodValue);
			g.DrawRectangle(Pens.Black, this.destWoodValue);
			g.DrawImage(GUI.Current.bitmapValues, this.destStoneValue);
			g.DrawRectangle(Pens.Black, this.destStoneValue);
			g.DrawImage(GUI.Current.bitmapValues, this.destOreValue);
			g.DrawRectangle(Pens.Black, this.destOreValue);
			g.DrawImage(GUI.Current.bitmapValues, this.destSwordsValue);
			g.DrawRectangle(Pens.Black, this.destSwordsValue);
			g.DrawImage(GUI.Current.bitmapValues, this.destArmorValue);
			g.DrawRectangle(Pens.Black, this.destArmorValue);
			g.DrawImage(GUI.Current.bitmapValues, this.destHorsesValue);
			g.DrawRectangle(Pens.Black, this.destHorsesValue);
			// The color key makes icon pixels whose red, green and blue lie in 150–155, 110–114
			// and 60–66 transparent, so the panel shows through them. The attributes are disposed
			// once all seven icons are drawn.
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.SetColorKey(Color.FromArgb(150, 110, 60), Color.FromArgb(155, 114, 66));
			g.DrawImage(GUI.Current.bitmapWineIcon, this.destWineIcon, 0, 0, GUI.Current.bitmapWineIcon.Width, GUI.Current.bitmapWineIcon.Height, GraphicsUnit.Pixel, imageAttributes);
			g.DrawImage(GUI.Current.bitmapWoodIcon, this.destWoodIcon, 0, 0, GUI.Current.bitmapWoodIcon.Width, GUI.Current.bitmapWoodIcon.Height, GraphicsUnit.Pixel, imageAttributes);
			g.DrawImage(GUI.Current.bitmapStoneIcon, this.destStoneIcon, 0, 0, GUI.Current.bitmapStoneIcon.Width, GUI.Current.bitmapStoneIcon.Height, GraphicsUnit.Pixel, imageAttributes);
			g.DrawImage(GUI.Current.bitmapOreIcon, this.destOreIcon, 0, 0, GUI.Current.bitmapOreIcon.Width, GUI.Current.bitmapOreIcon.Height, GraphicsUnit.Pixel, imageAttributes);
			g.DrawImage(GUI.Current.bitmapSwordsIcon, this.destSwordsIcon, 0, 0, GUI.Current.bitmapSwordsIcon.Width, GUI.Current.bitmapSwordsIcon.Height, GraphicsUnit.Pixel, imageAttributes);
			g.DrawImage(GUI.Current.bitmapArmorIcon, this.destArmorIcon, 0, 0, GUI.Current.bitmapArmorIcon.Width, GUI.Current.bitmapArmorIcon.Height, GraphicsUnit.Pixel, imageAttributes);
			g.DrawImage(GUI.Current.bitmapHorsesIcon, this.destHorsesIcon, 0, 0, GUI.Current.bitmapHorsesIcon.Width, GUI.Current.bitmapHorsesIcon.Height, GraphicsUnit.Pixel, imageAttributes);
			imageAttributes.Dispose();
			// Text is drawn last so it lies over every bitmap.
			g.DrawString("Warehouse", GUI.Current.fontTitles, Brushes.Black, this.destTitle);
			// Button labels are centered: the X offset is (button width minus measured text width)
			// / 2 in integer math. For example, a 100-wide button and text measuring 63.4 give
			// (100-63)/2 = 18.
			g.DrawString("Forge swords", GUI.Current.fontSmall, Brushes.Black, new System.Drawing.Rectangle(this.destForgeSwords.X + (this.destForgeSwords.Width - (int)g.MeasureString("Forge swords", GUI.Current.fontSmall).Width) / 2, this.destForgeSwords.Y, this.destForgeSwords.Width, this.destForgeSwords.Height));
			g.DrawString("Forge armor", GUI.Current.fontSmall, Brushes.Black, new System.Drawing.Rectangle(this.destForgeArmor.X + (this.destForgeArmor.Width - (int)g.MeasureString("Forge armor", GUI.Current.fontSmall).Width) / 2, this.destForgeArmor.Y, this.destForgeArmor.Width, this.destForgeArmor.Height));
			g.DrawString("Train horses", GUI.Current.fontSmall, Brushes.Black, new System.Drawing.Rectangle(this.destTrainHorses.X + (this.destTrainHorses.Width - (int)g.MeasureString("Train horses", GUI.Current.fontSmall).Width) / 2, this.destTrainHorses.Y, this.destTrainHorses.Width, this.destTrainHorses.Height));
			g.DrawString("Equip knights", GUI.Current.fontSmall, Brushes.Black, new System.Drawing.Rectangle(this.destEquipKnights.X + (this.destEquipKnights.Width - (int)g.MeasureString("Equip knights", GUI.Current.fontSmall).Width) / 2, this.destEquipKnights.Y, this.destEquipKnights.Width, this.destEquipKnights.Height));
			g.DrawString("Feast for serfs", GUI.Current.fontSmall, Brushes.Black, new System.Drawing.Rectangle(this.destFeast.X + (this.destFeast.Width - (int)g.MeasureString("Feast for serfs", GUI.Current.fontSmall).Width) / 2, this.destFeast.Y, this.destFeast.Width, this.destFeast.Height));
			g.DrawString("Wood", GUI.Current.fontSmall, Brushes.Black, this.destWood);
			g.DrawString("Stone", GUI.Current.fontSmall, Brushes.Black, this.destStone);
			g.DrawString("Ore", GUI.Current.fontSmall, Brushes.Black, this.destOre);
			g.DrawString("Wine", GUI.Current.fontSmall, Brushes.Black, this.destWine);
			g.DrawString("Swords", GUI.Current.fontSmall, Brushes.Black, this.destSwords);
			g.DrawString("Armor", GUI.Current.fontSmall, Brushes.Black, this.destArmor);
			g.DrawString("Horses", GUI.Current.fontSmall, Brushes.Black, this.destHorses);
			// Counts are right-aligned by starting the text at the box's right edge minus the
			// measured width. Each count property is read twice here, once to measure and once to
			// draw, and each read is a fresh warehouse lookup.
			g.DrawString(this.WineCount.ToString(), GUI.Current.fontDigits, Brushes.Black, new System.Drawing.Rectangle(this.destWineValue.Right - (int)g.MeasureString(this.WineCount.ToString(), GUI.Current.fontDigits).Width, this.destWineValue.Y, this.destWineValue.Width, this.destWineValue.Height));
			g.DrawString(this.StoneCount.ToString(), GUI.Current.fontDigits, Brushes.Black, new System.Drawing.Rectangle(this.destStoneValue.Right - (int)g.MeasureString(this.StoneCount.ToString(), GUI.Current.fontDigits).Width, this.destStoneValue.Y, this.destStoneValue.Width, this.destStoneValue.Height));
			g.DrawString(this.OreCount.ToString(), GUI.Current.fontDigits, Brushes.Black, new System.Drawing.Rectangle(this.destOreValue.Right - (int)g.MeasureString(this.OreCount.ToString(), GUI.Current.fontDigits).Width, this.destOreValue.Y, this.destOreValue.Width, this.destOreValue.Height));
			g.DrawString(this.WoodCount.ToString(), GUI.Current.fontDigits, Brushes.Black, new System.Drawing.Rectangle(this.destWoodValue.Right - (int)g.MeasureString(this.WoodCount.ToString(), GUI.Current.fontDigits).Width, this.destWoodValue.Y, this.destWoodValue.Width, this.destWoodValue.Height));
			g.DrawString(this.SwordsCount.ToString(), GUI.Current.fontDigits, Brushes.Black, new System.Drawing.Rectangle(this.destSwordsValue.Right - (int)g.MeasureString(this.SwordsCount.ToString(), GUI.Current.fontDigits).Width, this.destSwordsValue.Y, this.destSwordsValue.Width, this.destSwordsValue.Height));
			g.DrawString(this.ArmorCount.ToString(), GUI.Current.fontDigits, Brushes.Black, new System.Drawing.Rectangle(this.destArmorValue.Right - (int)g.MeasureString(this.ArmorCount.ToString(), GUI.Current.fontDigits).Width, this.destArmorValue.Y, this.destArmorValue.Width, this.destArmorValue.Height));
			g.DrawString(this.HorsesCount.ToString(), GUI.Current.fontDigits, Brushes.Black, new System.Drawing.Rectangle(this.destHorsesValue.Right - (int)g.MeasureString(this.HorsesCount.ToString(), GUI.Current.fontDigits).Width, this.destHorsesValue.Y, this.destHorsesValue.Width, this.destHorsesValue.Height));
		}
		
		/// <summary>
		/// Raises the close event rather than tearing down directly, so external subscribers to
		/// WarehouseCloseEvent also run when the panel is closed from code.
		/// </summary>
		public override void Close()
		{
			this.OnWarehouseCloseEvent(EventArgs.Empty);
		}
		
		/// <summary>
		/// Setting Location reruns Init so every rectangle moves with it. It does not repaint, so
		/// the caller has to request a redraw of the old and new areas.
		/// </summary>
		public Point Location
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
		
		public override System.Drawing.Rectangle DestArea
		{
			get
			{
				return this.destArea;
			}
			
		}
		
		/// <summary>
		/// Returns the live array, not a copy. MouseMoveEventHandler reads it, and any write
		/// through it changes what Draw shows.
		/// </summary>
		public bool[] Over
		{
			get
			{
				return this.over;
			}
			
		}
		
		public System.Drawing.Rectangle DestClose
		{
			get
			{
				return this.destClose;
			}
			
		}
		
		/// <summary>
		/// Builds a new array on each call. Indices 0 to 4 match the over slots for the five
		/// buttons, but index 5 here is the market button, which over keeps at 6, and the close
		/// button is not included.
		/// </summary>
		public System.Drawing.Rectangle[] DestButton
		{
			get
			{
				System.Drawing.Rectangle[] array = new System.Drawing.Rectangle[6];
				array[0] = this.destForgeSwords;
				array[1] = this.destForgeArmor;
				array[2] = this.destTrainHorses;
				array[3] = this.destEquipKnights;
				array[4] = this.destFeast;
				array[5] = this.destMarket;
				return array;
			}
			
		}
		
		/// <summary>
		/// The accessors follow a lock-free pattern. Each reads the current delegate, builds the
		/// combined one, and stores it with CompareExchange only if the field still holds the value
		/// read. If another thread swapped the field in the meantime, the loop retries with the
		/// newer value. The events below repeat this for their own fields.
		/// </summary>
		public event EventHandler WarehouseCloseEvent
		{
			add
			{
				EventHandler eventHandler = this.warehouseCloseHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					// Combining with a null current value yields just value, so the first
					// subscriber needs no special case.
					EventHandler value2 = (EventHandler)System.Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.warehouseCloseHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.warehouseCloseHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					// Remove returns null once the last handler is gone, which is why every raiser
					// checks for null.
					EventHandler value2 = (EventHandler)System.Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.warehouseCloseHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}
		
		public event guiEmptyHandler ForgeSwordsClickEvent
		{
			add
			{
				guiEmptyHandler guiEmptyHandler = this.forgeSwordsClickHandler;
				guiEmptyHandler guiEmptyHandler2;
				do
				{
					guiEmptyHandler2 = guiEmptyHandler;
					guiEmptyHandler value2 = (guiEmptyHandler)System.Delegate.Combine(guiEmptyHandler2, value);
					guiEmptyHandler = Interlocked.CompareExchange<guiEmptyHandler>(ref this.forgeSwordsClickHandler, value2, guiEmptyHandler2);
				}
				while (guiEmptyHandler != guiEmptyHandler2);
			}
			remove
			{
				guiEmptyHandler guiEmptyHandler = this.forgeSwordsClickHandler;
				guiEmptyHandler guiEmptyHandler2;
				do
				{
					guiEmptyHandler2 = guiEmptyHandler;
					guiEmptyHandler value2 = (guiEmptyHandler)System.Delegate.Remove(guiEmptyHandler2, value);
					guiEmptyHandler = Interlocked.CompareExchange<guiEmptyHandler>(ref this.forgeSwordsClickHandler, value2, guiEmptyHandler2);
				}
				while (guiEmptyHandler != guiEmptyHandler2);
			}
		}
		
		public event guiEmptyHandler ForgeArmorClickEvent
		{
			add
			{
				guiEmptyHandler guiEmptyHandler = this.forgeArmorClickHandler;
				guiEmptyHandler guiEmptyHandler2;
				do
				{
					guiEmptyHandler2 = guiEmptyHandler;
					guiEmptyHandler value2 = (guiEmptyHandler)System.Delegate.Combine(guiEmptyHandler2, value);
					guiEmptyHandler = Interlocked.CompareExchange<guiEmptyHandler>(ref this.forgeArmorClickHandler, value2, guiEmptyHandler2);
				}
				while (guiEmptyHandler != guiEmptyHandler2);
			}
			remove
			{
				guiEmptyHandler guiEmptyHandler = this.forgeArmorClickHandler;
				guiEmptyHandler guiEmptyHandler2;
				do
				{
					guiEmptyHandler2 = guiEmptyHandler;
					guiEmptyHandler value2 = (guiEmptyHandler)System.Delegate.Remove(guiEmptyHandler2, value);
					guiEmptyHandler = Interlocked.CompareExchange<guiEmptyHandler>(ref this.forgeArmorClickHandler, value2, guiEmptyHandler2);
				}
				while (guiEmptyHandler != guiEmptyHandler2);
			}
		}
		
		public event guiEmptyHandler TrainHorsesClickEvent
		{
			add
			{
				guiEmptyHandler guiEmptyHandler = this.trainHorsesClickHandler;
				guiEmptyHandler guiEmptyHandler2;
				do
				{
					guiEmptyHandler2 = guiEmptyHandler;
					guiEmptyHandler value2 = (guiEmptyHandler)System.Delegate.Combine(guiEmptyHandler2, value);
					guiEmptyHandler = Interlocked.CompareExchange<guiEmptyHandler>(ref this.trainHorsesClickHandler, value2, guiEmptyHandler2);
				}
				while (guiEmptyHandler != guiEmptyHandler2);
			}
			remove
			{
				guiEmptyHandler guiEmptyHandler = this.trainHorsesClickHandler;
				guiEmptyHandler guiEmptyHandler2;
				do
				{
					guiEmptyHandler2 = guiEmptyHandler;
					guiEmptyHandler value2 = (guiEmptyHandler)System.Delegate.Remove(guiEmptyHandler2, value);
					guiEmptyHandler = Interlocked.CompareExchange<guiEmptyHandler>(ref this.trainHorsesClickHandler, value2, guiEmptyHandler2);
				}
				while (guiEmptyHandler != guiEmptyHandler2);
			}
		}
		
		public event guiEmptyHandler EquipKnightsClickEvent
		{
			add
			{
				guiEmptyHandler guiEmptyHandler = this.equipKnightsClickHandler;
				guiEmptyHandler guiEmptyHandler2;
				do
				{
					guiEmptyHandler2 = guiEmptyHandler;
					guiEmptyHandler value2 = (guiEmptyHandler)System.Delegate.Combine(guiEmptyHandler2, value);
					guiEmptyHandler = Interlocked.CompareExchange<guiEmptyHandler>(ref this.equipKnightsClickHandler, value2, guiEmptyHandler2);
				}
				while (guiEmptyHandler != guiEmptyHandler2);
			}
			remove
			{
				guiEmptyHandler guiEmptyHandler = this.equipKnightsClickHandler;
				guiEmptyHandler guiEmptyHandler2;
				do
				{
					guiEmptyHandler2 = guiEmptyHandler;
					guiEmptyHandler value2 = (guiEmptyHandler)System.Delegate.Remove(guiEmptyHandler2, value);
					guiEmptyHandler = Interlocked.CompareExchange<guiEmptyHandler>(ref this.equipKnightsClickHandler, value2, guiEmptyHandler2);
				}
				while (guiEmptyHandler != guiEmptyHandler2);
			}
		}
		
		public event guiEmptyHandler FeastClickEvent
		{
			add
			{
				guiEmptyHandler guiEmptyHandler = this.feastClickHandler;
				guiEmptyHandler guiEmptyHandler2;
				do
				{
					guiEmptyHandler2 = guiEmptyHandler;
					guiEmptyHandler value2 = (guiEmptyHandler)System.Delegate.Combine(guiEmptyHandler2, value);
					guiEmptyHandler = Interlocked.CompareExchange<guiEmptyHandler>(ref this.feastClickHandler, value2, guiEmptyHandler2);
				}
				while (guiEmptyHandler != guiEmptyHandler2);
			}
			remove
			{
				guiEmptyHandler guiEmptyHandler = this.feastClickHandler;
				guiEmptyHandler guiEmptyHandler2;
				do
				{
					guiEmptyHandler2 = guiEmptyHandler;
					guiEmptyHandler value2 = (guiEmptyHandler)System.Delegate.Remove(guiEmptyHandler2, value);
					guiEmptyHandler = Interlocked.CompareExchange<guiEmptyHandler>(ref this.feastClickHandler, value2, guiEmptyHandler2);
				}
				while (guiEmptyHandler != guiEmptyHandler2);
			}
		}
		
		public event EventHandler MarketClickEvent
		{
			add
			{
				EventHandler eventHandler = this.marketClickHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)System.Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.marketClickHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.marketClickHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)System.Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.marketClickHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}
		
		public event guiIntHandler MouseMoveEvent
		{
			add
			{
				guiIntHandler guiIntHandler = this.mouseMoveHandler;
				guiIntHandler guiIntHandler2;
				do
				{
					guiIntHandler2 = guiIntHandler;
					guiIntHandler value2 = (guiIntHandler)System.Delegate.Combine(guiIntHandler2, value);
					guiIntHandler = Interlocked.CompareExchange<guiIntHandler>(ref this.mouseMoveHandler, value2, guiIntHandler2);
				}
				while (guiIntHandler != guiIntHandler2);
			}
			remove
			{
				guiIntHandler guiIntHandler = this.mouseMoveHandler;
				guiIntHandler guiIntHandler2;
				do
				{
					guiIntHandler2 = guiIntHandler;
					guiIntHandler value2 = (guiIntHandler)System.Delegate.Remove(guiIntHandler2, value);
					guiIntHandler = Interlocked.CompareExchange<guiIntHandler>(ref this.mouseMoveHandler, value2, guiIntHandler2);
				}
				while (guiIntHandler != guiIntHandler2);
			}
		}
		
		/// <summary>
		/// Forwards a hover code: ten times the region index plus 1 on entry, or plus 0 on exit.
		/// </summary>
		public void OnMouseMoveEvent(int arg)
		{
			if (this.mouseMoveHandler != null)
			{
				this.mouseMoveHandler(arg);
			}
		}
		
		/// <summary>
		/// A click while GUI.Current.Amount is open only closes that window and skips the action,
		/// so a second click is needed to start it. The armor, horses and knights raisers share
		/// this guard.
		/// </summary>
		public void OnForgeSwordsClickEvent()
		{
			if (this.forgeSwordsClickHandler != null)
			{
				if (GUI.Current.Amount != null)
				{
					GUI.Current.Amount.Close();
					return;
				}
				this.forgeSwordsClickHandler();
			}
		}
		
		public void OnForgeArmorClickEvent()
		{
			if (this.forgeArmorClickHandler != null)
			{
				if (GUI.Current.Amount != null)
				{
					GUI.Current.Amount.Close();
					return;
				}
				this.forgeArmorClickHandler();
			}
		}
		
		public void OnTrainHorsesClickEvent()
		{
			if (this.trainHorsesClickHandler != null)
			{
				if (GUI.Current.Amount != null)
				{
					GUI.Current.Amount.Close();
					return;
				}
				this.trainHorsesClickHandler();
			}
		}
		
		public void OnEquipKnightsClickEvent()
		{
			if (this.equipKnightsClickHandler != null)
			{
				if (GUI.Current.Amount != null)
				{
					GUI.Current.Amount.Close();
					return;
				}
				this.equipKnightsClickHandler();
			}
		}
		
		/// <summary>
		/// Feast has no Amount guard, so it fires even while that window is open.
		/// </summary>
		public void OnFeastClickEvent()
		{
			if (this.feastClickHandler != null)
			{
				this.feastClickHandler();
			}
		}
		
		/// <summary>
		/// Passes this as the sender; the built-in handler, subscribed first, does the teardown.
		/// </summary>
		public void OnWarehouseCloseEvent(EventArgs arg)
		{
			if (this.warehouseCloseHandler != null)
			{
				this.warehouseCloseHandler(this, arg);
			}
		}
		
		/// <summary>
		/// Same guard with TT: if GUI.Current.TT is open, the click closes it and nothing else
		/// happens.
		/// </summary>
		public void OnMarketClickEvent(EventArgs arg)
		{
			if (this.marketClickHandler != null)
			{
				if (GUI.Current.TT != null)
				{
					GUI.Current.TT.Close();
					return;
				}
				this.marketClickHandler(this, arg);
			}
		}
		
		/// <summary>
		/// The repaint rectangle is taken first and is widened by 2, because DrawRectangle's
		/// outline reaches one pixel past Width and Height.
		/// </summary>
		private void WarehouseW_WarehouseCloseEvent(object sender, EventArgs e)
		{
			System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(this.DestArea.X, this.DestArea.Y, this.DestArea.Width + 2, this.DestArea.Height + 2);
			// Unhooking both mouse handlers stops this instance from hit-testing after close.
			// GuiStore slot 3 is then closed and slot 1 set to null before GUI.Current.Draw
			// repaints the freed area.
			Control.FromHandle(GUI.Current.Handle).MouseDown -= new MouseEventHandler(this.ClickEventHandler);
			Control.FromHandle(GUI.Current.Handle).MouseMove -= new MouseEventHandler(this.MouseMoveEventHandler);
			if (GUI.Current.GuiStore[3] != null)
			{
				(GUI.Current.GuiStore[3] as IGui).Close();
			}
			GUI.Current.GuiStore[1] = null;
			GUI.Current.Draw(rectangle);
		}
		
		/// <summary>
		/// Decodes hover codes: the tens digit picks the over slot (0 to 6), and a units digit of 1
		/// sets it while 0 clears it. For example, 41 marks Feast hovered and repaints only
		/// destFeast. Any other value is ignored.
		/// </summary>
		private void WarehouseW_MouseMoveEvent(int arg)
		{
			switch (arg)
			{
				case 0:
				{
					this.over[0] = false;
					GUI.Current.Draw(this.destForgeSwords);
					break;
				}
				case 1:
				{
					this.over[0] = true;
					GUI.Current.Draw(this.destForgeSwords);
					break;
				}
				case 10:
				{
					this.over[1] = false;
					GUI.Current.Draw(this.destForgeArmor);
					break;
				}
				case 11:
				{
					this.over[1] = true;
					GUI.Current.Draw(this.destForgeArmor);
					break;
				}
				case 20:
				{
					this.over[2] = false;
					GUI.Current.Draw(this.destTrainHorses);
					break;
				}
				case 21:
				{
					this.over[2] = true;
					GUI.Current.Draw(this.destTrainHorses);
					break;
				}
				case 30:
				{
					this.over[3] = false;
					GUI.Current.Draw(this.destEquipKnights);
					break;
				}
				case 31:
				{
					this.over[3] = true;
					GUI.Current.Draw(this.destEquipKnights);
					break;
				}
				case 40:
				{
					this.over[4] = false;
					GUI.Current.Draw(this.destFeast);
					break;
				}
				case 41:
				{
					this.over[4] = true;
					GUI.Current.Draw(this.destFeast);
					break;
				}
				case 50:
				{
					this.over[5] = false;
					GUI.Current.Draw(this.destClose);
					break;
				}
				case 51:
				{
					this.over[5] = true;
					GUI.Current.Draw(this.destClose);
					break;
				}
				case 60:
				{
					this.over[6] = false;
					GUI.Current.Draw(this.destMarket);
					break;
				}
				case 61:
				{
					this.over[6] = true;
					GUI.Current.Draw(this.destMarket);
					break;
				}
			}
		}
		
		/// <summary>
		/// Asks GUI.Current to add its TT window; OnMarketClickEvent has already returned early if
		/// one was open.
		/// </summary>
		private void WarehouseW_MarketClickEvent(object sender, EventArgs e)
		{
			GUI.Current.AddTT();
		}
		
		/// <summary>
		/// Closes whatever sits in GuiStore slots 3 and 2 before opening the amount window with
		/// code 0. The forge and horse handlers do the same two closes, then use codes 1, 2 and 3.
		/// Equip knights has no building check.
		/// </summary>
		private void WarehouseW_EquipKnightsClickEvent()
		{
			if (GUI.Current.GuiStore[3] != null)
			{
				(GUI.Current.GuiStore[3] as IGui).Close();
			}
			if (GUI.Current.GuiStore[2] != null)
			{
				(GUI.Current.GuiStore[2] as IGui).Close();
			}
			GUI.Current.AddAmount(0);
		}
		
		private void WarehouseW_ForgeSwordsClickEvent()
		{
			if (GUI.Current.GuiStore[3] != null)
			{
				(GUI.Current.GuiStore[3] as IGui).Close();
			}
			if (GUI.Current.GuiStore[2] != null)
			{
				(GUI.Current.GuiStore[2] as IGui).Close();
			}
			// Forging swords needs a "Forge" key in the manor's buildings. Without one, a message
			// is added and only its area, read from GUI.Current.Message, is repainted.
			if (Elements.World.ActiveWorld.ActiveManor.Buildings.ContainsKey("Forge"))
			{
				GUI.Current.AddAmount(1);
				return;
			}
			GUI.Current.AddMessage("You should construct the forge to make swords ");
			GUI.Current.Draw(GUI.Current.Message.DestArea);
		}
		
		private void WarehouseW_ForgeArmorClickEvent()
		{
			if (GUI.Current.GuiStore[3] != null)
			{
				(GUI.Current.GuiStore[3] as IGui).Close();
			}
			if (GUI.Current.GuiStore[2] != null)
			{
				(GUI.Current.GuiStore[2] as IGui).Close();
			}
			// Armor needs the same "Forge" key and opens the amount window with code 2.
			if (Elements.World.ActiveWorld.ActiveManor.Buildings.ContainsKey("Forge"))
			{
				GUI.Current.AddAmount(2);
				return;
			}
			GUI.Current.AddMessage("You should construct the forge to make armor");
			GUI.Current.Draw(GUI.Current.Message.DestArea);
		}
		
		private void WarehouseW_TrainHorsesClickEvent()
		{
			if (GUI.Current.GuiStore[3] != null)
			{
				(GUI.Current.GuiStore[3] as IGui).Close();
			}
			if (GUI.Current.GuiStore[2] != null)
			{
				(GUI.Current.GuiStore[2] as IGui).Close();
			}
			// Training horses needs a "HorseFarm" key and uses amount code 3.
			if (Elements.World.ActiveWorld.ActiveManor.Buildings.ContainsKey("HorseFarm"))
			{
				GUI.Current.AddAmount(3);
				return;
			}
			GUI.Current.AddMessage("You should construct the horse farm to train horses");
			GUI.Current.Draw(GUI.Current.Message.DestArea);
		}
		
		/// <summary>
		/// Any exception from Feast, whatever its cause, becomes the fixed "Not enough goods to
		/// feast" message. The repaint is guarded because Message can be null when Feast succeeds.
		/// The outer catch covers failures in the message or repaint calls and shows the
		/// exception's own text.
		/// </summary>
		private void WarehouseW_FeastClickEvent()
		{
			try
			{
				try
				{
					Elements.World.ActiveWorld.ActiveManor.Feast();
				}
				catch (Exception)
				{
					GUI.Current.AddMessage("Not enough goods to feast");
				}
				if (GUI.Current.Message != null)
				{
					GUI.Current.Draw(GUI.Current.Message.DestArea);
				}
			}
			catch (Exception ex)
			{
				GUI.Current.AddMessage(ex.Message);
				GUI.Current.Draw(GUI.Current.Message.DestArea);
			}
		}
		
		/// <summary>
		/// A click counts only inside destArea. The close button, market button and the five action
		/// buttons are then checked in that order, and only the first match acts. Each match plays
		/// the "Click" sound before raising its event. Clicks on labels, values or empty body do
		/// nothing, and the mouse button pressed is not checked.
		/// </summary>
		public void ClickEventHandler(object s, MouseEventArgs args)
		{
			if (this.destArea.Contains(new Point(args.X, args.Y)))
			{
				if (this.destClose.Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click");
					this.OnWarehouseCloseEvent(EventArgs.Empty);
					return;
				}
				if (this.destMarket.Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click");
					this.OnMarketClickEvent(EventArgs.Empty);
					return;
				}
				if (this.destForgeSwords.Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click");
					this.OnForgeSwordsClickEvent();
					return;
				}
				if (this.destForgeArmor.Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click");
					this.OnForgeArmorClickEvent();
					return;
				}
				if (this.destTrainHorses.Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click");
					this.OnTrainHorsesClickEvent();
					return;
				}
				if (this.destEquipKnights.Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click");
					this.OnEquipKnightsClickEvent();
					return;
				}
				if (this.destFeast.Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click");
					this.OnFeastClickEvent();
				}
			}
		}
		
		/// <summary>
		/// Runs on every pointer move over the control, not only inside the panel, so leaving the
		/// panel still clears hover flags. Each of the seven regions raises a code only when its
		/// state changes: 10*i+1 on entering while its flag is false, and 10*i on leaving while it
		/// is true. Moving within one button therefore causes no repaints.
		/// </summary>
		public void MouseMoveEventHandler(object s, MouseEventArgs e)
		{
			if (this.destForgeSwords.Contains(e.X, e.Y))
			{
				if (!this.Over[0])
				{
					this.OnMouseMoveEvent(1);
				}
			}
			else if (this.Over[0])
			{
				this.OnMouseMoveEvent(0);
			}
			if (this.destForgeArmor.Contains(e.X, e.Y))
			{
				if (!this.Over[1])
				{
					this.OnMouseMoveEvent(11);
				}
			}
			else if (this.Over[1])
			{
				this.OnMouseMoveEvent(10);
			}
			if (this.destTrainHorses.Contains(e.X, e.Y))
			{
				if (!this.Over[2])
				{
					this.OnMouseMoveEvent(21);
				}
			}
			else if (this.Over[2])
			{
				this.OnMouseMoveEvent(20);
			}
			if (this.destEquipKnights.Contains(e.X, e.Y))
			{
				if (!this.Over[3])
				{
					this.OnMouseMoveEvent(31);
				}
			}
			else if (this.Over[3])
			{
				this.OnMouseMoveEvent(30);
			}
			if (this.destFeast.Contains(e.X, e.Y))
			{
				if (!this.Over[4])
				{
					this.OnMouseMoveEvent(41);
				}
			}
			else if (this.Over[4])
			{
				this.OnMouseMoveEvent(40);
			}
			if (this.destClose.Contains(e.X, e.Y))
			{
				if (!this.Over[5])
				{
					this.OnMouseMoveEvent(51);
				}
			}
			else if (this.Over[5])
			{
				this.OnMouseMoveEvent(50);
			}
			// Market is the last region checked; moving straight from another button onto it in
			// one event sends that button's leave code before this enter code.
			if (this.destMarket.Contains(e.X, e.Y))
			{
				if (!this.Over[6])
				{
					this.OnMouseMoveEvent(61);
					return;
				}
			}
			else if (this.Over[6])
			{
				this.OnMouseMoveEvent(60);
			}
		}
	}
}

/*
 * Shows a build window for the active manor. It lists each building type the manor has not built
 * yet, and for the mine, quarry and sawmill also passes a land test, with a picture, a description
 * read from a text file, its wood, stone and gold cost, and a build button. The constructor reads
 * the descriptions, calls Init once to fix the list and every rectangle, then hooks MouseDown and
 * MouseMove on the GUI control. Mouse moves become coded integers that BuildW_MouseMoveEvent
 * decodes into hover flags, which Draw reads. A click on a button calls the manor's Build and then
 * Close, which unhooks both mouse handlers, clears slot 1 of GUI.Current.GuiStore and repaints.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Elements;

namespace ELBEFEN
{
	/// <summary>
	/// Building codes 0 to 7 (mill, bakery, mine, quarry, sawmill, wine press, forge, horse farm)
	/// are the shared key. buildings holds the codes on offer, and row i of every dest array
	/// belongs to buildings[i]. The code selects the row of Requirements, the entry of Price and
	/// the section of sDescription.
	/// </summary>
	public class BuildW : IGui
	{
		/// <summary>
		/// Relative path, so it resolves against the process's current directory. Sections are
		/// split on '%', and section k must hold the text for building code k.
		/// </summary>
		private const string pathDescription = "data/Buildings/description.txt";

		private Point location;
		/// <summary>
		/// Set to 304 in the constructor before Init uses it for destArea; the height instead
		/// follows the number of offered buildings.
		/// </summary>
		private int width;
		
		/// <summary>
		/// The whole window: ClickEventHandler ignores clicks outside it, and Draw fills it with
		/// the texture.
		/// </summary>
		private Rectangle destArea;
		private Rectangle destClose;
		private Rectangle destTitle;
		/// <summary>
		/// Inner framed area under the title, inset 4 pixels on the left and on the right.
		/// </summary>
		private Rectangle destBody;

		/// <summary>
		/// One entry per offered building, indexed like buildings.
		/// </summary>
		private Rectangle[] destBuild;
		private Rectangle[] destBuildDescription;
		private Rectangle[] destBuildButton;
		/// <summary>
		/// Second index: 0 is the wood figure, 1 the stone figure, 2 the gold figure and 3 the
		/// "Required:" label.
		/// </summary>
		private Rectangle[,] destBuildPrice;
		/// <summary>
		/// Second index: 0 is the wood icon, 1 the stone icon and 2 the gold icon, each placed just
		/// right of the matching figure in destBuildPrice.
		/// </summary>
		private Rectangle[,] destBuildIcons;
		/// <summary>
		/// One hover flag per build button, set only by BuildW_MouseMoveEvent; Draw uses it to
		/// choose the normal or the highlighted button image.
		/// </summary>
		private bool[] buttonOver;

		/// <summary>
		/// Filled by Init in fixed code order, so no code appears twice and codes rise with the row
		/// index.
		/// </summary>
		private int[] buildings;
		/// <summary>
		/// Backing delegates for the three public events; the constructor attaches this window's
		/// own handlers to them first.
		/// </summary>
		private EventHandler closeEvent;
		private guiIntHandler clickEvent;
		private guiIntHandler mouseMoveEvent;

		/// <summary>
		/// Indexed by building code, not by row index.
		/// </summary>
		private string[] sDescription;
		private bool closeOver;

		/// <summary>
		/// Row is the building code; column 0 is wood and column 1 is stone. Each read builds fresh
		/// building objects for the active manor, so the figures follow its current state. Row 0
		/// uses WaterMill when the land has the River flag and WindMill otherwise, the same choice
		/// Draw and BuildW_BuildClickEvent make.
		/// </summary>
		public int[,] Requirements
		{
			get
			{
				int[,] req = new int[8, 2];
				if((World.ActiveWorld.ActiveManor.Land & LandType.River) == LandType.River)
				{
					req[0, 0] = new WaterMill(World.ActiveWorld.ActiveManor).RequiredWood;
					req[0, 1] = new WaterMill(World.ActiveWorld.ActiveManor).RequiredStone;
				}
				else
				{
					req[0, 0] = new WindMill(World.ActiveWorld.ActiveManor).RequiredWood;
					req[0, 1] = new WindMill(World.ActiveWorld.ActiveManor).RequiredStone;
				}
				req[1, 0] = new Bakery(World.ActiveWorld.ActiveManor).RequiredWood;
				req[1, 1] = new Bakery(World.ActiveWorld.ActiveManor).RequiredStone;
				req[2, 0] = new Mine(World.ActiveWorld.ActiveManor).RequiredWood;
				req[2, 1] = new Mine(World.ActiveWorld.ActiveManor).RequiredStone;
				req[3, 0] = new Quarry(World.ActiveWorld.ActiveManor).RequiredWood;
				req[3, 1] = new Quarry(World.ActiveWorld.ActiveManor).RequiredStone;
				req[4, 0] = new Sawmill(World.ActiveWorld.ActiveManor).RequiredWood;
				req[4, 1] = new Sawmill(World.ActiveWorld.ActiveManor).RequiredStone;
				req[5, 0] = new WinePress(World.ActiveWorld.ActiveManor).RequiredWood;
				req[5, 1] = new WinePress(World.ActiveWorld.ActiveManor).RequiredStone;
				req[6, 0] = new Forge(World.ActiveWorld.ActiveManor).RequiredWood;
				req[6, 1] = new Forge(World.ActiveWorld.ActiveManor).RequiredStone;
				req[7, 0] = new HorseFarm(World.ActiveWorld.ActiveManor).RequiredWood;
				req[7, 1] = new HorseFarm(World.ActiveWorld.ActiveManor).RequiredStone;
				return req;
			}
		}

		/// <summary>
		/// Indexed by building code. Each entry is looked up by name in
		/// World.ActiveWorld.Economics, and Draw shows only its GoldenCoins. Entry 0 uses the key
		/// "Mill" for both mill variants.
		/// </summary>
		public Wealth[] Price
		{
			get
			{
				Wealth[] p = new Wealth[8];
				p[0] = World.ActiveWorld.Economics["Mill"];
				p[1] = World.ActiveWorld.Economics["Bakery"];
				p[2] = World.ActiveWorld.Economics["Mine"];
				p[3] = World.ActiveWorld.Economics["Quarry"];
				p[4] = World.ActiveWorld.Economics["Sawmill"];
				p[5] = World.ActiveWorld.Economics["WinePress"];
				p[6] = World.ActiveWorld.Economics["Forge"];
				p[7] = World.ActiveWorld.Economics["HorseFarm"];
				return p;
			}
		}

		/// <summary>
		/// Can throw: ReadAllText fails on a missing file, and Init throws when nothing is left to
		/// build. Both happen before any mouse handler is attached, so a failed construction leaves
		/// nothing hooked to the GUI control.
		/// </summary>
		public BuildW(Point location)
		{
			this.location = location;
			this.width = 304;

			this.sDescription = System.IO.File.ReadAllText(pathDescription).Split('%');

			Init();

			this.closeOver = false;
			// Sized after Init because the button count is known only once buildings is filled.
			this.buttonOver = new bool[this.destBuildButton.Length];
			
			//add Events AFTER settings up the Rectangles
			this.closeEvent += new EventHandler(BuildW_BuildCloseEvent);
			this.clickEvent += new guiIntHandler(BuildW_BuildClickEvent);
			this.mouseMoveEvent += new guiIntHandler(BuildW_MouseMoveEvent);
			// These handlers stay attached to the control until BuildW_BuildCloseEvent removes
			// them, and that runs only when the close event is raised.
			Control.FromHandle(GUI.Current.Handle).MouseDown += new MouseEventHandler(ClickEventHandler);
			Control.FromHandle(GUI.Current.Handle).MouseMove += new MouseEventHandler(MouseMoveEventHandler);
		}

		// DO NOT CALL THIS FUNCTION MORE THAN ONCE
		// SETS UP RECTANGLES!
		private void Init()
		{
			//Make a list with all it can build (in numbers) and store it in buildings[]
			int count = 0; //the number of buildings it can build

			// The first pass only counts, so the array can be sized exactly. The second pass below
			// must test the same conditions in the same order; otherwise it writes past the end,
			// or leaves unused zero entries that would read as the mill code.
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("Mill"))
				count++;
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("Bakery"))
				count++;
			// Mine, quarry and sawmill also need land: the flags the manor's Land shares with the
			// building's Requirement must equal exactly the named LandType value.
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("Mine"))
			   if((World.ActiveWorld.ActiveManor.Land & new Mine(World.ActiveWorld.ActiveManor).Requirement) == LandType.OreDeposits)
				  count++;
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("Quarry"))
			   if((World.ActiveWorld.ActiveManor.Land & new Quarry(World.ActiveWorld.ActiveManor).Requirement) == LandType.Stonefield)
				  count++;
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("Sawmill"))
			   if((World.ActiveWorld.ActiveManor.Land & new Sawmill(World.ActiveWorld.ActiveManor).Requirement) == LandType.Woods)
				  count++;
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("WinePress"))
				count++;
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("Forge"))
				count++;
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("HorseFarm"))
				count++;

			this.buildings = new int[count];
			// The second pass stores codes in ascending order, so rows appear as mill, bakery,
			// mine, quarry, sawmill, wine press, forge, horse farm, skipping any filtered out.
			count = 0;
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("Mill"))
				{
						buildings[count] = 0;
						count++;
				}
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("Bakery"))
				{
					buildings[count] = 1;
					count++;
				}
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("Mine"))
				if((World.ActiveWorld.ActiveManor.Land & new Mine(World.ActiveWorld.ActiveManor).Requirement) == LandType.OreDeposits)
				{
					buildings[count] = 2;
					count++;
				}
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("Quarry"))
				if((World.ActiveWorld.ActiveManor.Land & new Quarry(World.ActiveWorld.ActiveManor).Requirement) == LandType.Stonefield)
				{
					buildings[count] = 3;
					count++;
				}
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("Sawmill"))
				if((World.ActiveWorld.ActiveManor.Land & new Sawmill(World.ActiveWorld.ActiveManor).Requirement) == LandType.Woods)
				{
					buildings[count] = 4;
					count++;
				}
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("WinePress"))
				{
					buildings[count] = 5;
					count++;
				}
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("Forge"))
				{
					buildings[count] = 6;
					count++;
				}
			if(!World.ActiveWorld.ActiveManor.Buildings.ContainsKey("HorseFarm"))
				{
					buildings[count] = 7;
					count++;
				}
			// This propagates out of the constructor, so a caller opening the window must expect
			// it once every type is built or ruled out by land.
			if(buildings.Length == 0)
				throw new Exception("There is nothing to build! You have constructed all buildings");

			// Rectangle-jungle
			destBuild = new Rectangle[buildings.Length];
			destBuildDescription = new Rectangle[destBuild.Length];
			destBuildButton = new Rectangle[destBuild.Length];
			destBuildPrice = new Rectangle[destBuild.Length, 4];
			destBuildIcons = new Rectangle[destBuild.Length, 3];

			// Height is 36 pixels plus 70 per row; with three offered buildings that is 36 + 210 =
			// 246.
			this.destArea = new Rectangle(location.X, location.Y, this.width, 36 + (destBuild.Length * 70));
			this.destTitle = new Rectangle(this.destArea.X, this.destArea.Y + 4, this.destArea.Width, GUI.Current.bitmapClose.Height);
			// The close box is right-aligned in the title bar, 8 pixels from its right edge, and
			// is as tall as the title.
			this.destClose = new Rectangle(this.destTitle.Right - GUI.Current.bitmapClose.Width - 8, this.destTitle.Y, GUI.Current.bitmapClose.Width, GUI.Current.bitmapClose.Height);
			// The body starts 4 pixels under the title, and its height is what remains of the
			// window after the title and 12 pixels of margin.
			this.destBody = new Rectangle(this.destArea.X + 4, this.destTitle.Bottom + 4, this.destArea.Width - 8, this.destArea.Height - this.destTitle.Height - 12);
			
			int picWidth = 60; // width and height of the picture of the building
			int picHeight = 40;
			int buttonWidth = 60; // width and height of the clickable button underneath the picture
			int buttonHeight = 16;
			int priceHeight = 16; // height of the Price controls
			int iconsWidth = 20; // width of the price that is collected
			int numberWidth = 20; // width of the control for the house price
			int textHeight = 16;

			// First description och prices
			// placement of the picture
			destBuild[0] = new Rectangle(this.destBody.X + 8, this.destBody.Y + 8, picWidth, picHeight);
			// The description box starts 14 pixels right of the picture and is 208 wide. With the
			// window at X = 0, the body starts at 4, the picture spans 12 to 72 and the text spans
			// 86 to 294, inside the body's right edge at 300.
			destBuildDescription[0] = new Rectangle(destBuild[0].Right + 14, destBuild[0].Y, 208, picHeight);
			// Centered under the picture: both are 60 wide, so the offset is (60 - 60) / 2 = 0,
			// and the button sits 4 pixels below the picture.
			destBuildButton[0] = new Rectangle(destBuild[0].X + (destBuild[0].Width - buttonWidth) / 2, destBuild[0].Bottom + 4, buttonWidth, buttonHeight);
			
			// The price row shares the button's Y, so the "Required:" label and the figures sit
			// level with the button, to its right.
			destBuildPrice[0, 3] = new Rectangle(destBuildDescription[0].X, destBuildButton[0].Y, 60, textHeight);
			// From left to right, each figure is followed 4 pixels later by its icon, and the next
			// figure starts 8 pixels after that icon: label 60, figure 20, icon, figure 20, icon,
			// figure 20, icon.
			destBuildPrice[0, 0] = new Rectangle(destBuildPrice[0, 3].Right + 4, destBuildPrice[0, 3].Y, iconsWidth, textHeight);
			// Icons are centered vertically in the 16-pixel figure row; an icon 10 high would get
			// a Y offset of (16 - 10) / 2 = 3.
			destBuildIcons[0, 0] = new Rectangle(destBuildPrice[0, 0].Right + 4, destBuildPrice[0, 0].Y + (destBuildPrice[0, 0].Height - GUI.Current.bitmapWoodIcon.Height) / 2, GUI.Current.bitmapWoodIcon.Width, GUI.Current.bitmapWoodIcon.Height);
			destBuildPrice[0, 1] = new Rectangle(destBuildIcons[0, 0].Right + 8, (destBuildPrice[0, 0].Y), numberWidth, textHeight);
			// The stone icon reuses the wood icon's Y rather than centering its own height.
			destBuildIcons[0, 1] = new Rectangle(destBuildPrice[0, 1].Right + 4, destBuildIcons[0, 0].Y, GUI.Current.bitmapStoneIcon.Width, GUI.Current.bitmapStoneIcon.Height);
			destBuildPrice[0, 2] = new Rectangle(destBuildIcons[0, 1].Right + 8, (destBuildPrice[0, 0].Y), numberWidth, textHeight);
			destBuildIcons[0, 2] = new Rectangle(destBuildPrice[0, 2].Right + 4, destBuildPrice[0, 2].Y + (destBuildPrice[0, 2].Height - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
			
			// lets fill in the rest of the rectangles!
			for(int i = 1; i < destBuild.Length; i++)
				{
					// Each row starts 8 pixels below the previous row's figure line, giving a
					// pitch of 40 + 4 + 16 + 8 = 68 pixels. The rest of the row repeats the first
					// row's layout.
					destBuild[i] = new Rectangle(this.destBody.X + 8, destBuildPrice[i-1, 0].Bottom + 8, picWidth, picHeight);
					destBuildDescription[i] = new Rectangle(destBuild[i].Right + 14, destBuild[i].Y, 208, picHeight);
					destBuildButton[i] = new Rectangle(destBuild[i].X + (destBuild[i].Width - buttonWidth) / 2, destBuild[i].Bottom + 4, buttonWidth, buttonHeight);

					destBuildPrice[i, 3] = new Rectangle(destBuildDescription[i].X, destBuildButton[i].Y, 60, textHeight);
					destBuildPrice[i, 0] = new Rectangle(destBuildPrice[i, 3].Right + 4, destBuildPrice[i, 3].Y, iconsWidth, textHeight);
					destBuildIcons[i, 0] = new Rectangle(destBuildPrice[i, 0].Right + 4, destBuildPrice[i, 0].Y + (destBuildPrice[i, 0].Height - GUI.Current.bitmapWoodIcon.Height) / 2, GUI.Current.bitmapWoodIcon.Width, GUI.Current.bitmapWoodIcon.Height);
					destBuildPrice[i, 1] = new Rectangle(destBuildIcons[i, 0].Right + 8, (destBuildPrice[i, 0].Y), numberWidth, textHeight);
					destBuildIcons[i, 1] = new Rectangle(destBuildPrice[i, 1].Right + 4, destBuildIcons[i, 0].Y, GUI.Current.bitmapStoneIcon.Width, GUI.Current.bitmapStoneIcon.Height);
					destBuildPrice[i, 2] = new Rectangle(destBuildIcons[i, 1].Right + 8, (destBuildPrice[i, 0].Y), numberWidth, textHeight);
					destBuildIcons[i, 2] = new Rectangle(destBuildPrice[i, 2].Right + 4, destBuildPrice[i, 2].Y + (destBuildPrice[i, 2].Height - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
				}
		}

		/// <summary>
		/// Paints the whole window on every call. It draws the background, frames, title and the
		/// close box in its hover state, then for each row the framed picture, build button, cost
		/// icons, figures and label, and finally the descriptions.
		/// </summary>
		public override void Draw(System.Drawing.Graphics g)
		{
			// The texture brush is disposed right after filling; the pens, brushes, fonts and
			// bitmaps used here are shared objects and are not disposed.
			using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
				g.FillRectangle(brush, this.destArea);
			g.DrawRectangle(Pens.Black, this.destArea);
			g.DrawImage(GUI.Current.bitmapTitle, this.destTitle);
			g.DrawRectangle(Pens.Black, this.destBody);
			
			if(this.closeOver)
				g.DrawImage(GUI.Current.bitmapCloseOver, destClose);
			else
				g.DrawImage(GUI.Current.bitmapClose, destClose);

			g.DrawRectangle(Pens.Black, this.destTitle);

			for(int i = 0; i < this.destBuild.Length; i++)
				{
					g.DrawRectangle(Pens.Black, this.destBuild[i]);
					
					if(this.buttonOver[i])
						g.DrawImage(GUI.Current.bitmapBuildButtonOver, destBuildButton[i]);
					else
						g.DrawImage(GUI.Current.bitmapBuildButton, destBuildButton[i]);
					
					g.DrawRectangle(Pens.Black, destBuildButton[i]);
					
					// Pixels whose color lies between the two given RGB values are drawn
					// transparent in the three cost icons. A new attribute object is created and
					// disposed for each row.
					ImageAttributes ia = new ImageAttributes();
					ia.SetColorKey(Color.FromArgb(150,110,60), Color.FromArgb(155,114,66));

					g.DrawImage(GUI.Current.bitmapWoodIcon, destBuildIcons[i, 0], 0, 0, GUI.Current.bitmapWoodIcon.Width, GUI.Current.bitmapWoodIcon.Height, GraphicsUnit.Pixel, ia);
					g.DrawImage(GUI.Current.bitmapStoneIcon, destBuildIcons[i, 1], 0, 0, GUI.Current.bitmapStoneIcon.Width, GUI.Current.bitmapStoneIcon.Height, GraphicsUnit.Pixel, ia);
					g.DrawImage(GUI.Current.goldIcon, destBuildIcons[i, 2], 0, 0, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height, GraphicsUnit.Pixel, ia);
					ia.Dispose();

					// Chooses picture and figures by building code, while row i keeps its own
					// rectangles, so code and row can differ. For example, code 4 lands in row 1
					// when the bakery is already built and the mine and quarry are ruled out.
					switch(buildings[i])
					{
						case 0: // Mill normal or Water mill
							// Same River test as Requirements, so the picture matches the mill
							// whose cost is shown.
							if((World.ActiveWorld.ActiveManor.Land & LandType.River) != LandType.River)
								g.DrawImage(GUI.Current.bitmapWindMillBig, destBuild[i]);
							else
								g.DrawImage(GUI.Current.bitmapWaterMillBig, destBuild[i]);
							// Right-aligns each figure: the text starts at the box's right edge
							// minus the measured string width, so one-digit and three-digit costs
							// end at the same X.
							g.DrawString(Requirements[0,0].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 0].Right - (int)g.MeasureString(Requirements[0,0].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 0].Y, this.destBuildPrice[i, 0].Width, this.destBuildPrice[i, 0].Height));
							g.DrawString(Requirements[0,1].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 1].Right - (int)g.MeasureString(Requirements[0,1].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 1].Y, this.destBuildPrice[i, 1].Width, this.destBuildPrice[i, 1].Height));
							g.DrawString(Price[0].GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 2].Right - (int)g.MeasureString(Price[0].GoldenCoins.ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 2].Y, this.destBuildPrice[i, 2].Width, this.destBuildPrice[i, 2].Height));
							break;
						case 1: // Bakery
							g.DrawImage(GUI.Current.bitmapBakeryBig, destBuild[i]);
							g.DrawString(Requirements[1,0].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 0].Right - (int)g.MeasureString(Requirements[1,0].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 0].Y, this.destBuildPrice[i, 0].Width, this.destBuildPrice[i, 0].Height));
							g.DrawString(Requirements[1,1].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 1].Right - (int)g.MeasureString(Requirements[1,1].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 1].Y, this.destBuildPrice[i, 1].Width, this.destBuildPrice[i, 1].Height));
							g.DrawString(Price[1].GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 2].Right - (int)g.MeasureString(Price[1].GoldenCoins.ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 2].Y, this.destBuildPrice[i, 2].Width, this.destBuildPrice[i, 2].Height));
							break;
						case 2: // Mine
							g.DrawImage(GUI.Current.bitmapMineBig, destBuild[i]);
							g.DrawString(Requirements[2,0].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 0].Right - (int)g.MeasureString(Requirements[2,0].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 0].Y, this.destBuildPrice[i, 0].Width, this.destBuildPrice[i, 0].Height));
							g.DrawString(Requirements[2,1].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 1].Right - (int)g.MeasureString(Requirements[2,1].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 1].Y, this.destBuildPrice[i, 1].Width, this.destBuildPrice[i, 1].Height));
							g.DrawString(Price[2].GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 2].Right - (int)g.MeasureString(Price[2].GoldenCoins.ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 2].Y, this.destBuildPrice[i, 2].Width, this.destBuildPrice[i, 2].Height));
							break;
						case 3: // Quarry
							g.DrawImage(GUI.Current.bitmapQuarryBig, destBuild[i]);
							g.DrawString(Requirements[3,0].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 0].Right - (int)g.MeasureString(Requirements[3,0].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 0].Y, this.destBuildPrice[i, 0].Width, this.destBuildPrice[i, 0].Height));
							g.DrawString(Requirements[3,1].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 1].Right - (int)g.MeasureString(Requirements[3,1].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 1].Y, this.destBuildPrice[i, 1].Width, this.destBuildPrice[i, 1].Height));
							g.DrawString(Price[3].GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 2].Right - (int)g.MeasureString(Price[3].GoldenCoins.ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 2].Y, this.destBuildPrice[i, 2].Width, this.destBuildPrice[i, 2].Height));
							break;
						case 4: // Sawmill
							g.DrawImage(GUI.Current.bitmapSawmillBig, destBuild[i]);
							g.DrawString(Requirements[4,0].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 0].Right - (int)g.MeasureString(Requirements[4,0].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 0].Y, this.destBuildPrice[i, 0].Width, this.destBuildPrice[i, 0].Height));
							g.DrawString(Requirements[4,1].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 1].Right - (int)g.MeasureString(Requirements[4,1].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 1].Y, this.destBuildPrice[i, 1].Width, this.destBuildPrice[i, 1].Height));
							g.DrawString(Price[4].GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 2].Right - (int)g.MeasureString(Price[4].GoldenCoins.ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 2].Y, this.destBuildPrice[i, 2].Width, this.destBuildPrice[i, 2].Height));
							break;
						case 5: // Winepress
							g.DrawImage(GUI.Current.bitmapWinePressBig, destBuild[i]);
							g.DrawString(Requirements[5,0].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 0].Right - (int)g.MeasureString(Requirements[5,0].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 0].Y, this.destBuildPrice[i, 0].Width, this.destBuildPrice[i, 0].Height));
							g.DrawString(Requirements[5,1].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 1].Right - (int)g.MeasureString(Requirements[5,1].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 1].Y, this.destBuildPrice[i, 1].Width, this.destBuildPrice[i, 1].Height));
							g.DrawString(Price[5].GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 2].Right - (int)g.MeasureString(Price[5].GoldenCoins.ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 2].Y, this.destBuildPrice[i, 2].Width, this.destBuildPrice[i, 2].Height));
							break;
						case 6: // Forge
							g.DrawImage(GUI.Current.bitmapForgeBig, destBuild[i]);
							g.DrawString(Requirements[6,0].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 0].Right - (int)g.MeasureString(Requirements[6,0].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 0].Y, this.destBuildPrice[i, 0].Width, this.destBuildPrice[i, 0].Height));
							g.DrawString(Requirements[6,1].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 1].Right - (int)g.MeasureString(Requirements[6,1].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 1].Y, this.destBuildPrice[i, 1].Width, this.destBuildPrice[i, 1].Height));
							g.DrawString(Price[6].GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 2].Right - (int)g.MeasureString(Price[6].GoldenCoins.ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 2].Y, this.destBuildPrice[i, 2].Width, this.destBuildPrice[i, 2].Height));
							break;
						case 7: // Horsefarm
							g.DrawImage(GUI.Current.bitmapHorseFarmBig, destBuild[i]);
							g.DrawString(Requirements[7,0].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 0].Right - (int)g.MeasureString(Requirements[7,0].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 0].Y, this.destBuildPrice[i, 0].Width, this.destBuildPrice[i, 0].Height));
							g.DrawString(Requirements[7,1].ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 1].Right - (int)g.MeasureString(Requirements[7,1].ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 1].Y, this.destBuildPrice[i, 1].Width, this.destBuildPrice[i, 1].Height));
							g.DrawString(Price[7].GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destBuildPrice[i, 2].Right - (int)g.MeasureString(Price[7].GoldenCoins.ToString(), GUI.Current.fontDigits).Width, this.destBuildPrice[i, 2].Y, this.destBuildPrice[i, 2].Width, this.destBuildPrice[i, 2].Height));
							break;
					}
					g.DrawString("Required:", GUI.Current.fontSmall, Brushes.Black, this.destBuildPrice[i, 3]);
				}
			// Descriptions come from the '%'-separated file by building code, and each picture
			// frame is drawn once more after its description.
			for(int i = 0; i < this.buildings.Length; i++)
				{
					g.DrawString(this.sDescription[this.buildings[i]], GUI.Current.fontSmall, Brushes.Black, this.destBuildDescription[i]);
					g.DrawRectangle(Pens.Black, this.destBuild[i]);
				}
		}

		/// <summary>
		/// Hover states in one array: element 0 is the close box and element i + 1 is build button
		/// i. A new array is built on every read.
		/// </summary>
		public bool[] Over
		{
			get
			{
				bool[] b = new bool[this.buttonOver.Length + 1];
				b[0] = closeOver;

				for(int i = 1; i < this.buttonOver.Length + 1; i++)
				{
					b[i] = this.buttonOver[i - 1];
				}

				return b;
			}
		}

		/// <summary>
		/// Routes through the close event, so external subscribers run too; the window's own
		/// teardown runs first because the constructor subscribed it first.
		/// </summary>
		public override void Close()
		{
			OnBuildCloseEvent(EventArgs.Empty);
		}

		public override Rectangle DestArea
		{
			get
			{
				return this.destArea;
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
		/// Returns the field's array itself, not a copy, so changes by a caller alter the hit areas
		/// used by the handlers.
		/// </summary>
		public Rectangle[] DestBuildButton
		{
			get
			{
				return this.destBuildButton;
			}
		}

		// Build
		public event EventHandler BuildCloseEvent { add { closeEvent += value; } remove { closeEvent -= value; } }
		/// <summary>
		/// Click and move events pass an int instead of EventArgs: the row index for a click, and
		/// the encoded hover change for a move.
		/// </summary>
		public event guiIntHandler BuildClickEvent { add { clickEvent += value; } remove { clickEvent -= value; } }
		public event guiIntHandler MouseMoveEvent { add { mouseMoveEvent += value; } remove { mouseMoveEvent -= value; } }

		public void OnMouseMoveEvent(int arg)
		{
			// The null check skips the call when no handler is attached.
			if(mouseMoveEvent != null)
				mouseMoveEvent(arg);
		}
		public void OnBuildCloseEvent(EventArgs arg)
		{
			if(closeEvent != null)
				closeEvent(this, arg);
		}
		public void OnBuildClickEvent(int arg)
		{
			if(clickEvent != null)
				clickEvent(arg);
		}

		/// <summary>
		/// Undoes the constructor's hooks. Removing a new delegate for the same method on the same
		/// instance detaches the earlier one, because delegates compare by target and method. It
		/// then empties slot 1 of GUI.Current.GuiStore and repaints everything.
		/// </summary>
		private void BuildW_BuildCloseEvent(object sender, EventArgs e)
		{
			Control.FromHandle(GUI.Current.Handle).MouseMove -= new MouseEventHandler(MouseMoveEventHandler);
			Control.FromHandle(GUI.Current.Handle).MouseDown -= new MouseEventHandler(ClickEventHandler);
			GUI.Current.GuiStore[1] = null;
			GUI.Current.Draw();
		}

		/// <summary>
		/// arg is a row index and is mapped through buildings to a code. Any exception from Build
		/// is shown as a message and the window stays open, because Close is reached only after
		/// Build returns.
		/// </summary>
		private void BuildW_BuildClickEvent(int arg)
		{
			try
			{
				switch(buildings[arg])
				{
					case 0: // Mill
						// River decides the mill variant, matching Requirements and Draw.
						if((World.ActiveWorld.ActiveManor.Land & LandType.River) == LandType.River)
						{
							World.ActiveWorld.ActiveManor.Build(new WaterMill(World.ActiveWorld.ActiveManor));
							Close();
						}
						else
						{
							World.ActiveWorld.ActiveManor.Build(new WindMill(World.ActiveWorld.ActiveManor));
							Close();
						}
						break;
					case 1: // Bakery
						World.ActiveWorld.ActiveManor.Build(new Bakery(World.ActiveWorld.ActiveManor));
						Close();
						break;
					case 2: // Mine
						World.ActiveWorld.ActiveManor.Build(new Mine(World.ActiveWorld.ActiveManor));
						Close();
						break;
					case 3: // Quarry
						World.ActiveWorld.ActiveManor.Build(new Quarry(World.ActiveWorld.ActiveManor));
						Close();
						break;
					case 4: // Sawmill
						World.ActiveWorld.ActiveManor.Build(new Sawmill(World.ActiveWorld.ActiveManor));
						Close();
						break;
					case 5: // Winepress
						World.ActiveWorld.ActiveManor.Build(new WinePress(World.ActiveWorld.ActiveManor));
						Close();
						break;
					case 6: // Forge
						World.ActiveWorld.ActiveManor.Build(new Forge(World.ActiveWorld.ActiveManor));
						Close();
						break;
					case 7: // Horsefarm
						World.ActiveWorld.ActiveManor.Build(new HorseFarm(World.ActiveWorld.ActiveManor));
						Close();
						break;
				}
			}
			catch(Exception e)
			{
				GUI.Current.AddMessage(e.Message);
				GUI.Current.Draw();
			}
		}

		/// <summary>
		/// Decodes arg = slot * 10 + state. Slot 0 is the close box and slot k is build button k -
		/// 1; state 0 means the pointer left, and any other digit means it is over. For example, 31
		/// sets buttonOver[2] and 30 clears it; only the affected rectangle is passed to
		/// GUI.Current.Draw.
		/// </summary>
		private void BuildW_MouseMoveEvent(int arg)
		{
			//ask me why
			switch(arg/10)
			{
				case 0:
					if(arg % 10 == 0) //no mouse contact
					{
						this.closeOver = false;
						GUI.Current.Draw(this.destClose);
					}else{	//mouse over
						this.closeOver = true;
						GUI.Current.Draw(this.destClose);
					}
					break;
				case 1:
					if(arg % 10 == 0) //no mouse contact
					{
						this.buttonOver[0] = false;
						GUI.Current.Draw(this.destBuildButton[0]);
					}else{	//mouse over
						this.buttonOver[0] = true;
						GUI.Current.Draw(this.destBuildButton[0]);
					}
					break;
				case 2:
					if(arg % 10 == 0) //no mouse contact
					{
						this.buttonOver[1] = false;
						GUI.Current.Draw(this.destBuildButton[1]);
					}else{	//mouse over
						this.buttonOver[1] = true;
						GUI.Current.Draw(this.destBuildButton[1]);
					}
					break;
				case 3:
					if(arg % 10 == 0) //no mouse contact
					{
						this.buttonOver[2] = false;
						GUI.Current.Draw(this.destBuildButton[2]);
					}else{	//mouse over
						this.buttonOver[2] = true;
						GUI.Current.Draw(this.destBuildButton[2]);
					}
					break;
				case 4:
					if(arg % 10 == 0) //no mouse contact
					{
						this.buttonOver[3] = false;
						GUI.Current.Draw(this.destBuildButton[3]);
					}else{	//mouse over
						this.buttonOver[3] = true;
						GUI.Current.Draw(this.destBuildButton[3]);
					}
					break;
				case 5:
					if(arg % 10 == 0) //no mouse contact
					{
						this.buttonOver[4] = false;
						GUI.Current.Draw(this.destBuildButton[4]);
					}else{	//mouse over
						this.buttonOver[4] = true;
						GUI.Current.Draw(this.destBuildButton[4]);
					}
					break;
				case 6:
					if(arg % 10 == 0) //no mouse contact
					{
						this.buttonOver[5] = false;
						GUI.Current.Draw(this.destBuildButton[5]);
					}else{	//mouse over
						this.buttonOver[5] = true;
						GUI.Current.Draw(this.destBuildButton[5]);
					}
					break;
				case 7:
					if(arg % 10 == 0) //no mouse contact
					{
						this.buttonOver[6] = false;
						GUI.Current.Draw(this.destBuildButton[6]);
					}else{	//mouse over
						this.buttonOver[6] = true;
						GUI.Current.Draw(this.destBuildButton[6]);
					}
					break;
				case 8:
					if(arg % 10 == 0) //no mouse contact
					{
						this.buttonOver[7] = false;
						GUI.Current.Draw(this.destBuildButton[7]);
					}else{	//mouse over
						this.buttonOver[7] = true;
						GUI.Current.Draw(this.destBuildButton[7]);
					}
					break;
				case 9:
					if(arg % 10 == 0) //no mouse contact
					{
						this.buttonOver[8] = false;
						GUI.Current.Draw(this.destBuildButton[8]);
					}else{	//mouse over
						this.buttonOver[8] = true;
						GUI.Current.Draw(this.destBuildButton[8]);
					}
					break;
			}
		}

		/// <summary>
		/// Clicks outside destArea are ignored. The close box is tested first; among build buttons
		/// the first containing the point wins because of the break. Each hit plays the Click sound
		/// before raising its event.
		/// </summary>
		public void ClickEventHandler(object sender, MouseEventArgs args)
		{
			if(this.destArea.Contains(new Point(args.X, args.Y)))
				if(this.destClose.Contains(new Point(args.X, args.Y)))
				{
					AudioEngine.Play("Click");
					OnBuildCloseEvent(EventArgs.Empty);
				}
				else
					for(int i = 0; i < DestBuildButton.Length; i++)
						if(DestBuildButton[i].Contains(new Point(args.X, args.Y)))
						{
							AudioEngine.Play("Click");
							OnBuildClickEvent(i);
							break;
						}
		}

		/// <summary>
		/// Raises a move event only when a hover state changes, comparing against the flags read
		/// through Over. Entering button i sends (i + 1) * 10 + 1 and leaving it sends (i + 1) *
		/// 10; with the pointer newly on the second button, the code is 21.
		/// </summary>
		public void MouseMoveEventHandler(object sender, MouseEventArgs e)
		{
			bool overBuildButton = false;
			for(int i = 0; i < this.destBuildButton.Length; i++)
				if(destBuildButton[i].Contains(e.X, e.Y))
				{
					if(!Over[i+1])
						OnMouseMoveEvent((i+1)*10 + 1);

					overBuildButton = true;
				}
				else if(Over[i+1])
					OnMouseMoveEvent((i+1)*10);

			// Entering the close box sends 1. Its leave code 0 is sent only while the pointer is
			// neither on the close box nor on any build button.
			if(destClose.Contains(e.X, e.Y))
			{
				if(!Over[0])
					OnMouseMoveEvent(1);
			}
			else if(overBuildButton == false)
			{
				if(Over[0])
					OnMouseMoveEvent(0);
			}		
		}
	}
}

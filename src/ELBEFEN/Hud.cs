/*
 * Lays out and draws a fixed 170 by 476 side panel that stacks four areas vertically, and routes
 * mouse clicks and hover changes on the game window to them. Each area sits 4 pixels in from the
 * panel's left edge. The first area sits 4 pixels below the panel's top, and each later one sits 2
 * pixels below the bottom of the one before it. The constructor hooks mouse handlers onto the
 * window found through GUI.Current.Handle, and Close unhooks them and redraws.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELBEFEN
{
	/// <summary>
	/// Class of HUD.
	/// </summary>
	public class Hud : IGui
	{
		#region Properties

        private Point	  location;
        private int		  width;
        private int		  height;
        /// <summary>
        /// Derived by Init from location, width and height, so it goes stale unless Init runs after
        /// every change of location.
        /// </summary>
        private Rectangle destArea;


        private GlobalArea		 global;
        private CurrentManorArea currentManor;
		private WeatherDateArea  weatherDate;
		private EndTurnArea		 endTurn;
		#endregion
		
		#region Methods
		/// <summary>
		/// Common conctructor.
		/// </summary>
		/// <param name="location">Location of HUD</param>
		public Hud(Point location)
		{
			this.location = location;
			// For a location of (0,0), destArea covers x 0 to 169 and y 0 to 475, because
			// Rectangle.Contains excludes the right and bottom edges.
			width = 170;
			height = 476;
			global = new GlobalArea(new Point(location.X + 4, location.Y + 4));
			// Each area is placed from the previous area's DestArea.Bottom, so global must be
			// built before currentManor, and so on down the stack.
			currentManor = new CurrentManorArea(new Point(location.X + 4, global.DestArea.Bottom + 2));
			weatherDate = new WeatherDateArea(new Point(location.X + 4, currentManor.DestArea.Bottom + 2));
			endTurn = new EndTurnArea(new Point(location.X + 4, weatherDate.DestArea.Bottom + 2));
			Init();
			// These handlers stay attached to the window until Close runs, so a Hud that is
			// dropped without Close keeps reacting to the mouse.
			Control.FromHandle(GUI.Current.Handle).MouseDown += new MouseEventHandler(ClickEventHandler);
			Control.FromHandle(GUI.Current.Handle).MouseMove += new MouseEventHandler(MouseMoveEventHandler);
		}
		#endregion

        #region Functions
		/// <summary>
		/// Draws the HUD.
		/// </summary>
		/// <param name="g">Graphics in that HUD drawes.</param>
		public override void Draw(Graphics g)
		{			
			// The textured background and border are drawn first so that the four areas paint over
			// them.
			using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
				g.FillRectangle(brush, destArea);
			g.DrawRectangle(Pens.Black, destArea);

			global.Draw(g);
			currentManor.Draw(g);
			weatherDate.Draw(g);
			endTurn.Draw(g);
		}

		/// <summary>
		/// Closes hud.
		/// </summary>
		public override void Close()
		{
			// A fresh delegate still detaches the earlier one, because delegates compare equal
			// when their target and method match.
			Control.FromHandle(GUI.Current.Handle).MouseDown -= new MouseEventHandler(ClickEventHandler);
			Control.FromHandle(GUI.Current.Handle).MouseMove -= new MouseEventHandler(MouseMoveEventHandler);
			GUI.Current.Draw();
		}

		private void Init()
        {
            destArea = new Rectangle(this.location.X, this.location.Y, width, height);            
        }
		#endregion

		#region Properties

		/// <summary>
		/// Global area of HUD.
		/// </summary>
		public GlobalArea Global
		{
			get{return global;}
		}

		/// <summary>
		/// Current manor area of HUD.
		/// </summary>
		public CurrentManorArea CurrentManor
		{
			get{return currentManor;}
		}

		/// <summary>
		/// Weather and date area of HUD.
		/// </summary>
		public WeatherDateArea WeatherDate
		{
			get{return weatherDate;}
		}

		/// <summary>
		/// End turn area of HUD.
		/// </summary>
		public EndTurnArea EndTurn
		{
			get{return endTurn;}
		}

		/// <summary>
		/// Rectangle of hud.
		/// </summary>
		public override Rectangle DestArea
		{
			get{return destArea;}
		}

		/// <summary>
		/// Location of hud.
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
				// The same stacking as in the constructor, and it keeps the same order because
				// each position reads the Bottom of an area that was just moved.
				global.Location = new Point(location.X + 4, location.Y + 4);
				currentManor.Location = new Point(location.X + 4, global.DestArea.Bottom + 2);
				weatherDate.Location = new Point(location.X + 4, currentManor.DestArea.Bottom + 2);
				endTurn.Location = new Point(location.X + 4, weatherDate.DestArea.Bottom + 2);
                Init();    
            }
		}
		#endregion
		
		#region Event Handlers
		/// <summary>
		/// Handles click event by mouse.
		/// </summary>
		/// <param name="s">Link on sender object.</param>
		/// <param name="args">Arguments of mouse event.</param>
		public void ClickEventHandler(object s, MouseEventArgs args)
		{
			// Clicks are ignored while the AlterplanW or Menu element sits in GuiStore slot 1,
			// while a message is open, or when the click falls outside the panel.
			if(!(GUI.Current.GuiStore[1] is AlterplanW) && !(GUI.Current.GuiStore[1] is Menu) && GUI.Current.Message == null && destArea.Contains(new Point(args.X, args.Y)))
			{
				// The nested else chain handles only the first region that contains the point, and
				// it plays the Click sound before raising that region's event.
				if(currentManor.DestBuildings.Contains(new Point(args.X, args.Y)))
				{
					Elements.AudioEngine.Play("Click");
					CurrentManor.OnHUDBuildClickEvent(EventArgs.Empty);
				}
				else
				{
					if(currentManor.DestTaxes.Contains(new Point(args.X, args.Y)))
					{
						Elements.AudioEngine.Play("Click");
						CurrentManor.OnHUDTaxesClickEvent(EventArgs.Empty);
					}
					else
					{
						if(currentManor.DestWarehouse.Contains(new Point(args.X, args.Y)))
						{
							Elements.AudioEngine.Play("Click");
							CurrentManor.OnHUDWarehouseClickEvent(EventArgs.Empty);
						}
						else
						{
							if(endTurn.DestEndTurn.Contains(new Point(args.X, args.Y)))
							{
								Elements.AudioEngine.Play("Click");
								EndTurn.OnHUDEndTurnClickEvent(EventArgs.Empty);
							}
							else
							{								
								if(endTurn.DestMenu.Contains(new Point(args.X, args.Y)))
								{
									Elements.AudioEngine.Play("Click");
									EndTurn.OnHUDMenuClickEvent();
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Handles event of moving mouse on HUD.
		/// </summary>
		/// <param name="s">Link on sender object.</param>
		/// <param name="e">Arguments of mouse events.</param>
		public void MouseMoveEventHandler(object s, MouseEventArgs e)
		{
			// Hover updates are skipped while a turn is ending and under the same overlay
			// conditions that block clicks.
			if(IShellThread.IsEndTurn || (GUI.Current.GuiStore[1] is AlterplanW) || (GUI.Current.GuiStore[1] is Menu) || GUI.Current.Message != null)
				return;

			if(currentManor.DestBuildings.Contains(e.X,e.Y))
			{
				// An event fires only when the hover state changes, so repeated moves inside a
				// region raise nothing. Entering raises 1, 11 or 21 and leaving raises 0, 10 or
				// 20, paired with Over[0], Over[1] and Over[2].
				if(!currentManor.Over[0])
					currentManor.OnMouseMoveEvent(1);
			}
			else
			{
				if(currentManor.Over[0])
					currentManor.OnMouseMoveEvent(0);
			}		
			if(currentManor.DestTaxes.Contains(e.X,e.Y))
			{
				if(!currentManor.Over[1])
					currentManor.OnMouseMoveEvent(11);
			}
			else
			{
				if(currentManor.Over[1])
					currentManor.OnMouseMoveEvent(10);
			}
			if(currentManor.DestWarehouse.Contains(e.X,e.Y))
			{
				if(!currentManor.Over[2])
					currentManor.OnMouseMoveEvent(21);
			}
			else
			{
				if(currentManor.Over[2])
					currentManor.OnMouseMoveEvent(20);
			}
			if(endTurn.DestEndTurn.Contains(e.X,e.Y))
			{
				// The end-turn area follows the same pattern, with 1 and 0 for Over[0] and 11 and
				// 10 for Over[1].
				if(!endTurn.Over[0])
					endTurn.OnMouseMoveEvent(1);
			}
			else
			{
				if(endTurn.Over[0])
					endTurn.OnMouseMoveEvent(0);
			}
			if(endTurn.DestMenu.Contains(e.X,e.Y))
			{
				if(!endTurn.Over[1])
					endTurn.OnMouseMoveEvent(11);
			}
			else
			{
				if(EndTurn.Over[1])
					endTurn.OnMouseMoveEvent(10);
			}
			
		}
		#endregion
	}
}

 using System;
using System.Drawing;
using System.Windows.Forms;

using Elements;

namespace ELBEFEN
{
	#region AmountW
	//AmountW class for handling amount window
	public class AmountW : IGui
	{
		//AmountW variables
		private Point location;
		/// <summary>
		/// Selects both the layout and the action: 0 equips knights, 1 forges swords, 2 forges
		/// armor, 3 trains horses. Any other value gets the plain layout, and an accept click then
		/// does nothing and leaves the window open.
		/// </summary>
		private int op;
		private int width;
		private int height;
		private bool acceptButtonOver;
		private Rectangle destArea;
		private Rectangle destBody;
		private Rectangle destAmountValue;
		private Rectangle destAcceptButton;
		private Rectangle destGoldValue;
		private	Rectangle destGoldIcon;
		private Rectangle destOreValue;
		private Rectangle destOreIcon;
		/// <summary>
		/// The amount typed by the user, built digit by digit from key presses. The gold and ore
		/// totals are derived from it on every Draw.
		/// </summary>
		private	int amountValue;
		/// <summary>
		/// Number of digits typed so far, 0 to 3. Digits arriving at 3 are ignored, so amountValue
		/// stays within 0 to 999. A typed 0 also takes a place, so "005" fills all three.
		/// </summary>
		private int counter;
		private int goldValue;
		private int oreValue;

		#region Delegates
		//delegate that allows the KeyPressedEvent to be handled
		private guiIntHandler keyPressedHandler;
		//delegate that allows the AcceptClickEvent to be handled
		private EventHandler acceptClickHandler;
		//delegate that allows the MouseMoveEvent to be handled
		private guiIntHandler mouseMoveHandler;
		#endregion

		//AmountW constructor
		public AmountW(Point location, int op)
		{
			//init class variables
			this.location = location;
			this.op=op;
			// Base size of the plain window. The forge and horse layouts widen it and add 16 to
			// the height in Init.
			width = 50;
			height = 56;
			acceptButtonOver = false;
			amountValue = 0;
			counter = 0;
			goldValue = 0;
			oreValue = 0;
			//class destinations
			Init();
			//add handlers to the delegates
			acceptClickHandler += new EventHandler(AmountW_AcceptClickEvent);
			// These private handlers are attached before any outside subscriber can be, so the
			// window updates its own state first when an event is raised.
			keyPressedHandler += new guiIntHandler(AmountW_KeyPressedEvent);
			mouseMoveHandler += new guiIntHandler(AmountW_MouseMoveEvent);
			//add handlers to GUI events
			Control.FromHandle(GUI.Current.Handle).MouseDown += new MouseEventHandler(ClickEventHandler);
			Control.FromHandle(GUI.Current.Handle).MouseMove += new MouseEventHandler(MouseMoveEventHandler);
			Control.FromHandle(GUI.Current.Handle).KeyPress += new KeyPressEventHandler(KeyPressEventHandler);
		}

		//init method for setting class destinations every time they change
		void Init()
		{
			//check op for drawing large(forge) BaseW
			if(op == 1 || op == 2)
			{
				// Forge layout is 138 by 72, with a gold and an ore box side by side above the
				// amount box. At location (100, 50) the body is (104, 54, 130, 64), the gold box
				// (108, 58, 40, 16) and the amount box (108, 78, 122, 16).
				this.destArea = new Rectangle(this.location.X, this.location.Y, width+88, this.height+16);
				this.destBody = new Rectangle(destArea.X + 4, destArea.Y + 4, destArea.Width - 8, destArea.Height - 8);
				this.destGoldValue = new Rectangle(destBody.X+4, destBody.Y+4, 40, 16);
				// The icon is centred vertically on the 16 pixel value box. An icon taller than 16
				// gets a negative offset and sticks out above the box.
				this.destGoldIcon = new Rectangle(destGoldValue.Right+4, destGoldValue.Y+(destGoldValue.Height-GUI.Current.goldIcon.Height)/2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
				this.destOreValue = new Rectangle(destGoldIcon.Right+4, destGoldValue.Y, 40, 16);
				this.destOreIcon = new Rectangle(destOreValue.Right+4, destOreValue.Y+(destOreValue.Height-GUI.Current.bitmapOreIcon.Height)/2, GUI.Current.bitmapOreIcon.Width, GUI.Current.bitmapOreIcon.Height);
				this.destAmountValue = new Rectangle(destBody.X+4, destGoldValue.Bottom+4, destBody.Width-8, 16);
				// The OK button is centred horizontally under the amount box and sized from its
				// bitmap.
				this.destAcceptButton = new Rectangle(destAmountValue.X+(destAmountValue.Width-GUI.Current.bitmapAmountOk.Width)/2, destAmountValue.Bottom + 4, GUI.Current.bitmapAmountOk.Width, GUI.Current.bitmapAmountOk.Height);
				return;
			}
			//check op for drawing medium(horseFarm.TrainHorses()) BaseW
			if (op == 3)
			{
				// Horse layout is 74 by 72 with only a gold box, since horses are priced in gold
				// alone.
				this.destArea = new Rectangle(this.location.X, this.location.Y, width+24, this.height+16);
				this.destBody = new Rectangle(destArea.X + 4, destArea.Y + 4, destArea.Width - 8, destArea.Height - 8);
				this.destGoldValue = new Rectangle(destBody.X+4, destBody.Y+4, 40, 16);
				this.destGoldIcon = new Rectangle(destGoldValue.Right+4, destGoldValue.Y+(destGoldValue.Height-GUI.Current.goldIcon.Height)/2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
				this.destAmountValue = new Rectangle(destBody.X+4, destGoldValue.Bottom+4, destBody.Width-8, 16);
				this.destAcceptButton = new Rectangle(destAmountValue.X+(destAmountValue.Width-GUI.Current.bitmapAmountOk.Width)/2, destAmountValue.Bottom + 4, GUI.Current.bitmapAmountOk.Width, GUI.Current.bitmapAmountOk.Height);
				return;
			}
			//new class destinations for drawing regular BaseW
			this.destArea = new Rectangle(this.location.X, this.location.Y, this.width, this.height);
			// The plain layout has no cost boxes. Its accept button takes the size of the amount
			// box, 8 pixels below it, rather than the size of its bitmap.
			this.destBody = new Rectangle(destArea.X + 4, destArea.Y + 4, destArea.Width - 8, destArea.Height - 8);
			//destination for drawing amountValue
			this.destAmountValue = new Rectangle(destBody.X+4, destBody.Y+4, destBody.Width-8, 16);
			//destination for drawing acceptButton inside specified area
			this.destAcceptButton = new Rectangle(this.destAmountValue.X, this.destAmountValue.Bottom + 8, this.destAmountValue.Width, this.destAmountValue.Height);
		}

		//Draw method for drawing BaseW
		public override void Draw(Graphics g)
		{
			//drawing large(forge) BaseW
			if (op == 1 || op == 2)
			{
				//sword costs 1 gold and 2 ore
				if(op == 1)
				{
					// Costs are recomputed from amountValue on every draw, so they always match
					// the typed amount. For example, 12 swords show 12 gold and 24 ore, and 12
					// armor show 24 gold and 60 ore.
					goldValue = amountValue;
					oreValue = amountValue*2;

				}
				//armor costs 2 gold and 5 ore
				else
				{
					goldValue = amountValue*2;
					oreValue = amountValue*5;
				}
				//fill specified area with regular texture
				using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
					g.FillRectangle(brush, destArea);
				//draw a border
				g.DrawRectangle(Pens.Black, destArea);
				//draw a body outside specified area
				g.DrawRectangle(Pens.Black, destBody);
				//draw gold and ore box
				g.DrawImage(GUI.Current.bitmapValues, destGoldValue);
				g.DrawImage(GUI.Current.bitmapValues, destOreValue);
				//draw a border around gold and ore box
				g.DrawRectangle(Pens.Black, destGoldValue);
				g.DrawRectangle(Pens.Black, destOreValue);
				//draw gold and ore icons
				g.DrawImage(GUI.Current.goldIcon, destGoldIcon);
				g.DrawImage(GUI.Current.bitmapOreIcon, destOreIcon);
				//draw amount box
				g.DrawImage(GUI.Current.bitmapValues, destAmountValue);
				//draw a border around amount box
				g.DrawRectangle(Pens.Black, destAmountValue);
				//check if mouse is over acceptButton
				if(acceptButtonOver)
				{
					//draw a mouse over accept button
					g.DrawImage(GUI.Current.bitmapAmountOkOver, destAcceptButton);
				}
				else
				{
					//draw accept button
					g.DrawImage(GUI.Current.bitmapAmountOk, destAcceptButton);
				}
				//draw a border around accept button
				g.DrawRectangle(Pens.Black, destAcceptButton);
				//draw a gold value as a right aligned
				g.DrawString(goldValue.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destGoldValue.Right -	(int)g.MeasureString(goldValue.ToString(), GUI.Current.fontDigits).Width+2,	this.destGoldValue.Y, destGoldValue.Width, destGoldValue.Height));
				//draw a ore value as a right aligned
				g.DrawString(oreValue.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destOreValue.Right - (int)g.MeasureString(oreValue.ToString(), GUI.Current.fontDigits).Width+2, this.destOreValue.Y, destOreValue.Width, destOreValue.Height));
				//draw a accept value as a right aligned
				g.DrawString(amountValue.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destAmountValue.Right - (int)g.MeasureString(amountValue.ToString(), GUI.Current.fontDigits).Width+2,	this.destAmountValue.Y, destAmountValue.Width, destAmountValue.Height));
				return;
			}
			// Horse layout; with 7 typed, the gold box shows 14.
			if (op == 3)
			{
				//horse costs 2 gold
				goldValue = amountValue*2;
				//fill specified area with regular texture
				using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
					g.FillRectangle(brush, destArea);
				//draw a border
				g.DrawRectangle(Pens.Black, destArea);
				//draw a body outside specified area
				g.DrawRectangle(Pens.Black, destBody);
				//draw gold box
				g.DrawImage(GUI.Current.bitmapValues, destGoldValue);
				//draw a border around gold box
				g.DrawRectangle(Pens.Black, destGoldValue);
				//draw gold icon
				g.DrawImage(GUI.Current.goldIcon, destGoldIcon);
				//draw amount box
				g.DrawImage(GUI.Current.bitmapValues, destAmountValue);
				//draw a border around amount box
				g.DrawRectangle(Pens.Black, destAmountValue);
				//check if mouse is over acceptButton
				if(acceptButtonOver)
				{
					//draw a mouse over accept button
					g.DrawImage(GUI.Current.bitmapAmountOkOver, destAcceptButton);
				}
				else
				{
					//draw accept button
					g.DrawImage(GUI.Current.bitmapAmountOk, destAcceptButton);
				}
				//draw a border around accept button
				g.DrawRectangle(Pens.Black, destAcceptButton);
				//draw a gold value as a right aligned
				g.DrawString(goldValue.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destGoldValue.Right -	(int)g.MeasureString(goldValue.ToString(), GUI.Current.fontDigits).Width+2,	this.destGoldValue.Y, destGoldValue.Width, destGoldValue.Height));
				//draw a accept value as a right aligned
				g.DrawString(amountValue.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destAmountValue.Right - (int)g.MeasureString(amountValue.ToString(), GUI.Current.fontDigits).Width+2,	this.destAmountValue.Y, destAmountValue.Width, destAmountValue.Height));
				return;
			}
			//fill specified area with regular texture
			using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
				g.FillRectangle(brush, destArea);
			//draw a border
			g.DrawRectangle(Pens.Black, destArea);
			//draw a body outside specified area
			g.DrawRectangle(Pens.Black, destBody);
			//draw amount box
			g.DrawImage(GUI.Current.bitmapValues, destAmountValue);
			//draw a border around amount box
			g.DrawRectangle(Pens.Black, destAmountValue);
			//check if mouse is over acceptButton
			if(acceptButtonOver)
			{
				//draw a mouse over accept button
				g.DrawImage(GUI.Current.bitmapAmountOkOver, destAcceptButton);
			}
			else
			{
				//draw accept button
				g.DrawImage(GUI.Current.bitmapAmountOk, destAcceptButton);
			}
			//draw a border around accept button
			g.DrawRectangle(Pens.Black, destAcceptButton);
			//draw a accept value as a right aligned
			g.DrawString(amountValue.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(this.destAmountValue.Right - (int)g.MeasureString(amountValue.ToString(), GUI.Current.fontDigits).Width+2,	this.destAmountValue.Y, destAmountValue.Width, destAmountValue.Height));
		}
		//Close method for for closing BaseW
		public override void Close()
		{
			//remove handler from GUI events
			Control.FromHandle(GUI.Current.Handle).MouseDown -= new MouseEventHandler(ClickEventHandler);
			// Removing with new delegate instances works because delegate equality compares target
			// and method, matching what the constructor added.
			Control.FromHandle(GUI.Current.Handle).MouseMove -= new MouseEventHandler(MouseMoveEventHandler);
			Control.FromHandle(GUI.Current.Handle).KeyPress -= new KeyPressEventHandler(KeyPressEventHandler);
			//remove(set to null) BaseW from GUI gui store
			GUI.Current.GuiStore[3] = null;
			//change state of the GUI
			GUI.Current.Draw();
		}
		//class properties
		//destination property
		public override Rectangle DestArea
		{
			get
			{
				return destArea;
			}
		}
		//acceptButtonOver property
		public bool AcceptButtonOver
		{
			get
			{
				return acceptButtonOver;
			}
		}
		//destAcceptButton property
		public Rectangle DestAcceptButton
		{
			get
			{
				return destAcceptButton;
			}
		}

		#region Event and Handlers
		//KeyEvent event and handler
		public event guiIntHandler KeyPressedEvent
		{
			add
			{
				//add handler to the event delegate
				keyPressedHandler = (guiIntHandler)Delegate.Combine(keyPressedHandler, value);
			}
			remove
			{
				//remove handler from the event delegate
				keyPressedHandler = (guiIntHandler)Delegate.Remove(keyPressedHandler, value);
			}
		}

		//AcceptClickEvent event and handler
		public event EventHandler AcceptClickEvent
		{
			add
			{
				//add handler to the event delegate
				acceptClickHandler = (EventHandler)Delegate.Combine(acceptClickHandler, value);
			}
			remove
			{
				//remove handler from the event delegate
				acceptClickHandler = (EventHandler)Delegate.Remove(acceptClickHandler, value);
			}
		}

		//MouseMoveEvent event and handler
		public event guiIntHandler MouseMoveEvent
		{
			add
			{
				//add handler to the event delegate
				mouseMoveHandler = (guiIntHandler)Delegate.Combine(mouseMoveHandler, value);
			}
			remove
			{
				//remove handler from the event delegate
				mouseMoveHandler = (guiIntHandler)Delegate.Remove(mouseMoveHandler, value);
			}
		}

		//MouseMoveEvent method for triggering event
		public void OnMouseMoveEvent(int arg)
		{
			//check if there is a handler attached to the event
			if (mouseMoveHandler != null)
			{
				//if so call the delegate
				mouseMoveHandler(arg);
			}
		}

		//KeyPressedEvent method for triggering event
		public void OnKeyPressedEvent(int arg)
		{
			//check if there is a handler attached to the event
			if (keyPressedHandler != null)
			{
				//if so call the delegate
				keyPressedHandler(arg);
			}
		}

		//AcceptClickEvent method for triggering event
		public void OnAcceptClickEvent(EventArgs arg)
		{
			//check if there is a handler attached to the event
			if (acceptClickHandler != null)
			{
				//if so call the delegate
				acceptClickHandler(this,arg);
			}
		}

		//AcceptClickEvent event handler for executing the chosen amount
		private void AmountW_AcceptClickEvent(object sender, EventArgs e)
		{
			// Every action branch calls Close after success. If the action throws, the catch
			// closes the window instead and shows the exception message, so for ops 0 to 3 the
			// window never stays open after accept.
			try
			{
				switch(op)
				{
				//manor.EquipKnights
				case 0:
					World.ActiveWorld.ActiveManor.EquipKnights(amountValue);
					Close();
					break;
					//forge.ForgeSwords
				case 1:
					(World.ActiveWorld.ActiveManor.Buildings["Forge"] as Elements.Forge).ForgeSwords(amountValue);
					Close();
					break;
					//forge.ForgeArmor
				case 2:
					(World.ActiveWorld.ActiveManor.Buildings["Forge"] as Elements.Forge).ForgeArmor(amountValue);
					Close();
					break;
					//horseFarm.TrainHorses
				case 3:
					(World.ActiveWorld.ActiveManor.Buildings["HorseFarm"] as Elements.HorseFarm).TrainHorses(amountValue);
					Close();
					break;
				}
			}
			//exception handling
			catch(Exception ex)
			{
				// Close already redraws the whole GUI. This second draw only repaints the message
				// area after the message is added.
				Close();
				GUI.Current.AddMessage(ex.Message);
				//draw new GUI state
				GUI.Current.Draw(GUI.Current.Message.DestArea);
			}
		}

		//KeyPressedEvent event handler for entering amount value
		private void AmountW_KeyPressedEvent(int arg)
		{
			//check for backspace key
			if(arg == -1)
			{
				// Backspace drops the last digit by integer division: 123 becomes 12, then 1, then
				// 0. Each backspace also lowers counter, so amountValue is 0 whenever counter is
				// 0. That is why the first digit below can simply be added.
				amountValue = amountValue/10;
				if(counter > 0)
					counter--;

				//draw new GUI state
				GUI.Current.Draw(this.destArea);
				return;
			}
			//boundaries for amount value
			if(counter < 3)
			{
				//if counter is zero
				if(counter == 0)
				{
					//add first digit to the amount value
					amountValue += arg;
					//increase counter by 1
					counter++;
				}
				//if counter is greater then zero
				else
				{
					//add digit to the amount value
					amountValue = (amountValue*10) + arg;
					//increase counter by 1
					counter++;
				}
				//draw new GUI state
				GUI.Current.Draw(this.destArea);
			}
		}

		//MouseMoveEvent event handler for changing blink state of a mouse over accept button
		private void  AmountW_MouseMoveEvent(int arg)
		{
			// arg 1 means the pointer entered the accept button and 0 means it left. Only the
			// button rectangle is redrawn, and other values are ignored.
			switch(arg)
			{
			case(0):
				//acceptButton is not mouse over
				this.acceptButtonOver = false;
				//draw new GUI state
				GUI.Current.Draw(this.destAcceptButton);
				break;
			case(1):
				//acceptButton is mouse over
				this.acceptButtonOver = true;
				//draw new GUI state
				GUI.Current.Draw(this.destAcceptButton);
				break;
			}
		}

		//MouseDown event handler for triggering AcceptClickEvent
		public void  ClickEventHandler(object s, MouseEventArgs args)
		{
			// Only a press inside the accept button counts; clicks elsewhere in the window are
			// ignored.
			if (destArea.Contains(new Point(args.X, args.Y)) && destAcceptButton.Contains(new Point(args.X, args.Y)))
			{
				OnAcceptClickEvent(EventArgs.Empty);
			}
		}

		//MouseMoveEvent event handler for changing blink states of a mouse over buttons
		public void  MouseMoveEventHandler(object s, MouseEventArgs e)
		{
			//check if mouse is over acceptButton
			if(this.destAcceptButton.Contains(e.X, e.Y))
			{
				//if Button is not blinking
				if(!this.acceptButtonOver)
				{
					// Events are raised only when the hover state changes, so ordinary mouse
					// movement causes no redraw.
					OnMouseMoveEvent(1);
				}
			}
			//check if mouse is not over acceptButton
			else
			{
				//if Button is blinking
				if(this.acceptButtonOver)
				{

					OnMouseMoveEvent(0);
				}
			}
		}

		/// <summary>
		/// Translates typed characters into the values AmountW_KeyPressedEvent expects. '0' to '9'
		/// become 0 to 9, backspace becomes -1, and every other key is ignored.
		/// </summary>
		public void  KeyPressEventHandler(object s, KeyPressEventArgs e)
		{
			switch(e.KeyChar)
			{
			case('0'):
				OnKeyPressedEvent(0);
				break;
			case('1'):
				OnKeyPressedEvent(1);
				break;
			case('2'):
				OnKeyPressedEvent(2);
				break;
			case('3'):
				OnKeyPressedEvent(3);
				break;
			case('4'):
				OnKeyPressedEvent(4);
				break;
			case('5'):
				OnKeyPressedEvent(5);
				break;
			case('6'):
				OnKeyPressedEvent(6);
				break;
			case('7'):
				OnKeyPressedEvent(7);
				break;
			case('8'):
				OnKeyPressedEvent(8);
				break;
			case('9'):
				OnKeyPressedEvent(9);
				break;
			case('\b'):
				OnKeyPressedEvent(-1);
				break;
			}
		}
		#endregion

	}
	#endregion
}

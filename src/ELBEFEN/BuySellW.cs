/*
 * Shows a small trade window for one named item, where the player types an amount and then buys or
 * sells that many units for the active manor. The constructor lays out fixed rectangles through
 * Init and subscribes to the host control's raw mouse and key events. The raw handlers turn that
 * input into the window's own events: hover codes, digits, close, reset and trade. Private
 * handlers then change the hover flags, the amount and the total, and ask the GUI to redraw. The
 * total is recomputed from the item's current market price after every amount change. Closing
 * unhooks the raw handlers and empties slot 3 of the GUI store.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace ELBEFEN
{
    using Elements;
    
    public class BuySellW : IGui
    {
        /// <summary>
        /// Top-left corner in the host control's client coordinates, the same space as the mouse
        /// event X and Y it is compared against; every rectangle in Init is derived from it.
        /// </summary>
        private Point location;

        /// <summary>
        /// Fixed at 198 by 148 in the constructor before Init runs.
        /// </summary>
        private int width, height;

        /// <summary>
        /// Hover flags for the close box, the trade button and the reset box; Draw picks the
        /// highlighted bitmap for each, and the Over property exposes them in that order.
        /// </summary>
        private bool closeOver, buttonOver, resetOver;

        private const string
            sPrice = "Price",
            sAmount = "Amount";

        /// <summary>
        /// Layout rectangles, all recomputed by Init from location; the value fields show the gold,
        /// silver and copper parts of the total and the typed amount.
        /// </summary>
        private Rectangle
            destArea,
            destTitle,
            destClose,
            destBody,
            destPrice,
            destAmount,
            destReset,
            destButton,
            destGoldValue,
            destSilverValue,
            destCopperValue,
            destAmountValue,
            destGoldIcon,
            destSilverIcon,
            destCopperIcon;

        /// <summary>
        /// Total price for the typed amount, recomputed as Price * amountValue after each digit or
        /// backspace and set back to Wealth.Empty on reset.
        /// </summary>
        private Wealth priceValue;

        /// <summary>
        /// Amount typed so far; at most seven digits are accepted, so it stays at or below
        /// 9,999,999 and fits an int.
        /// </summary>
        private int amountValue;

        /// <summary>
        /// Number of digits entered, kept in step with amountValue by the key handler to enforce
        /// the seven-digit limit; it is never smaller than the number of significant digits in
        /// amountValue.
        /// </summary>
        private int counter;
        
        /// <summary>
        /// Shown in the title, used as the key into the world's Economics table and matched against
        /// the seven names in the trade switch.
        /// </summary>
        private string item;

        /// <summary>
        /// 0 selects buying; any other value selects selling, both in Draw and in the trade
        /// handler.
        /// </summary>
        private int op;

        /// <summary>
        /// Read from World.ActiveWorld.Economics on every access, so the total always uses the
        /// current market price for item.
        /// </summary>
        public Wealth Price { get { return World.ActiveWorld.Economics[item]; } }
        
        /// <summary>
        /// Order matters: location, width and height must be set before Init because every
        /// rectangle is derived from them.
        /// </summary>
        public BuySellW(Point location, string item, int op)
        {
            this.location = location;
            this.item = item;
            this.op = op;
            
            closeOver = false;
            buttonOver = false;
            resetOver = false;

            width = 198;
            height = 148;

            amountValue = 0;
            priceValue = Wealth.Empty;

            counter = 0;

            Init();

            CloseEvent += new EventHandler(BuySellW_CloseEvent);
            BuyClickEvent += new EventHandler(BuySellW_BuyClickEvent);
            ResetClickEvent += new EventHandler(BuySellW_ResetClickEvent);

            KeyPressedEvent += new guiIntHandler(BuySellW_KeyPressedEvent);

            //MouseMove Events
            MouseMoveEvent += new guiIntHandler(BuySellW_MouseMoveEvent);

            // These raw subscriptions stay attached to the host control until the close handler
            // removes them, so the window keeps receiving clicks, moves and key presses until it
            // closes.
            Control.FromHandle(GUI.Current.Handle).MouseDown += new MouseEventHandler(this.ClickEventHandler);

            Control.FromHandle(GUI.Current.Handle).MouseMove += new MouseEventHandler(this.MouseMoveEventHandler);
            Control.FromHandle(GUI.Current.Handle).KeyPress += new KeyPressEventHandler(this.KeyPressEventHandler);
        }

        /// <summary>
        /// The 2x2 bitmap exists only to obtain a Graphics for MeasureString; both are disposed
        /// once the layout is done.
        /// </summary>
        private void Init()
        {
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(2, 2);
            Graphics g = Graphics.FromImage(bitmap);
            destArea = new Rectangle(location.X, location.Y, width, height);
            destTitle = new Rectangle(destArea.X, destArea.Y + 4, destArea.Width, GUI.Current.bitmapClose.Height);
            destClose = new Rectangle(destTitle.Right - GUI.Current.bitmapClose.Width - 8, destTitle.Y, GUI.Current.bitmapClose.Width, GUI.Current.bitmapClose.Height);
            // The body is inset 4 pixels on each side and starts 4 below the title; its height
            // leaves 4 above and 8 below, e.g. 148 - 16 - 12 = 120 for a close bitmap 16 pixels
            // high.
            destBody = new Rectangle(destArea.X + 4, destTitle.Bottom + 4, destArea.Width - 8, destArea.Height - destTitle.Height - 4 - 8);
            // Label width is the measured text width plus 2 pixels of slack, with a fixed height
            // of 20.
            destPrice = new Rectangle(destBody.X + 4, destBody.Y + 4, (int)g.MeasureString(sPrice, GUI.Current.fontSmall).Width + 2, 20);

            // Coin fields share one 16-pixel row; gold gets the widest field, silver and copper 20
            // pixels each.
            const int goldWidth = 78, silverWidth = 20, copperWidth = 20, coinHeight = 16;

            destGoldValue = new Rectangle(destPrice.X, destPrice.Bottom, goldWidth, coinHeight);
            // Each icon sits 4 pixels right of its field and is centred vertically in the row,
            // e.g. a 12-pixel icon gets an offset of (16 - 12) / 2 = 2.
            destGoldIcon = new Rectangle(destGoldValue.Right + 4, destGoldValue.Y + (destGoldValue.Height - GUI.Current.goldIcon.Height) / 2, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height);
            destSilverValue = new Rectangle(destGoldIcon.Right + 8, destGoldValue.Y, silverWidth, coinHeight);
            destSilverIcon = new Rectangle(destSilverValue.Right + 4, destSilverValue.Y + (destSilverValue.Height - GUI.Current.silverIcon.Height) / 2, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height);
            destCopperValue = new Rectangle(destSilverIcon.Right + 8, destGoldValue.Y, copperWidth, coinHeight);
            destCopperIcon = new Rectangle(destCopperValue.Right + 4, destCopperValue.Y + (destCopperValue.Height - GUI.Current.copperIcon.Height) / 2, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height);

            // The amount row starts 4 pixels below the coin row, so changing the coin row shifts
            // everything beneath it.
            destAmount = new Rectangle(destBody.X + 4, destGoldValue.Bottom + 4, (int)g.MeasureString(sAmount, GUI.Current.fontSmall).Width + 2, 20);
            destAmountValue = new Rectangle(destAmount.X, destAmount.Bottom, 90, coinHeight);
            // Reset sits 8 pixels right of the amount field and takes its 16-pixel height; the
            // trade button goes 8 pixels below the amount field.
            destReset = new Rectangle(destAmountValue.Right + 8, destAmountValue.Y, GUI.Current.bitmapBuySellReset.Width, destAmountValue.Height);
            destButton = new Rectangle(destAmountValue.X, destAmountValue.Bottom + 8, GUI.Current.bitmapBuySellButton.Width, 20);
            g.Dispose();
            bitmap.Dispose();
        }

        /// <summary>
        /// Paints the whole window from current state in back-to-front order: background and frame,
        /// title and close box, both buttons, coin icons, value field bitmaps, and last the text so
        /// it lands on top of the fields.
        /// </summary>
        public override void Draw(Graphics g)
        {
            // Tiles bitmapF over the full area; the brush is disposed right after the fill.
            using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
                g.FillRectangle(brush, destArea);
            g.DrawRectangle(Pens.Black, destArea);

            g.DrawImage(GUI.Current.bitmapTitle, destTitle);
            if (closeOver)
            {
                g.DrawImage(GUI.Current.bitmapCloseOver, destClose);
            }
            else
            {
                g.DrawImage(GUI.Current.bitmapClose, destClose);
            }
            g.DrawRectangle(Pens.Black, destTitle);
            g.DrawRectangle(Pens.Black, destBody);

            if (buttonOver)
            {
                g.DrawImage(GUI.Current.bitmapBuySellButtonOver, destButton);
            }
            else
            {
                g.DrawImage(GUI.Current.bitmapBuySellButton, destButton);
            }
            g.DrawRectangle(Pens.Black, destButton);

            if (resetOver)
            {
                g.DrawImage(GUI.Current.bitmapBuySellResetOver, destReset);
            }
            else
            {
                g.DrawImage(GUI.Current.bitmapBuySellReset, destReset);
            }
            g.DrawRectangle(Pens.Black, destReset);

            ImageAttributes imgAttr = new ImageAttributes();
            // Icon pixels whose colour falls between these two keys in every channel are drawn
            // transparent, letting the window background show through.
            imgAttr.SetColorKey(Color.FromArgb(150, 110, 60), Color.FromArgb(155, 114, 66));

            g.DrawImage(GUI.Current.goldIcon, destGoldIcon, 0, 0, GUI.Current.goldIcon.Width, GUI.Current.goldIcon.Height, GraphicsUnit.Pixel, imgAttr);
            g.DrawImage(GUI.Current.silverIcon, destSilverIcon, 0, 0, GUI.Current.silverIcon.Width, GUI.Current.silverIcon.Height, GraphicsUnit.Pixel, imgAttr);
            g.DrawImage(GUI.Current.copperIcon, destCopperIcon, 0, 0, GUI.Current.copperIcon.Width, GUI.Current.copperIcon.Height, GraphicsUnit.Pixel, imgAttr);
            imgAttr.Dispose();

            g.DrawImage(GUI.Current.bitmapValues, destGoldValue);
            g.DrawRectangle(Pens.Black, destGoldValue);

            g.DrawImage(GUI.Current.bitmapValues, destSilverValue);
            g.DrawRectangle(Pens.Black, destSilverValue);

            g.DrawImage(GUI.Current.bitmapValues, destCopperValue);
            g.DrawRectangle(Pens.Black, destCopperValue);

            g.DrawImage(GUI.Current.bitmapValues, destAmountValue);
            g.DrawRectangle(Pens.Black, destAmountValue);

            g.DrawString(sPrice, GUI.Current.fontSmall, Brushes.Black, destPrice);
            g.DrawString(sAmount, GUI.Current.fontSmall, Brushes.Black, destAmount);

            // The button label is centred as X + (width - textWidth) / 2; only the title and
            // button text differ between buying and selling.
            if (op == 0)
            {
                g.DrawString("Buying " + item, GUI.Current.fontTitles, Brushes.Black, destTitle);

                g.DrawString("Buy", GUI.Current.fontTitles, Brushes.Black, new Rectangle(destButton.X + (destButton.Width - (int)g.MeasureString("Buy", GUI.Current.fontTitles).Width) / 2, destButton.Y, destButton.Width, destButton.Height));
            }
            else
            {
                g.DrawString("Selling " + item, GUI.Current.fontTitles, Brushes.Black, destTitle);

                g.DrawString("Sell", GUI.Current.fontTitles, Brushes.Black, new Rectangle(destButton.X + (destButton.Width - (int)g.MeasureString("Sell", GUI.Current.fontTitles).Width) / 2, destButton.Y, destButton.Width, destButton.Height));
            }

            // Numbers are right-aligned: the text rectangle starts at the field's right edge minus
            // the measured width plus 2, e.g. right edge 100 and text width 20 give X = 82, while
            // keeping the field's full width.
            g.DrawString(priceValue.GoldenCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destGoldValue.Right - (int)g.MeasureString(priceValue.GoldenCoins.ToString(), GUI.Current.fontDigits).Width + 2, destGoldValue.Y, destGoldValue.Width, destGoldValue.Height));
            g.DrawString(priceValue.SilverCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destSilverValue.Right - (int)g.MeasureString(priceValue.SilverCoins.ToString(), GUI.Current.fontDigits).Width + 2, destSilverValue.Y, destSilverValue.Width, destSilverValue.Height));
            g.DrawString(priceValue.CopperCoins.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destCopperValue.Right - (int)g.MeasureString(priceValue.CopperCoins.ToString(), GUI.Current.fontDigits).Width + 2, destCopperValue.Y, destCopperValue.Width, destCopperValue.Height));

            g.DrawString(amountValue.ToString(), GUI.Current.fontDigits, Brushes.Black, new Rectangle(destAmountValue.Right - (int)g.MeasureString(amountValue.ToString(), GUI.Current.fontDigits).Width + 2, destAmountValue.Y, destAmountValue.Width, destAmountValue.Height));
            g.DrawString("Reset", GUI.Current.fontSmall, Brushes.Black, new Rectangle(destReset.X + (destReset.Width - (int)g.MeasureString("Reset", GUI.Current.fontSmall).Width) / 2, destReset.Y, destReset.Width, destReset.Height));
        }
        /// <summary>
        /// Closing from outside raises CloseEvent, so it takes the same unhook-and-clear path as
        /// the close box.
        /// </summary>
        public override void Close()
        {
            OnCloseEvent(EventArgs.Empty);
        }

        //Properties

        public Point Location
        {
            get { return this.location; }
            set 
            {
                // Re-running Init moves every rectangle with the new location; nothing is redrawn
                // here, so the caller must redraw.
                this.location = value;
                this.Init();
            }
        }

        public override Rectangle DestArea
        {
            get { return this.destArea; }
        }

        /// <summary>
        /// Returns a fresh snapshot in the order close, trade button, reset; writing to the array
        /// does not change the flags.
        /// </summary>
        public bool[] Over
        {
            get { return new bool[] { this.closeOver, this.buttonOver, this.resetOver }; }
        }

        public Rectangle DestClose
        {
            get { return this.destClose; }
        }

        public Rectangle DestReset
        {
            get { return this.destReset; }
        }

        public Rectangle DestButton
        {
            get { return this.destButton; }
        }

        //Events
        public event EventHandler CloseEvent;
        public event guiIntHandler KeyPressedEvent;

        /// <summary>
        /// Raised by the click translator; both are wired to private handlers in the constructor.
        /// </summary>
        public event System.EventHandler BuyClickEvent; public event System.EventHandler ResetClickEvent;

        /// <summary>
        /// Carries a hover code: the tens digit picks the control (0 close, 1 trade button, 2
        /// reset) and the units digit is 1 for entering and 0 for leaving.
        /// </summary>
        public event guiIntHandler MouseMoveEvent;

        /// <summary>
        /// Each On method raises its event only when a handler is attached.
        /// </summary>
        public void OnMouseMoveEvent(int arg) { if (this.MouseMoveEvent != null) this.MouseMoveEvent(arg); }
        public void OnCloseEvent(EventArgs arg) { if (this.CloseEvent != null) this.CloseEvent(this, arg); }
        public void OnKeyPressedEvent(int arg) { if (this.KeyPressedEvent != null) this.KeyPressedEvent(arg); }
        
        public void OnBuyClickEvent(EventArgs arg) { if (this.BuyClickEvent != null) this.BuyClickEvent(this, arg); }

        public void OnResetClickEvent(EventArgs arg) { if (this.ResetClickEvent != null) this.ResetClickEvent(this, arg); }

        //Handlers

        private void BuySellW_CloseEvent(object sender, EventArgs e)
        {
            // A new delegate to the same method and target compares equal, so -= removes the one
            // added in the constructor; after all three are gone, slot 3 is emptied and the whole
            // GUI redrawn so the window disappears.
            Control.FromHandle(GUI.Current.Handle).MouseDown -= new MouseEventHandler(this.ClickEventHandler);

            Control.FromHandle(GUI.Current.Handle).MouseMove -= new MouseEventHandler(this.MouseMoveEventHandler);
            Control.FromHandle(GUI.Current.Handle).KeyPress -= new KeyPressEventHandler(this.KeyPressEventHandler);

            GUI.Current.GuiStore[3] = null;
            GUI.Current.Draw();
        }

        /// <summary>
        /// With amount 0 the button only closes. Otherwise the item name picks a goods type, the
        /// active manor's Buy or Sell gets the amount, and the window closes only after that call
        /// returns.
        /// </summary>
        private void BuySellW_BuyClickEvent(object sender, EventArgs e)
        {
            if (amountValue > 0)
            {
                if (op == 0)
                {
                    // If Buy throws, the close call after it is skipped, so the window stays open
                    // with its amount, and the exception message is added and only the message
                    // area redrawn.
                    try
                    {
                        // Item names outside these seven match no case, so nothing is traded and
                        // the window stays open.
                        switch (item)
                        {
                            case "Wine":
                                World.ActiveWorld.ActiveManor.Buy(new Wine(amountValue));
                                OnCloseEvent(EventArgs.Empty);
                                break;
                            case "Wood":
                                World.ActiveWorld.ActiveManor.Buy(new Wood(amountValue));
                                OnCloseEvent(EventArgs.Empty);
                                break;
                            case "Stone":
                                World.ActiveWorld.ActiveManor.Buy(new Stone(amountValue));
                                OnCloseEvent(EventArgs.Empty);
                                break;
                            case "Ore":
                                World.ActiveWorld.ActiveManor.Buy(new Ore(amountValue));
                                OnCloseEvent(EventArgs.Empty);
                                break;
                            case "Swords":
                                World.ActiveWorld.ActiveManor.Buy(new Swords(amountValue));
                                OnCloseEvent(EventArgs.Empty);
                                break;
                            case "Armor":
                                World.ActiveWorld.ActiveManor.Buy(new Armor(amountValue));
                                OnCloseEvent(EventArgs.Empty);
                                break;
                            case "Horses":
                                World.ActiveWorld.ActiveManor.Buy(new Horses(amountValue));
                                OnCloseEvent(EventArgs.Empty);
                                break;
                        }
                    }
                    catch (Exception ex) 
                    {
                        GUI.Current.AddMessage(ex.Message);
                        GUI.Current.Draw(GUI.Current.Message.DestArea);
                    }
                }
                else
                {
                    // Mirrors the buying branch with Sell; a failure likewise leaves the window
                    // open and shows the message.
                    try
                    {
                        switch (item)
                        {
                            case "Wine":
                                World.ActiveWorld.ActiveManor.Sell(new Wine(amountValue));
                                OnCloseEvent(EventArgs.Empty);
                                break;
                            case "Wood":
                                World.ActiveWorld.ActiveManor.Sell(new Wood(amountValue));
                                OnCloseEvent(EventArgs.Empty);
                                break;
                            case "Stone":
                                World.ActiveWorld.ActiveManor.Sell(new Stone(amountValue));
                                OnCloseEvent(EventArgs.Empty);
                                break;
                            case "Ore":
                                World.ActiveWorld.ActiveManor.Sell(new Ore(amountValue));
                                OnCloseEvent(EventArgs.Empty);
                                break;
                            case "Swords":
                                World.ActiveWorld.ActiveManor.Sell(new Swords(amountValue));
                                OnCloseEvent(EventArgs.Empty);
                                break;
                            case "Armor":
                                World.ActiveWorld.ActiveManor.Sell(new Armor(amountValue));
                                OnCloseEvent(EventArgs.Empty);
                                break;
                            case "Horses":
                                World.ActiveWorld.ActiveManor.Sell(new Horses(amountValue));
                                OnCloseEvent(EventArgs.Empty);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        GUI.Current.AddMessage(ex.Message);
                        GUI.Current.Draw(GUI.Current.Message.DestArea);
                    }
                }
            }
            else
            {
                // An empty amount makes the trade button act as a plain close.
                OnCloseEvent(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Amount, total and digit count are cleared together so the seven-digit limit starts over,
        /// then only this window's area is redrawn.
        /// </summary>
        private void BuySellW_ResetClickEvent(object sender, EventArgs e)
        {
            amountValue = 0;
            priceValue = Wealth.Empty;
            counter  = 0;
            GUI.Current.Draw(destArea);
        }

        /// <summary>
        /// arg is a digit 0 to 9, or -1 for backspace, as produced by KeyPressEventHandler.
        /// </summary>
        private void BuySellW_KeyPressedEvent(int arg)
        {
            if (arg == -1)
            {
                // Backspace drops the last digit by integer division, e.g. 123 becomes 12, and
                // lowers the digit count without going below zero; at 0 the amount stays 0.
                amountValue /= 10;
                if (counter > 0)
                    counter--;
                priceValue = Price * amountValue;
                GUI.Current.Draw(destArea);

                return;
            }

            // Digits past the seventh are ignored. A leading 0 still counts as a digit: typing 0
            // then 5 gives amount 5 with a count of 2.
            if (counter < 7)
            {
                // A count of 0 means amountValue is 0 here, so adding arg gives the same result as
                // the multiply branch.
                if (counter == 0)
                {
                    amountValue += arg;
                    counter++;
                }
                else
                {
                    // Appends the digit, e.g. 12 followed by 3 gives 12 * 10 + 3 = 123.
                    amountValue = amountValue * 10 + arg;
                    counter++;
                }
                
                // Reading Price again picks up any market change since the last keystroke.
                priceValue = Price * amountValue;

                GUI.Current.Draw(destArea);
            }
        }

        /// <summary>
        /// Applies a hover code from MouseMoveEventHandler by setting the matching flag and
        /// redrawing only that control's rectangle.
        /// </summary>
        private void BuySellW_MouseMoveEvent(int arg)
        {
            switch (arg)
            {
                case 0:
                    this.closeOver = false;
                    GUI.Current.Draw(this.destClose);
                    break;
                case 1:
                    this.closeOver = true;
                    GUI.Current.Draw(this.destClose);
                    break;
                case 10:
                    this.buttonOver = false;
                    GUI.Current.Draw(this.destButton);
                    break;
                case 11:
                    this.buttonOver = true;
                    GUI.Current.Draw(this.destButton);
                    break;
                case 20:
                    this.resetOver = false;
                    GUI.Current.Draw(this.destReset);
                    break;
                case 21:
                    this.resetOver = true;
                    GUI.Current.Draw(this.destReset);
                    break;
            }
        }

        /// <summary>
        /// Only clicks inside the window count; close, reset and trade are tested in that order,
        /// and each plays the click sound before raising its event.
        /// </summary>
        public void ClickEventHandler(object s, MouseEventArgs args)
        {
            if (destArea.Contains(new Point(args.X, args.Y)))
            {
                if (destClose.Contains(new Point(args.X, args.Y)))
                {
                    AudioEngine.Play("Click");

                    this.OnCloseEvent(EventArgs.Empty);
                    return;
                }
                if (destReset.Contains(new Point(args.X, args.Y)))
                {
                    AudioEngine.Play("Click");
                    OnResetClickEvent(EventArgs.Empty);
                    return;
                }
                if (destButton.Contains(new Point(args.X, args.Y)))
                {
                    AudioEngine.Play("Click");
                    OnBuyClickEvent(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Raises a hover code only when the state changes, so moving within one control causes no
        /// redraw. Outside all three controls, at most one flag is cleared per move, checked in
        /// close, button, reset order.
        /// </summary>
        public void MouseMoveEventHandler(object s, MouseEventArgs e)
        {
            Rectangle dest = this.DestClose;
            if (dest.Contains(e.X, e.Y))
            {
                if (!this.Over[0])
                {
                    OnMouseMoveEvent(1);
                }
            }
            else
                if (destButton.Contains(e.X, e.Y))
                {
                    if (!this.Over[1])
                    {
                        OnMouseMoveEvent(11);
                    }
                }
                else
                    if (DestReset.Contains(e.X, e.Y))
                    {
                        if (!this.Over[2])
                        {
                            OnMouseMoveEvent(21);
                        }
                    }
                    else
                    {
                        if (this.Over[0])
                        {
                            OnMouseMoveEvent(0);
                        }
                        else
                            if (this.Over[1])
                            {
                                OnMouseMoveEvent(10);
                            }
                            else
                                if (this.Over[2])
                                {
                                    OnMouseMoveEvent(20);
                                }
                    }
        }

        /// <summary>
        /// Digits '0' to '9' become 0 to 9 and backspace becomes -1; every other character is
        /// ignored.
        /// </summary>
        public void KeyPressEventHandler(object s, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case '0':
                    OnKeyPressedEvent(0);
                    break;
                case '1':
                    OnKeyPressedEvent(1);
                    break;
                case '2':
                    OnKeyPressedEvent(2);
                    break;
                case '3':
                    OnKeyPressedEvent(3);
                    break;
                case '4':
                    OnKeyPressedEvent(4);
                    break;
                case '5':
                    OnKeyPressedEvent(5);
                    break;
                case '6':
                    OnKeyPressedEvent(6);
                    break;
                case '7':
                    OnKeyPressedEvent(7);
                    break;
                case '8':
                    OnKeyPressedEvent(8);
                    break;
                case '9':
                    OnKeyPressedEvent(9);
                    break;
                case '\b':
                    OnKeyPressedEvent(-1);
                    break;
                    
            }
        }
    }
}

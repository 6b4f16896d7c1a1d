/*
 * Shows a message box drawn with GDI+ over the current GUI window, in one of two layouts: plain
 * text with a close button (optionally with a centered story picture), or text with numbered reply
 * choices. Whether replyVariants is null picks the layout in Location, Draw and click handling.
 * Each constructor stores text and position, then calls the matching Init, which wraps the text,
 * measures it and computes the frame rectangle and every sub-rectangle that Draw and the hit tests
 * use. The constructors hook the window's mouse events, and in reply mode its key events; hits
 * raise this class's own events, whose internal handlers update hover state and redraw, or record
 * a reply. Closing unhooks the window events, clears GUI.Current.Message, redraws and resumes
 * IShellThread.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Elements;

namespace ELBEFEN
{
	public class MessageW : IGui
	{
		/// <summary>
		/// Top-left of the box in window coordinates; setting it through Location rebuilds every
		/// rectangle.
		/// </summary>
		private Point location;

		/// <summary>
		/// True while the pointer is over the close button; Draw uses it to pick the hover bitmap,
		/// and MouseMoveEventHandler uses it to raise enter/leave only on a change.
		/// </summary>
		private bool closeOver;

		/// <summary>
		/// Set only by the plain constructor; when true, Init enlarges the box to fit
		/// bitmapMessageStory and Draw centers that picture.
		/// </summary>
		private bool story;

		/// <summary>
		/// Whole box; all other rectangles are derived from it, and its size is rounded up to whole
		/// border tiles.
		/// </summary>
		private Rectangle destArea;

		/// <summary>
		/// Assigned only by the one-argument Init; in reply mode it stays an empty rectangle, so
		/// hit tests against it never match.
		/// </summary>
		private Rectangle destMessageClose;

		/// <summary>
		/// One clickable rectangle per reply; the index matches replyVariants and the integer
		/// passed to the reply events. Null in plain mode.
		/// </summary>
		private Rectangle[] destReplyVariants;

		/// <summary>
		/// Bullet icon position for each reply, at the reply rectangle's left edge.
		/// </summary>
		private Rectangle[] destListIcon;

		/// <summary>
		/// Corner pieces as Init places them: destL bottom-left, destT top-left, destR top-right,
		/// destB bottom-right, each sized to its bitmap. Text is laid out from destT's
		/// bottom-right.
		/// </summary>
		private Rectangle destL;

		private Rectangle destT;

		private Rectangle destR;

		private Rectangle destB;

		/// <summary>
		/// After Init this holds the wrapped text with inserted newlines, so a later Location
		/// change wraps already-wrapped text again.
		/// </summary>
		private string message;

		private string[] replyVariants;

		/// <summary>
		/// Index of the hovered reply, or -1 for none; Draw paints that reply in Goldenrod.
		/// </summary>
		private int replyOver;

		private EventHandler messageClose;

		private guiIntHandler replyClick;

		private guiIntHandler replyOverMouse;

		private guiIntHandler mouseMove;

		public bool CloseOver
		{
			get
			{
				return closeOver;
			}
		}

		public int ReplyOver
		{
			get
			{
				return replyOver;
			}
		}

		public override Rectangle DestArea
		{
			get
			{
				return destArea;
			}
		}

		public Rectangle DestClose
		{
			get
			{
				return destMessageClose;
			}
		}

		public Point Location
		{
			get
			{
				return location;
			}
			// Re-runs the Init that matches the current mode so that every rectangle moves with
			// the box.
			set
			{
				location = value;
				if (replyVariants == null)
				{
					Init(message);
				}
				else
				{
					Init(message, replyVariants);
				}
			}
		}

		public Rectangle[] DestReply
		{
			get
			{
				return destReplyVariants;
			}
		}

		/// <summary>
		/// The custom accessors marked Synchronized lock the instance while delegates are combined;
		/// the constructors attach this class's own handlers through these same events.
		/// </summary>
		public event EventHandler MessageCloseEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				messageClose += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				messageClose -= value;
			}
		}

		public event guiIntHandler ReplyClickEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				replyClick += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				replyClick -= value;
			}
		}

		public event guiIntHandler ReplyOverMouseEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				replyOverMouse += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				replyOverMouse -= value;
			}
		}

		public event guiIntHandler MouseMoveEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				mouseMove += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				mouseMove -= value;
			}
		}

		/// <summary>
		/// Plain mode: replyVariants stays null. Only mouse events of the window control found via
		/// GUI.Current.Handle are hooked, with no key handling.
		/// </summary>
		public MessageW(Point location, string msg, bool story)
		{
			this.location = location;
			message = msg;
			closeOver = false;
			this.story = story;
			Init(msg);
			MouseMoveEvent += new guiIntHandler(MessageW_MouseMoveEvent);
			MessageCloseEvent += new EventHandler(MessageW_MessageCloseEvent);
			Control.FromHandle(GUI.Current.Handle).MouseDown += new MouseEventHandler(ClickEventHandler);
			Control.FromHandle(GUI.Current.Handle).MouseMove += new MouseEventHandler(MouseMoveEventHandler);
		}

		/// <summary>
		/// Reply mode: replyOver starts at -1 (nothing highlighted). KeyPress is also hooked so
		/// that '1' and '2' can choose a reply.
		/// </summary>
		public MessageW(Point location, string msg, string[] replyVariants)
		{
			this.location = location;
			message = msg;
			this.replyVariants = replyVariants;
			replyOver = -1;
			Init(msg, replyVariants);
			ReplyClickEvent += new guiIntHandler(MessageW_ReplyClickEvent);
			MessageCloseEvent += new EventHandler(MessageW_MessageCloseEvent);
			ReplyOverMouseEvent += new guiIntHandler(MessageW_ReplyOverMouseEvent);
			Control.FromHandle(GUI.Current.Handle).MouseDown += new MouseEventHandler(ClickEventHandler);
			Control.FromHandle(GUI.Current.Handle).MouseMove += new MouseEventHandler(MouseMoveEventHandler);
			Control.FromHandle(GUI.Current.Handle).KeyPress += new KeyPressEventHandler(KeyPressEventHandler);
		}

		private void Init(string message, string[] replyVariants)
		{
			// The 2x2 bitmap exists only to obtain a Graphics object for MeasureString; both are
			// disposed at the end.
			Bitmap bitmap = new Bitmap(2, 2);
			Graphics graphics = Graphics.FromImage(bitmap);
			destArea = new Rectangle(location, new Size(0, 0));
			string text = formatMessage(message, 20);
			this.message = text;
			string[] lines = text.Split('\n');
			destReplyVariants = new Rectangle[replyVariants.Length];
			destListIcon = new Rectangle[replyVariants.Length];
			int longest = indexOfLongest(lines);
			int longestReply = indexOfLongest(replyVariants);
			int textWidth;
			// Compares character counts, not pixel widths, to decide whether the longest message
			// line or the longest reply sets the box width, then measures only that string.
			if (lines[longest].Length > replyVariants[longestReply].Length)
			{
				SizeF lineSize = graphics.MeasureString(lines[longest], GUI.Current.fontSmall);
				textWidth = (int)lineSize.Width;
			}
			else
			{
				SizeF replySize = graphics.MeasureString(replyVariants[longestReply], GUI.Current.fontSmall);
				textWidth = (int)replySize.Width;
			}
			// Each line takes the font height plus 4 pixels, plus 5 overall; e.g. a 13px font and
			// 3 lines give 17*3+5 = 56.
			int textHeight = ((int)GUI.Current.fontSmall.GetHeight() + 4) * lines.Length + 5;
			int replyHeight = (int)(GUI.Current.fontSmall.GetHeight() + 4f) * replyVariants.Length;
			// Height is the top and bottom border tiles, 16 padding, the text, another 16 padding,
			// then the reply rows.
			destArea.Height = GUI.Current.bitmapMT.Height * 2 + 16 + textHeight + 16 + replyHeight;
			destArea.Width = GUI.Current.bitmapML.Width * 2 + textWidth + 4;
			// Rounds up to a whole number of tiles so Draw's edge loops fill the border exactly;
			// e.g. width 230 with 16px tiles: 230 % 16 = 6, add 10, giving 240.
			if (destArea.Width % GUI.Current.bitmapMT.Width != 0)
			{
				destArea.Width += GUI.Current.bitmapMT.Width - destArea.Width % GUI.Current.bitmapMT.Width;
			}
			if (destArea.Height % GUI.Current.bitmapML.Height != 0)
			{
				destArea.Height += GUI.Current.bitmapML.Height - destArea.Height % GUI.Current.bitmapML.Height;
			}
			for (int i = 0; i < replyVariants.Length; i++)
			{
				// Every reply starts at the same x, which centers the widest reply in the box.
				// Each row steps down by fontSmall.Height.
				int x = destArea.X + (int)(destArea.Width - graphics.MeasureString(replyVariants[indexOfLongest(replyVariants)], GUI.Current.fontSmall).Width) / 2;
				int y = destArea.Y + GUI.Current.bitmapMT.Height + 16 + textHeight + 16 + GUI.Current.fontSmall.Height * i;
				// Width adds the list icon width because Draw places the reply text to the right
				// of the icon.
				int width = (int)graphics.MeasureString(replyVariants[i], GUI.Current.fontSmall).Width + GUI.Current.listIcon.Width;
				SizeF variantSize = graphics.MeasureString(replyVariants[i], GUI.Current.fontSmall);
				destReplyVariants[i] = new Rectangle(x, y, width, (int)variantSize.Height);
				// Centers the icon vertically in the reply rectangle, with a 2-pixel downward bias
				// from the +2.
				destListIcon[i] = new Rectangle(destReplyVariants[i].X, destReplyVariants[i].Y + (destReplyVariants[i].Height - GUI.Current.listIcon.Height + 2) / 2, GUI.Current.listIcon.Width, GUI.Current.listIcon.Height);
			}
			destL = new Rectangle(new Point(destArea.Left, destArea.Bottom - GUI.Current.bitmapL.Height), GUI.Current.bitmapL.Size);
			destT = new Rectangle(new Point(destArea.Left, destArea.Top), GUI.Current.bitmapT.Size);
			destR = new Rectangle(new Point(destArea.Right - GUI.Current.bitmapR.Width, destArea.Top), GUI.Current.bitmapR.Size);
			destB = new Rectangle(new Point(destArea.Right - GUI.Current.bitmapB.Width, destArea.Bottom - GUI.Current.bitmapB.Height), GUI.Current.bitmapB.Size);
			graphics.Dispose();
			bitmap.Dispose();
		}

		private void Init(string message)
		{
			Bitmap bitmap = new Bitmap(2, 2);
			Graphics graphics = Graphics.FromImage(bitmap);
			string text = formatMessage(message, 20);
			// Messages that wrap to fewer than 4 lines at 20 spaces are wrapped again at 10,
			// giving a narrower, taller box.
			if (text.Split('\n').Length < 4)
			{
				text = formatMessage(text, 10);
			}
			this.message = text;
			int longest = indexOfLongest(text.Split('\n'));
			destArea = new Rectangle(location, new Size(0, 0));
			int width = (int)graphics.MeasureString(text.Split('\n')[longest], GUI.Current.fontSmall).Width;
			int textHeight = ((int)GUI.Current.fontSmall.GetHeight() + 4) * text.Split('\n').Length + 5;
			// Below the text, the bottom area is sized for the close button rather than for reply
			// rows.
			destArea.Height = GUI.Current.bitmapMT.Height * 2 + 16 + textHeight + GUI.Current.bitmapMessageClose.Height;
			destArea.Width = GUI.Current.bitmapML.Width * 2 + width + 4;
			// If the box is narrower than the close bitmap, the close bitmap's width is added to
			// the original width.
			if (destArea.Width < GUI.Current.bitmapMessageClose.Width)
			{
				destArea.Width = GUI.Current.bitmapML.Width * 2 + width + 4 + GUI.Current.bitmapMessageClose.Width;
			}
			if (story)
			{
				// The += here simplifies to width = story width + 40 (and, below, height = story
				// height + 40), applied only when the box is smaller than the story size plus 60
				// or 20.
				if (destArea.Width < GUI.Current.bitmapMessageStory.Width + 60)
				{
					destArea.Width += GUI.Current.bitmapMessageStory.Width - destArea.Width + 40;
				}
				if (destArea.Height < GUI.Current.bitmapMessageStory.Height + 20)
				{
					destArea.Height += GUI.Current.bitmapMessageStory.Height - destArea.Height + 40;
				}
			}
			// Rounding happens after all enlargements, so the final size is always a whole number
			// of tiles.
			if (destArea.Width % GUI.Current.bitmapMT.Width != 0)
			{
				destArea.Width += GUI.Current.bitmapMT.Width - destArea.Width % GUI.Current.bitmapMT.Width;
			}
			if (destArea.Height % GUI.Current.bitmapML.Height != 0)
			{
				destArea.Height += GUI.Current.bitmapML.Height - destArea.Height % GUI.Current.bitmapML.Height;
			}
			destL = new Rectangle(new Point(destArea.Left, destArea.Bottom - GUI.Current.bitmapL.Height), GUI.Current.bitmapL.Size);
			destT = new Rectangle(new Point(destArea.Left, destArea.Top), GUI.Current.bitmapT.Size);
			destR = new Rectangle(new Point(destArea.Right - GUI.Current.bitmapR.Width, destArea.Top), GUI.Current.bitmapR.Size);
			destB = new Rectangle(new Point(destArea.Right - GUI.Current.bitmapB.Width, destArea.Bottom - GUI.Current.bitmapB.Height), GUI.Current.bitmapB.Size);
			// The close button sits in the bottom-right corner, inset by the bottom-right corner
			// bitmap's size.
			destMessageClose = new Rectangle(new Point(destArea.Right - GUI.Current.bitmapMessageClose.Width - GUI.Current.bitmapB.Width, destArea.Bottom - GUI.Current.bitmapMessageClose.Height - GUI.Current.bitmapB.Height), GUI.Current.bitmapMessageClose.Size);
			graphics.Dispose();
			bitmap.Dispose();
		}

		/// <summary>
		/// Counts spaces per line, resetting at each existing newline. When the count passes limit,
		/// a newline is inserted before that space; the moved space is then read next and counts 1
		/// on the new line. E.g. limit 2, "a b c d e": the third space (index 5) exceeds 2, giving
		/// "a b c\n d e"; the remaining two spaces stay within the limit.
		/// </summary>
		private string formatMessage(string message, int limit)
		{
			string text = message;
			int wordCount = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '\n')
				{
					wordCount = 0;
				}
				if (text[i] == ' ')
				{
					wordCount++;
					if (wordCount > limit)
					{
						text = text.Insert(i, "\n");
						wordCount = 0;
					}
				}
			}
			return text;
		}

		/// <summary>
		/// Returns the first index of the greatest length; returns 0 for an empty array or when
		/// every string is empty.
		/// </summary>
		private int indexOfLongest(string[] msg)
		{
			int maxLength = 0;
			int index = 0;
			for (int i = 0; i < msg.Length; i++)
			{
				if (msg[i].Length > maxLength)
				{
					maxLength = msg[i].Length;
					index = i;
				}
			}
			return index;
		}

		public override void Draw(Graphics g)
		{
			// Plain layout: background, optional story picture, border, text and close button; the
			// reply layout below has no story picture and no close button.
			if (replyVariants == null)
			{
				string[] lines = message.Split('\n');
				ImageAttributes imageAttributes = new ImageAttributes();
				// Pixels from black up to (10,10,10) become transparent in the border pieces, so
				// the texture fill shows through them.
				imageAttributes.SetColorKey(Color.FromArgb(0, 0, 0), Color.FromArgb(10, 10, 10));
				using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
					g.FillRectangle(brush, destArea);
				if (story)
				{
					g.DrawImage(GUI.Current.bitmapMessageStory, new Rectangle(destArea.X + (destArea.Width - GUI.Current.bitmapMessageStory.Width) / 2, destArea.Y + (destArea.Height - GUI.Current.bitmapMessageStory.Height) / 2, GUI.Current.bitmapMessageStory.Width, GUI.Current.bitmapMessageStory.Height));
				}
				// Integer division is exact here because Init rounded destArea to whole tiles; top
				// and bottom edges share one loop, as do left and right below.
				for (int i = 0; i < destArea.Width / GUI.Current.bitmapMT.Width; i++)
				{
					g.DrawImage(GUI.Current.bitmapMT, new Rectangle(new Point(destArea.Left + GUI.Current.bitmapMT.Width * i, destArea.Top), GUI.Current.bitmapMT.Size), 0, 0, GUI.Current.bitmapMT.Width, GUI.Current.bitmapMT.Height, GraphicsUnit.Pixel, imageAttributes);
					g.DrawImage(GUI.Current.bitmapMB, new Rectangle(new Point(destArea.Left + GUI.Current.bitmapMB.Width * i, destArea.Bottom - GUI.Current.bitmapMB.Height), GUI.Current.bitmapMB.Size), 0, 0, GUI.Current.bitmapMB.Width, GUI.Current.bitmapMB.Height, GraphicsUnit.Pixel, imageAttributes);
				}
				for (int j = 0; j < destArea.Height / GUI.Current.bitmapMR.Height; j++)
				{
					g.DrawImage(GUI.Current.bitmapML, new Rectangle(new Point(destArea.Left, destArea.Top + GUI.Current.bitmapML.Height * j), GUI.Current.bitmapML.Size), 0, 0, GUI.Current.bitmapML.Width, GUI.Current.bitmapML.Height, GraphicsUnit.Pixel, imageAttributes);
					g.DrawImage(GUI.Current.bitmapMR, new Rectangle(new Point(destArea.Right - GUI.Current.bitmapMR.Width, destArea.Top + GUI.Current.bitmapMR.Height * j), GUI.Current.bitmapMR.Size), 0, 0, GUI.Current.bitmapMR.Width, GUI.Current.bitmapMR.Height, GraphicsUnit.Pixel, imageAttributes);
				}
				// Corners are drawn after the edge tiles so that they cover the tile ends.
				g.DrawImage(GUI.Current.bitmapL, destL, 0, 0, GUI.Current.bitmapL.Width, GUI.Current.bitmapL.Height, GraphicsUnit.Pixel, imageAttributes);
				g.DrawImage(GUI.Current.bitmapT, destT, 0, 0, GUI.Current.bitmapT.Width, GUI.Current.bitmapT.Height, GraphicsUnit.Pixel, imageAttributes);
				g.DrawImage(GUI.Current.bitmapR, destR, 0, 0, GUI.Current.bitmapR.Width, GUI.Current.bitmapR.Height, GraphicsUnit.Pixel, imageAttributes);
				g.DrawImage(GUI.Current.bitmapB, destB, 0, 0, GUI.Current.bitmapB.Width, GUI.Current.bitmapB.Height, GraphicsUnit.Pixel, imageAttributes);
				imageAttributes.Dispose();
				for (int k = 0; k < lines.Length; k++)
				{
					// Line spacing is GetHeight()+4, the same step Init used to compute
					// textHeight.
					g.DrawString(lines[k], GUI.Current.fontSmall, Brushes.Black, (float)(destT.Right + 5), (float)(destT.Bottom + 5 + (4 + (int)GUI.Current.fontSmall.GetHeight()) * k));
				}
				if (closeOver)
				{
					g.DrawImage(GUI.Current.bitmapMessageCloseOver, destMessageClose);
				}
				else
				{
					g.DrawImage(GUI.Current.bitmapMessageClose, destMessageClose);
				}
				return;
			}
			string[] messageLines = message.Split('\n');
			ImageAttributes replyAttributes = new ImageAttributes();
			replyAttributes.SetColorKey(Color.FromArgb(0, 0, 0), Color.FromArgb(10, 10, 10));
			using (TextureBrush brush = new TextureBrush(GUI.Current.bitmapF))
				g.FillRectangle(brush, destArea);
			// Same background, border and text sequence as the plain branch.
			for (int l = 0; l < destArea.Width / GUI.Current.bitmapMT.Width; l++)
			{
				g.DrawImage(GUI.Current.bitmapMT, new Rectangle(new Point(destArea.Left + GUI.Current.bitmapMT.Width * l, destArea.Top), GUI.Current.bitmapMT.Size), 0, 0, GUI.Current.bitmapMT.Width, GUI.Current.bitmapMT.Height, GraphicsUnit.Pixel, replyAttributes);
				g.DrawImage(GUI.Current.bitmapMB, new Rectangle(new Point(destArea.Left + GUI.Current.bitmapMB.Width * l, destArea.Bottom - GUI.Current.bitmapMB.Height), GUI.Current.bitmapMB.Size), 0, 0, GUI.Current.bitmapMB.Width, GUI.Current.bitmapMB.Height, GraphicsUnit.Pixel, replyAttributes);
			}
			for (int m = 0; m < destArea.Height / GUI.Current.bitmapMR.Height; m++)
			{
				g.DrawImage(GUI.Current.bitmapML, new Rectangle(new Point(destArea.Left, destArea.Top + GUI.Current.bitmapML.Height * m), GUI.Current.bitmapML.Size), 0, 0, GUI.Current.bitmapML.Width, GUI.Current.bitmapML.Height, GraphicsUnit.Pixel, replyAttributes);
				g.DrawImage(GUI.Current.bitmapMR, new Rectangle(new Point(destArea.Right - GUI.Current.bitmapMR.Width, destArea.Top + GUI.Current.bitmapMR.Height * m), GUI.Current.bitmapMR.Size), 0, 0, GUI.Current.bitmapMR.Width, GUI.Current.bitmapMR.Height, GraphicsUnit.Pixel, replyAttributes);
			}
			g.DrawImage(GUI.Current.bitmapL, destL, 0, 0, GUI.Current.bitmapL.Width, GUI.Current.bitmapL.Height, GraphicsUnit.Pixel, replyAttributes);
			g.DrawImage(GUI.Current.bitmapT, destT, 0, 0, GUI.Current.bitmapT.Width, GUI.Current.bitmapT.Height, GraphicsUnit.Pixel, replyAttributes);
			g.DrawImage(GUI.Current.bitmapR, destR, 0, 0, GUI.Current.bitmapR.Width, GUI.Current.bitmapR.Height, GraphicsUnit.Pixel, replyAttributes);
			g.DrawImage(GUI.Current.bitmapB, destB, 0, 0, GUI.Current.bitmapB.Width, GUI.Current.bitmapB.Height, GraphicsUnit.Pixel, replyAttributes);
			replyAttributes.Dispose();
			for (int n = 0; n < messageLines.Length; n++)
			{
				g.DrawString(messageLines[n], GUI.Current.fontSmall, Brushes.Black, (float)(destT.Right + 5), (float)(destT.Bottom + 5 + (4 + (int)GUI.Current.fontSmall.GetHeight()) * n));
			}
			for (int r = 0; r < replyVariants.Length; r++)
			{
				// Icons are drawn without color keying, unlike the border pieces.
				g.DrawImage(GUI.Current.listIcon, destListIcon[r], 0, 0, GUI.Current.listIcon.Width, GUI.Current.listIcon.Height, GraphicsUnit.Pixel);
				if (r == replyOver)
				{
					g.DrawString(replyVariants[r], GUI.Current.fontSmall, Brushes.Goldenrod, new Point(destReplyVariants[r].X + GUI.Current.listIcon.Width + 2, destReplyVariants[r].Y));
				}
				else
				{
					g.DrawString(replyVariants[r], GUI.Current.fontSmall, Brushes.Black, new Point(destReplyVariants[r].X + GUI.Current.listIcon.Width + 2, destReplyVariants[r].Y));
				}
			}
		}

		/// <summary>
		/// Raising the close event runs MessageW_MessageCloseEvent, which performs the whole
		/// teardown.
		/// </summary>
		public override void Close()
		{
			OnMessageCloseEvent(EventArgs.Empty);
		}

		/// <summary>
		/// Each On* method invokes its delegate only when there are subscribers.
		/// </summary>
		public void OnMouseMoveEvent(int arg)
		{
			if (this.mouseMove != null)
			{
				this.mouseMove(arg);
			}
		}

		public void OnMessageCloseEvent(EventArgs arg)
		{
			if (this.messageClose != null)
			{
				this.messageClose(this, arg);
			}
		}

		public void OnReplyClickEvent(int arg)
		{
			if (this.replyClick != null)
			{
				this.replyClick(arg);
			}
		}

		public void OnReplyOverMouseEvent(int arg)
		{
			if (this.replyOverMouse != null)
			{
				this.replyOverMouse(arg);
			}
		}

		private void MessageW_MessageCloseEvent(object sender, EventArgs e)
		{
			// Removing freshly created delegates works because delegate equality compares target
			// and method. Unhooking first stops any further input from reaching this box. In plain
			// mode KeyPress was never hooked, and removing it leaves the list unchanged.
			Control.FromHandle(GUI.Current.Handle).MouseDown -= new MouseEventHandler(ClickEventHandler);
			Control.FromHandle(GUI.Current.Handle).MouseMove -= new MouseEventHandler(MouseMoveEventHandler);
			Control.FromHandle(GUI.Current.Handle).KeyPress -= new KeyPressEventHandler(KeyPressEventHandler);
			// Clears the current message before the full redraw so that the box is no longer
			// painted, then resumes IShellThread.
			GUI.Current.Message = null;
			AudioEngine.Play("Click");
			GUI.Current.Draw();
			IShellThread.Resume();
		}

		private void MessageW_ReplyClickEvent(int arg)
		{
			// The result is stored before closing, so it is already set when the shell thread
			// resumes.
			GUI.Current.MessageResult = arg;
			OnMessageCloseEvent(EventArgs.Empty);
		}

		private void MessageW_ReplyOverMouseEvent(int arg)
		{
			// Only -1, 0 and 1 update replyOver; any other index leaves the highlight unchanged.
			// Only the box area is redrawn.
			switch (arg)
			{
			default:
				break;
			case -1:
				replyOver = -1;
				GUI.Current.Draw(destArea);
				break;
			case 0:
				replyOver = 0;
				GUI.Current.Draw(destArea);
				break;
			case 1:
				replyOver = 1;
				GUI.Current.Draw(destArea);
				break;
			}
		}

		private void MessageW_MouseMoveEvent(int arg)
		{
			// 1 means the pointer entered the close button and 0 means it left; only the button
			// area is redrawn.
			switch (arg)
			{
			default:
				break;
			case 0:
				closeOver = false;
				GUI.Current.Draw(destMessageClose);
				break;
			case 1:
				closeOver = true;
				GUI.Current.Draw(destMessageClose);
				break;
			}
		}

		public void ClickEventHandler(object s, MouseEventArgs args)
		{
			// Clicks outside the box are ignored. In reply mode only reply rectangles count, and
			// the first one containing the point wins; in plain mode only the close button counts.
			if (destArea.Contains(new Point(args.X, args.Y)))
			{
				if (destReplyVariants != null)
				{
					for (int i = 0; i < destReplyVariants.Length; i++)
					{
						if (destReplyVariants[i].Contains(new Point(args.X, args.Y)))
						{
							OnReplyClickEvent(i);
							return;
						}
					}
				}
				else if (destMessageClose.Contains(new Point(args.X, args.Y)))
				{
					OnMessageCloseEvent(EventArgs.Empty);
				}
			}
		}

		public void MouseMoveEventHandler(object s, MouseEventArgs e)
		{
			// Checked first; in reply mode destMessageClose is empty, so execution always
			// continues to the area check.
			if (destMessageClose.Contains(e.X, e.Y))
			{
				if (!closeOver)
				{
					OnMouseMoveEvent(1);
				}
			}
			else if (destArea.Contains(e.X, e.Y))
			{
				if (closeOver)
				{
					OnMouseMoveEvent(0);
				}
				if (destReplyVariants != null)
				{
					// Indexes the first two reply rectangles, so reply mode expects at least two
					// variants. A pointer outside their union clears the highlight.
					if (!Rectangle.Union(destReplyVariants[0], destReplyVariants[1]).Contains(e.X, e.Y))
					{
						OnReplyOverMouseEvent(-1);
					}
					for (int i = 0; i < destReplyVariants.Length; i++)
					{
						if (!destReplyVariants[i].Contains(e.X, e.Y))
						{
							continue;
						}
						// The event is raised only when the hovered reply changes, which avoids a
						// redraw on every mouse move.
						if (replyOver != i)
						{
							OnReplyOverMouseEvent(i);
						}
						break;
					}
				}
			}
		}

		public void KeyPressEventHandler(object s, KeyPressEventArgs e)
		{
			// '1' and '2' choose replies 0 and 1, matching the indices ClickEventHandler reports
			// for the first two reply rows.
			switch (e.KeyChar)
			{
			default:
				break;
			case '1':
				AudioEngine.Play("Click");
				OnReplyClickEvent(0);
				break;
			case '2':
				AudioEngine.Play("Click");
				OnReplyClickEvent(1);
				break;
			}
		}
	}
}

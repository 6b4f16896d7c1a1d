/*
 * Hosts one battle and drives it from a window. Run stores the form in a static field and starts
 * the message loop. The constructor wires input handlers, creates the timer in
 * InitializeComponent, builds the renderer and starts a battle paused. Each timer tick advances
 * the battle unless paused, while every idle pass invalidates the form so OnPaint renders it. Done
 * or Escape closes the form, and the closing handler writes the surviving counts back into the
 * static fields.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Battle
{
	public class BattleForm : System.Windows.Forms.Form
	{
		#region Values

		/// <summary>
		/// SynchronizingObject is set to this form, so Elapsed runs TimerElapsed on the form's
		/// thread about every 10 ms.
		/// </summary>
		private System.Timers.Timer timer;
		private int size;
		private int octaves;
		private float time;

		private bool paused;
		private bool rotation;
		private bool controlPressed;

		/// <summary>
		/// framesPerSecond counts idle invalidations, and ticks sums timer intervals in
		/// milliseconds; both reset once ticks reaches 1000.
		/// </summary>
		private int framesPerSecond;
		private int ticks;

		// Battle data
		private static int knights;
		private static int outlaws;
		static bool running;

		#endregion

		static BattleForm currentForm;
		Battle battle;
		Renderer renderer;
		Point mouseCoords;

		/// <summary>
		/// Constructor.
		/// </summary>
		public BattleForm()
		{
			Paint += new PaintEventHandler(OnPaint);
			KeyDown += new KeyEventHandler(OnKeyDown);
			KeyUp += new KeyEventHandler(OnKeyUp);
			MouseDown += new MouseEventHandler(OnMouseDown);
			MouseUp += new MouseEventHandler(OnMouseUp);
			MouseMove += new MouseEventHandler(OnMouseMove);
			MouseWheel += new MouseEventHandler(OnMouseWheel);
			Application.Idle += new EventHandler(OnIdle);

			WindowState = FormWindowState.Maximized;

			InitializeComponent();
			octaves = 2;
			size = 64;

			// The renderer is built from the window handle and must exist before StartBattle,
			// which hands it the new battle.
			renderer = new Renderer(Handle);

			StartBattle();

			paused = true;
			timer.Start();

			Show();
		}

		#region Data

		/// <summary>
		/// These counts are static so they can be set before Run and read after the form closes,
		/// when they hold the survivors.
		/// </summary>
		public static int Knights
		{
			get
			{
				return knights;
			}
			set
			{
				knights = value;
			}
		}

		public static int Outlaws
		{
			get
			{
				return outlaws;
			}
			set
			{
				outlaws = value;
			}
		}

		public static bool Running
		{
			get
			{
				return running;
			}
		}

		#endregion


		/// <summary>
		/// Call to stop the battle form.
		/// </summary>
		/// <param name="win">Win if outlaws all defeated, loss if knights all defeated</param>
		public static void Done(bool win)
		{
			// Relies on currentForm being set by Run; closing raises BattleFormClosing, which
			// saves the counts and releases the timer and renderer.
			currentForm.Close();
		}

		/// <summary>
		/// Redraw terrain at idle.
		/// </summary>
		private void OnIdle(object sender, EventArgs args)
		{
			// Mono raises Application.Idle on every thread's message loop.
			if (InvokeRequired)
				return;
			Invalidate();
			framesPerSecond ++;
		}

		/// <summary>
		/// Start a battle.
		/// </summary>
		public void StartBattle()
		{
			// Uses a 64-cell terrain and the current static counts, then generates the terrain
			// with the chosen octaves.
			battle = new Battle(size, knights, outlaws);
			Generate();
			renderer.SetBattle(battle);
			paused = true;
		}

		/// <summary>
		/// Call to generate terrain and update display.
		/// </summary>
		private void Generate()
		{
			battle.Terrain.Generate(octaves);
			Invalidate();
		}

		/// <summary>
		/// Erase background at drawing.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs args)
		{

		}

		/// <summary>
		/// Draw terrain at painting.
		/// </summary>
		private void OnPaint(object sender, PaintEventArgs args)
		{
			renderer.Render(ClientRectangle);
		}

		#region Events

		private void OnMouseDown(object sender, MouseEventArgs args)
		{
			switch (args.Button)
			{
				case MouseButtons.Left:
					renderer.SetMouseDrag(true);
					break;
				case MouseButtons.Right:
					rotation = true;
					break;
				case MouseButtons.Middle:
					// The middle button toggles pause the same way Return does.
					paused = !paused;
					break;
			}
		}

		private void OnMouseUp(object sender, MouseEventArgs args)
		{
			switch (args.Button)
			{
				case MouseButtons.Left:
					renderer.SetMouseDrag(false);
					// The Control state tracked in OnKeyDown and OnKeyUp is passed along with the
					// click.
					renderer.MouseClick(controlPressed);
					break;
				case MouseButtons.Right:
					rotation = false;
					break;
			}
		}

		private void OnMouseMove(object sender, MouseEventArgs args)
		{
			// While the right button is held, horizontal motion turns the view by a third of the
			// pixel delta, so 30 px gives 10.
			if (rotation)
				renderer.Rotate((args.X - mouseCoords.X) / 3.0f);

			mouseCoords =  new Point(args.X, args.Y);
			renderer.SetMousePosition(mouseCoords);
		}

		private void OnMouseWheel(object sender, MouseEventArgs args)
		{
			// A standard wheel notch of 120 gives a zoom step of 0.1.
			renderer.Zoom(args.Delta / 1200.0f);
		}

		private void OnKeyDown(object sender, KeyEventArgs args)
		{
			switch (args.KeyCode)
			{
				case Keys.Return:
					paused = !paused;
					break;
				case Keys.ControlKey:
					controlPressed = true;
					break;
				case Keys.Escape:
					Close();
					break;
			}
		}

		private void OnKeyUp(object sender, KeyEventArgs args)
		{
			switch (args.KeyCode)
			{
				case Keys.ControlKey:
					controlPressed = false;
					break;
			}
		}

		#endregion

		/// <summary>
		/// Run the battle form.
		/// </summary>
		public static void Run()
		{
			running = true;
			currentForm = new BattleForm();
			Application.Run(currentForm);
		}

		/// <summary>
		/// Initialize the form.
		/// </summary>
		private void InitializeComponent()
		{
			this.timer = new System.Timers.Timer();
			((System.ComponentModel.ISupportInitialize)(this.timer)).BeginInit();
			this.SuspendLayout();
			// 
			// timer
			// 
			this.timer.Interval = 10;
			this.timer.SynchronizingObject = this;
			this.timer.Elapsed += new System.Timers.ElapsedEventHandler(this.TimerElapsed);
			// 
			// BattleForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(494, 468);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BattleForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "LandscapeGenerator v3.0";
			this.TopMost = true;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.BattleFormClosing);
			((System.ComponentModel.ISupportInitialize)(this.timer)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Called at closing of the form.
		/// </summary>
		private void BattleFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			running = false;
			Application.Idle -= new EventHandler(OnIdle);
			// The surviving counts overwrite the static counts, so a later Run starts from them.
			knights = battle.Knights.Count;
			outlaws = battle.Outlaws.Count;
			// The timer is stopped and disposed before the renderer is closed, since each tick can
			// call into the renderer.
			timer.Stop();
			timer.Dispose();

			renderer.Close();
		}

		/// <summary>
		/// Timer event (primitive game loop).
		/// </summary>
		private void TimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Advance time (for animations)
			if (!paused)
			{
				battle.Advance();
				time += 0.1f;
				renderer.SetTime(time);
			}

			// Update FPS
			ticks += (int)timer.Interval;
			// With a 10 ms interval this runs once every 100 ticks and shows the idle count as the
			// window title.
			if (ticks >= 1000)
			{
				ticks = 0;
				Text = framesPerSecond + " FPS";
				framesPerSecond = 0;
			}
		}
	}
}

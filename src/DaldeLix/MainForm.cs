/*
 * Main game window: it sets a 240x320 client area, loads the resources for that size, builds the
 * engine and game control while a loading form is shown, and hands both to GameForm.InitGame. A
 * tray icon toggles the window between minimized and normal, and the taskbar button is hidden
 * while the window is minimized. On closing, the game is saved unless GameForm's exit flag shows
 * that the exit came through the engine.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CybeNex;

namespace DaldeLix
{
    public class MainForm : GameForm
    {
        #region Fields

        DurakEngineCore engineCore;
        DurakGameControl controlGame;
        private IContainer components;
        private NotifyIcon notifyIcon;
        
        #endregion
        
        #region Constructors

        public MainForm()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();

            // select resolution  (240x320)
            this.ClientSize = new Size(240, 320);

            // Resources must load for this exact size; the size set by InitializeComponent has
            // just been overwritten.
            bool testSize = resourceCollector.InitResource("DaldeLix", "resources.xml", this.ClientSize.Width, this.ClientSize.Height);
            if (!testSize)
            {
                MessageBox.Show("Error: unsupported screen resolution (" + this.ClientSize.Width.ToString()
                    + "x" + this.ClientSize.Height.ToString() + ")", "Obrolix Software 2D Game Engine");
                Close();
                return;
            }

            LoadingForm lf = new LoadingForm(this.ClientSize.Width, this.ClientSize.Height);
            lf.Show();

            engineCore = new DurakEngineCore(this.ClientSize.Width, this.ClientSize.Height);
            // ref arguments must be variables of exactly the parameter type, so the derived engine
            // and control are first copied into base-typed locals.
            EngineCore ec = engineCore;
            controlGame = new DurakGameControl(ref ec, "daldelix.dat");
            GameControl gc = controlGame;

            InitGame(ref ec, ref gc, ref lf);

            lf.Close();
        }

        #endregion

        #region Implementation
        private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking the tray icon toggles the window, showing the taskbar button only
            // when the window is restored.
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
                ShowInTaskbar = true;
            }
            else
            {
                WindowState = FormWindowState.Minimized;
                ShowInTaskbar = false;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Hides the taskbar button while minimized, so the tray icon is the way back.
            if (WindowState == FormWindowState.Minimized)
            {
                this.ShowInTaskbar = false;
            }
            else
            {
                ShowInTaskbar = true;
            }
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            // Saving runs after the Closing handlers raised by the base call. When the exit was
            // asked for by the game, the game has been saved already.
            base.OnClosing(e);
            if (!exiting)
                controlGame.SaveAndExit();
        }
        #endregion
        
        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Tag = "NS Durak";
            this.notifyIcon.Text = "NS Durak";
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
            // 
            // MainForm
            // 
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(659, 523);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NS Durak ";
            this.ResumeLayout(false);

        }
    }
}

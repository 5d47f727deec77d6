/*
 * Builds the main window's menus and tool bar, wires each item to its handler, lays out a header
 * above the panel that hosts screens, and disposes each screen removed from that panel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GMailBackup
{
    public partial class FrmMain
    {
        /// <summary>
        /// Creates the window's menus, tool bar and panels and wires their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.picHeader = new PictureBox();
            this.panelforUserControl = new Panel();
            this.menuStrip_Main = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem("&File");
            this.profileToolStripMenuItem1 = new ToolStripMenuItem("&Profile");
            this.createToolStripMenuItem = new ToolStripMenuItem("&Create");
            this.viewToolStripMenuItem = new ToolStripMenuItem("&View");
            this.backupToolStripMenuItem = new ToolStripMenuItem("&Backup");
            this.historyToolStripMenuItem = new ToolStripMenuItem("H&istory");
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.exitToolStripMenuItem1 = new ToolStripMenuItem("E&xit");
            this.helpToolStripMenuItem1 = new ToolStripMenuItem("&Help");
            this.helpContentsToolStripMenuItem = new ToolStripMenuItem("Help &contents");
            this.supportToolStripMenuItem = new ToolStripMenuItem("&Support");
            this.aboutUsToolStripMenuItem1 = new ToolStripMenuItem("&About us");
            this.toolStrip_Main = new ToolStrip();
            this.toolStripButton_Home = new ToolStripButton("Home");
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.toolStripBtn_CreateProfile = new ToolStripButton("Profile");
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripBtn_Backup = new ToolStripButton("Backup");
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.toolStripBtn_History = new ToolStripButton("History");
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripBtn_Support = new ToolStripButton("Support");
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripButtonBuy = new ToolStripButton("Buy");
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.toolStripBtn_Exit = new ToolStripButton("Exit");
            this.imageListObj = new ImageList(this.components);
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();

            // Menus
            this.profileToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] { this.createToolStripMenuItem, this.viewToolStripMenuItem });
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.profileToolStripMenuItem1, this.backupToolStripMenuItem, this.historyToolStripMenuItem, this.toolStripSeparator6, this.exitToolStripMenuItem1 });
            this.helpToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] { this.helpContentsToolStripMenuItem, this.supportToolStripMenuItem, this.aboutUsToolStripMenuItem1 });
            this.menuStrip_Main.Items.AddRange(new ToolStripItem[] { this.fileToolStripMenuItem, this.helpToolStripMenuItem1 });
            this.createToolStripMenuItem.Click += new System.EventHandler(this.createToolStripMenuItem_Click);
            this.viewToolStripMenuItem.Click += new System.EventHandler(this.viewToolStripMenuItem_Click);
            this.backupToolStripMenuItem.Click += new System.EventHandler(this.backupToolStripMenuItem_Click);
            this.historyToolStripMenuItem.Click += new System.EventHandler(this.historyToolStripMenuItem_Click);
            this.exitToolStripMenuItem1.Click += new System.EventHandler(this.exitToolStripMenuItem1_Click);
            this.helpContentsToolStripMenuItem.Click += new System.EventHandler(this.helpContentsToolStripMenuItem_Click);
            this.supportToolStripMenuItem.Click += new System.EventHandler(this.supportToolStripMenuItem_Click);
            this.aboutUsToolStripMenuItem1.Click += new System.EventHandler(this.aboutUsToolStripMenuItem1_Click);

            // Tool bar
            this.toolStrip_Main.Items.AddRange(new ToolStripItem[] { this.toolStripButton_Home, this.toolStripSeparator5, this.toolStripBtn_CreateProfile, this.toolStripSeparator3, this.toolStripBtn_Backup, this.toolStripSeparator4, this.toolStripBtn_History, this.toolStripSeparator1, this.toolStripBtn_Support, this.toolStripSeparator2, this.toolStripButtonBuy, this.toolStripSeparator7, this.toolStripBtn_Exit });
            this.toolStrip_Main.ImageList = this.imageListObj;
            this.toolStripButton_Home.Click += new System.EventHandler(this.toolStripButton_Home_Click);
            this.toolStripBtn_CreateProfile.Click += new System.EventHandler(this.toolStripBtn_CreateProfile_Click);
            this.toolStripBtn_Backup.Click += new System.EventHandler(this.toolStripBtn_Backup_Click);
            this.toolStripBtn_History.Click += new System.EventHandler(this.toolStripBtn_History_Click);
            this.toolStripBtn_Support.Click += new System.EventHandler(this.toolStripBtn_Support_Click);
            this.toolStripButtonBuy.Click += new System.EventHandler(this.toolStripButtonBuy_Click);
            this.toolStripBtn_Exit.Click += new System.EventHandler(this.toolStripBtn_Exit_Click);

            // Header and the panel the screens are shown in
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.picHeader.Dock = DockStyle.Fill;
            this.panelforUserControl.Dock = DockStyle.Fill;
            this.panelforUserControl.ControlRemoved += new ControlEventHandler(this.panelforUserControl_ControlRemoved);
            this.tableLayoutPanel1.Controls.Add(this.picHeader, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelforUserControl, 0, 1);

            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);

            // Form
            this.ClientSize = new Size(800, 560);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.toolStrip_Main);
            this.Controls.Add(this.menuStrip_Main);
            this.MainMenuStrip = this.menuStrip_Main;
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.FormClosing += new FormClosingEventHandler(this.FrmMain_FormClosing);
        }

        /// <summary>
        /// Disposes a screen once it is taken off the panel; every screen is made anew when shown.
        /// </summary>
        private void panelforUserControl_ControlRemoved(object sender, ControlEventArgs e)
        {
            e.Control.Dispose();
        }
    }
}

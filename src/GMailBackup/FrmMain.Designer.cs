using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using PrinoVex.Gadgets;
using PrinoVex.UIFramework;
using log4net;
using GMailBackup.Controlls;



namespace GMailBackup
{
    public partial class FrmMain : Form
    {
        protected static readonly ILog m_log = LogManager.GetLogger("ErrorWarning");
        BusinessAccessLayer m_objBAL;
        WelCome m_objWelcomeCntrl; 

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private PictureBox picHeader;
        internal MenuStrip menuStrip_Main;
        internal ToolStripMenuItem fileToolStripMenuItem;

        internal ToolStripMenuItem profileToolStripMenuItem1;
        internal ToolStripMenuItem exitToolStripMenuItem1;
        internal ToolStripMenuItem helpToolStripMenuItem1;
        internal ToolStripMenuItem aboutUsToolStripMenuItem1;
#region Toolstrip Buttons.

        internal Panel panelforUserControl;
        internal ToolStrip toolStrip_Main;
        internal ToolStripButton toolStripBtn_CreateProfile;
        internal ToolStripSeparator toolStripSeparator3;
        internal ToolStripButton toolStripBtn_Backup;
        internal ToolStripSeparator toolStripSeparator4;
        internal ToolStripButton toolStripBtn_History;
        private ToolStripSeparator toolStripSeparator1;
        internal ToolStripButton toolStripBtn_Support;
        internal ToolStripSeparator toolStripSeparator2;
        internal ToolStripButton toolStripBtn_Exit;  
        #endregion

        internal ToolStripMenuItem supportToolStripMenuItem;
        private ToolStripMenuItem createToolStripMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem backupToolStripMenuItem;
        private ToolStripMenuItem historyToolStripMenuItem;
        private ImageList imageListObj;

        private System.ComponentModel.BackgroundWorker backgroundWorker;
		internal System.Windows.Forms.ToolStripButton toolStripButton_Home;
        internal System.Windows.Forms.ToolStripSeparator toolStripSeparator5;      
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        internal System.Windows.Forms.ToolStripButton toolStripButtonBuy;
        private ToolStripMenuItem helpContentsToolStripMenuItem;

        private ToolStripSeparator toolStripSeparator7;

        private void SetImages()
        {
        }

        #region Constructor
        public FrmMain()
        {
            m_objBAL = new BusinessAccessLayer();

            doSplash();

            BackupProgress.LoginFailedEvent += new BackupProgress.OnLoginFailed(LoginFailedHandler);
                  
            #region Registrationstuffs     
            
            try
            {
                Registar_Dlls(System.IO.Path.Combine(Application.StartupPath, "Redemption.dll"));
                Registar_Dlls(System.IO.Path.Combine(Application.StartupPath, "ChilkatDotNet2.dll"));
            }
            catch (Exception ex)
            {
                logException("Registar_Dlls", ex);
            }

            if (Util.IsFullVersion())
            {
                this.Text = Common.ConfigurationManager.PRODUCTNAME + Common.ConfigurationManager.PRODUCTVERSION_EXTERNAL + " - Full Version";
            }
            else
            {
                this.Text = Common.ConfigurationManager.PRODUCTNAME + Common.ConfigurationManager.PRODUCTVERSION_EXTERNAL + " - Demo Version";
            }

            #endregion
                        
            InitializeComponent();
            this.DoubleBuffered = true;

            log4net.Config.XmlConfigurator.Configure();
            initWelcomeCntrl();

           SetImages();

		}
        #endregion

        public void LoginFailedHandler()
        {
        }

        /// <summary>
        /// Registers the DLL
        /// </summary>
        /// <param name="filePath">Path of the DLL</param>
        public static void Registar_Dlls(string filePath)
        {
            try
            {
                //Command regsvr32  /s + 'P_TO_DLL'
                string arg = "/s" + " " + "\"" + filePath + "\"";

                Process proRegster = new Process();
                proRegster.StartInfo.FileName = "regsvr32.exe";
                proRegster.StartInfo.Arguments = arg;
                proRegster.StartInfo.UseShellExecute = false;
                proRegster.StartInfo.CreateNoWindow = true;
                proRegster.StartInfo.RedirectStandardOutput = true;
                proRegster.Start();
                proRegster.WaitForExit();
                proRegster.Close();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Display the splash
        /// </summary>
        void doSplash()
        {
            Splash objSplash = new Splash();
            objSplash.Show();
            objSplash.Opacity = 1;
            objSplash.Update();
            System.Threading.Thread.Sleep(3000);//displaying the splash for 3 secs
            objSplash.Close();
            objSplash.Dispose();
        }
       
        /// <summary>
        /// Called on form load - hides the Buy button in the full version
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            if (Util.IsFullVersion())
            {
                this.toolStripButtonBuy.Visible = false;
                this.toolStripSeparator7.Visible = false;
            }
        }

        /// <summary>
        /// Called on event to load Create profile controll
        /// </summary>
        public void LoadControllProfile()
        {
            try
            {
                CreateProfile objCProfile = new CreateProfile();
                objCProfile.Cancel += new CreateProfile.OnCancel(ViewHomePage);
                BusinessAccessLayer.DownloadStart -= new BusinessAccessLayer.OnDownloadStart(LoadControllBackupProgress);
                BusinessAccessLayer.DownloadStart += new BusinessAccessLayer.OnDownloadStart(LoadControllBackupProgress);
                CreateProfile.LoadReport -= new CreateProfile.OnLoadReport(LoadControllReport);
                CreateProfile.LoadReport += new CreateProfile.OnLoadReport(LoadControllReport);
                Backup.CancelReport -= new Backup.OnCancelReport(ViewHomePage);
                Backup.CancelReport += new Backup.OnCancelReport(ViewHomePage);
                ExportManager.DisplayProgress -= new ExportManager.OnDisplayProgress(LoadControllBackupProgress);
                ExportManager.DisplayProgress += new ExportManager.OnDisplayProgress(LoadControllBackupProgress);
                Backup.BackupStart -= new Backup.OnBackupStart(DisableMenuItems);
                Backup.BackupStart += new Backup.OnBackupStart(DisableMenuItems);

                this.panelforUserControl.Controls.Clear();
                objCProfile.Dock = System.Windows.Forms.DockStyle.Fill;
                this.panelforUserControl.Controls.Add(objCProfile);

                this.panelforUserControl.Refresh();
            }
            catch (System.Exception ex)
            {
                logException("LoadControllProfile", ex);
            }
        }

        /// <summary>
        /// Called on event to load welcome screen
        /// </summary>
        private void ViewHomePage()
        {
            this.initWelcomeCntrl();
        }

        /// <summary>
        /// Called on event to load Edit profile controll 
        /// </summary>
        /// <param name="f_profileName">Profile Name</param>
        /// <param name="f_destinationFolder">Destination Folder</param>
        /// <param name="f_enableSSL">Enable/Disable Secured connection</param>
        /// <param name="f_userName">Gmail ID</param>
        /// <param name="f_password">Password</param>
        /// <param name="f_profileID">Profile ID</param>
        public void LoadControllProfileForEdit(string f_profileName, string f_destinationFolder, string f_enableSSL, string f_userName, string f_password, int f_profileID)
        {
            try
            {
                CreateProfile objCProfile = new CreateProfile();
                objCProfile.CancelUpdate += new CreateProfile.OnCancelUpdate(LoadControllViewProfile);

                BusinessAccessLayer objBal = new BusinessAccessLayer();

                // Clear the panel Controll    
                this.panelforUserControl.Controls.Clear();
               
                // Assign the values to the Create profile controll ( Update control already exists in the Create profile controll)
                
                objCProfile.Dock = System.Windows.Forms.DockStyle.Fill;
                               
                this.panelforUserControl.Controls.Add(objCProfile);
                
                this.panelforUserControl.Refresh();
               
                //Binding Controlls      
                
                objCProfile.btnCreateProfile.Visible = false;

                objCProfile.txtMailId.Enabled = false;
                objCProfile.btnUpdateProfile.Visible = true;
                objCProfile.txtProfileName.Text = f_profileName;
                objCProfile.txtBackupFolder.Text = f_destinationFolder;
                objCProfile.txtMailId.Text = f_userName;

                objCProfile.txtPassword.Text = objBal.decryptPassword(f_password);

                Common.ObjectHolder.PROFILEID = f_profileID;

                if (f_enableSSL == "True")
                {
                    objCProfile.checkBoxSSL.Checked = true;
                }
            }
            catch (System.Exception ex)
            {
                logException("LoadControllProfileForEdit", ex);
            }
        }

        /// <summary>
        /// Called on event to load View profile controll
        /// </summary>
        public void LoadControllViewProfile()
        {
            try
            {
                ViewProfile objViewProfile = new ViewProfile();
                objViewProfile.GridEditProfile +=new ViewProfile.OnGridEditProfile(LoadControllProfileForEdit);
                //Cancel button click or Cancel backup
                objViewProfile.Cancel += new ViewProfile.OnCancel(ViewHomePage);
                objViewProfile.RefreshOnDelete += new ViewProfile.OnRefreshOnDelete(LoadControllViewProfile);
                //editbutton click
                objViewProfile.Edit += new ViewProfile.OnEdit(DisableMenuItems);

                // Clear the control for displaying the new control
                this.panelforUserControl.Controls.Clear();

                objViewProfile.Dock = System.Windows.Forms.DockStyle.Fill;

                this.panelforUserControl.Controls.Add(objViewProfile);
			
                this.EnableMenuItems();
            
                this.panelforUserControl.Refresh();
            }
            catch (System.Exception ex)
            {
                logException("LoadControllViewProfile", ex);
            }
        }

        
        
        /// <summary>
        /// Called on event to load History report
        /// </summary>
        public void LoadControllHistoryReport()
        {
            try
            {
                BusinessAccessLayer.DownloadStart -= new BusinessAccessLayer.OnDownloadStart(LoadControllBackupProgress);
                BusinessAccessLayer.DownloadStart += new BusinessAccessLayer.OnDownloadStart(LoadControllBackupProgress);
                History.LoadReportHistory -= new History.OnLoadReportHistory(LoadControllReport);
                History.LoadReportHistory += new History.OnLoadReportHistory(LoadControllReport);
                History.BackupResumeStart -= new History.OnBackupResumeStart(DisableMenuItems);
                History.BackupResumeStart += new History.OnBackupResumeStart(DisableMenuItems);
                History.CancelHistoryReport -= new History.OnCancelHistoryReport(ViewHomePage);
                History.CancelHistoryReport += new History.OnCancelHistoryReport(ViewHomePage);

                History objHistory = new History();
                this.panelforUserControl.Controls.Clear();
                objHistory.Dock = System.Windows.Forms.DockStyle.Fill;
                this.panelforUserControl.Controls.Add(objHistory);

                this.panelforUserControl.Refresh();
            }
            catch (System.Exception ex)
            {
                logException("LoadControllHistoryReport", ex);
            }
        }

        /// <summary>
        /// Called on event to load Backup control
        /// </summary>
        public void LoadControllBackup()
        {
            try
            {
                toolStripButton_Home.Enabled = true;
                Backup objBackup = new Backup();
            
                BusinessAccessLayer.DownloadStart -= new BusinessAccessLayer.OnDownloadStart(LoadControllBackupProgress);
                BusinessAccessLayer.DownloadStart += new BusinessAccessLayer.OnDownloadStart(LoadControllBackupProgress);
                CreateProfile.LoadReport -= new CreateProfile.OnLoadReport(LoadControllReport);
                CreateProfile.LoadReport += new CreateProfile.OnLoadReport(LoadControllReport);
                Backup.CancelReport -= new Backup.OnCancelReport(ViewHomePage);
                Backup.CancelReport += new Backup.OnCancelReport(ViewHomePage);
                ExportManager.DisplayProgress -= new ExportManager.OnDisplayProgress(LoadControllBackupProgress);
                ExportManager.DisplayProgress += new ExportManager.OnDisplayProgress(LoadControllBackupProgress);
            
                //Enabling/Diabling Menu items on event
                Backup.BackupStart -= new Backup.OnBackupStart(DisableMenuItems);
                Backup.BackupStart += new Backup.OnBackupStart(DisableMenuItems);
          
                this.panelforUserControl.Controls.Clear();
            
                objBackup.Dock = System.Windows.Forms.DockStyle.Fill;
            
                this.panelforUserControl.Controls.Add(objBackup);

                this.panelforUserControl.Refresh();
            }
            catch (System.Exception ex)
            {
                logException("LoadControllBackup", ex);
            }
        }

        public void networkChanged()
        {
        }

      
        /// <summary>
        /// Called on event to disable Menu items
        /// </summary>
        public void DisableMenuItems()
        {
            this.toolStripButton_Home.Enabled = false;
            this.toolStripBtn_CreateProfile.Enabled = false;
            this.toolStripBtn_Backup.Enabled = false;
            this.toolStripBtn_History.Enabled = false;

            this.profileToolStripMenuItem1.Enabled = false;
            this.backupToolStripMenuItem.Enabled = false;
            this.historyToolStripMenuItem.Enabled = false;
        }

        /// <summary>
        /// Called on event to enable Menu items
        /// </summary>
        public void EnableMenuItems()
        {
            this.toolStripButton_Home.Enabled = true;
            this.toolStripBtn_CreateProfile.Enabled = true;
            this.toolStripBtn_Backup.Enabled = true;
            this.toolStripBtn_History.Enabled = true;

            this.profileToolStripMenuItem1.Enabled = true;
            this.backupToolStripMenuItem.Enabled = true;
            this.historyToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// Called on event to load Report controll
        /// </summary>
        public void LoadControllReport()
        {
            try
            {
                Report objReport = new Report();
                objReport.OkButton += new Report.OnOkButton(ViewHomePage);  
                
                this.panelforUserControl.Controls.Clear(); 
            
                objReport.Dock = System.Windows.Forms.DockStyle.Fill;
            
                this.panelforUserControl.Controls.Add(objReport);
            
                this.panelforUserControl.Refresh();

                Application.DoEvents();
            }
            catch (System.Exception ex)
            {
                logException("LoadControllReport", ex);
            }
        }

        /// <summary>
        /// Called on event to load Backup Progress controll
        /// </summary>
        public void LoadControllBackupProgress()
        {
            if (this.InvokeRequired == true)
            {
                BusinessAccessLayer.OnDownloadStart d = new BusinessAccessLayer.OnDownloadStart(LoadControllBackupProgress);

                this.Invoke(d);
            }
            else
            {
                BackupProgress objbackupprogress = new BackupProgress();
                
                objbackupprogress.CancelDownload += new BackupProgress.OnCancelDownload(LoadControllReport);
            
                this.panelforUserControl.Controls.Clear();
                
                objbackupprogress.Dock = System.Windows.Forms.DockStyle.Fill;

                this.panelforUserControl.Controls.Add(objbackupprogress);

                this.panelforUserControl.Refresh();
            }
        }

        /// <summary>
        /// Called when triggered history menu from menu items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void historyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripBtn_CreateProfile.Enabled = true;
            this.toolStripBtn_Backup.Enabled = true;
            this.toolStripBtn_History.Enabled = false;

            this.profileToolStripMenuItem1.Enabled = true;
            this.backupToolStripMenuItem.Enabled = true;
            this.historyToolStripMenuItem.Enabled = false;

            this.toolStripButton_Home.Enabled = true;

            this.toolStripBtn_History.Enabled = false;

            this.LoadControllHistoryReport();
        }       

        private void createToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
            this.LoadControllProfile(); 
        }

        private void viewToolStripMenuItem_Click(object sender, EventArgs e)
        {

            this.LoadControllViewProfile();
        }

        /// <summary>
        /// Called when triggered create profile from toolstrip menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripBtn_CreateProfile_Click(object sender, EventArgs e)
        {
            this.toolStripBtn_Backup.Enabled = true;
            this.toolStripBtn_History.Enabled = true;

            this.profileToolStripMenuItem1.Enabled = true;
            this.backupToolStripMenuItem.Enabled = true;
            this.historyToolStripMenuItem.Enabled = true;

            this.toolStripButton_Home.Enabled = true;
            this.toolStripBtn_CreateProfile.Enabled = false;

            this.LoadControllViewProfile();
        }

        /// <summary>
        /// Called on event to close the app on FormClosing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Util.ShowAlert("Fendevo", Common.ConfigurationManager.PRODUCTNAME + Common.ConfigurationManager.PRODUCTVERSION, "Are you sure, you like to close this application ?", Choice.YESNO, IconType.INFORMATION) == DialogResult.No)
            {                
                e.Cancel = true;
               
               
                return;
            }
            System.DateTime dtStopTimeLog = System.DateTime.Now;
            this.m_objBAL.updateLogHistoryOnFrmClosing(dtStopTimeLog, Common.ObjectHolder.MAILSAVEDCOUNT, false);
            Application.ExitThread();
            this.Dispose();
        }

        /// <summary>
        /// Called on exit menu list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exitToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (Util.ShowAlert("Fendevo", Common.ConfigurationManager.PRODUCTNAME + Common.ConfigurationManager.PRODUCTVERSION, "Are you sure, you like to close this application ?", Choice.YESNO, IconType.INFORMATION) == DialogResult.No)
            {              
               
                return;
            }
            System.DateTime dtStopTimeLog = System.DateTime.Now;
            this.m_objBAL.updateLogHistoryOnFrmClosing(dtStopTimeLog, Common.ObjectHolder.MAILSAVEDCOUNT, false);                        
            this.Dispose();
        }

        /// <summary>
        /// Called on exit toolstrip menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripBtn_Exit_Click(object sender, EventArgs e)
        {
            if (Util.ShowAlert("Fendevo", Common.ConfigurationManager.PRODUCTNAME + Common.ConfigurationManager.PRODUCTVERSION, "Are you sure, you like to close this application ?", Choice.YESNO, IconType.INFORMATION) == DialogResult.No)
            {
                
                return;
            }
            System.DateTime dtStopTimeLog = System.DateTime.Now;
            this.m_objBAL.updateLogHistoryOnFrmClosing(dtStopTimeLog, Common.ObjectHolder.MAILSAVEDCOUNT, false);
            
            this.Dispose();
        }

        private void welCome1_SendProductLinkEvent(object sender, LinkEventArgs e)
        {
            LoadControllProfile();
        }
        /// <summary>
        /// Invokes the help file .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void helpLink_clicked(object sender, LinkEventArgs e)
        {
            try
            {
                string path = Application.StartupPath;
                if (Common.ConfigurationManager.HELPEXTENSION == "pdf")
                {
                    path = path + "\\" + "Help.pdf";
                }
                else if (Common.ConfigurationManager.HELPEXTENSION == "chm")
                {
                    path = path + "\\" + "Help.chm";
                }
                System.Diagnostics.Process.Start(path);
            }
            catch (Exception ex)
            {
                logException("helpLink_clicked", ex);
            }
        }

        private void aboutUsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            
            Util.ShowAboutUs("PrinoVex", Common.ConfigurationManager.PRODUCTNAME, Common.ConfigurationManager.PRODUCTVERSION_INTERNAL, "http://www.vendor.example/");
        }

        /// <summary>
        /// Called on support menu list 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void supportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("IExplore.exe", "http://messenger.providesupport.com/messenger/SUPPORT_ACCOUNT.html");
        }

        /// <summary>
        /// Called on support toolstrip menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripBtn_Support_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("IExplore.exe", "http://messenger.providesupport.com/messenger/SUPPORT_ACCOUNT.html");
        }

        public void logException(string methodName, Exception ex)
        {
            m_log.Error("Method Name:" + methodName + System.Environment.NewLine);
            m_log.Error("Message:" + ex.Message + System.Environment.NewLine);
            m_log.Error("Stack Trace:" + ex.StackTrace);
        }

        /// <summary>
        /// Called when triggered backup from toolstrip
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripBtn_Backup_Click(object sender, EventArgs e)
        {
            this.toolStripBtn_CreateProfile.Enabled = true;
            this.toolStripBtn_Backup.Enabled = false;
            this.toolStripBtn_History.Enabled = true;

            this.profileToolStripMenuItem1.Enabled = true;
            this.backupToolStripMenuItem.Enabled = false;
            this.historyToolStripMenuItem.Enabled = true;

            this.toolStripButton_Home.Enabled = true;	

            this.LoadControllProfile();            
        }

        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {

        }

        /// <summary>
        /// Called when triggered history form toolstrip menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripBtn_History_Click(object sender, EventArgs e)
        {
            this.toolStripBtn_CreateProfile.Enabled = true;
            this.toolStripBtn_Backup.Enabled = true;
            this.toolStripBtn_History.Enabled = false;

            this.profileToolStripMenuItem1.Enabled = true;
            this.backupToolStripMenuItem.Enabled = true;
            this.historyToolStripMenuItem.Enabled = false;

            this.toolStripButton_Home.Enabled = true;

            this.toolStripBtn_History.Enabled = false;

            this.LoadControllHistoryReport();
        }

        #region Init Welcome Controll
        private void initWelcomeCntrl()
        {
            this.toolStripBtn_CreateProfile.Enabled = true;
            this.toolStripBtn_Backup.Enabled = true;
            this.toolStripBtn_History.Enabled = true;

            this.profileToolStripMenuItem1.Enabled = true;
            this.backupToolStripMenuItem.Enabled = true;
            this.historyToolStripMenuItem.Enabled = true;

            panelforUserControl.Controls.Clear();

            this.m_objWelcomeCntrl = new WelCome();

            this.m_objWelcomeCntrl.FirstLink = "Start Backup";

            this.m_objWelcomeCntrl.FirstLinkText = "Starts the backup process";

            this.m_objWelcomeCntrl.SecondLinkText = "Read about Prinovex Gmail backup tool and its usage";

            this.m_objWelcomeCntrl.SendProductLinkEvent += new WelCome.SendEventHandler(welCome1_SendProductLinkEvent);

            this.m_objWelcomeCntrl.SendHelpLinkEvent += new WelCome.SendEventHandler(helpLink_clicked);

            this.m_objWelcomeCntrl.Dock = System.Windows.Forms.DockStyle.Fill;

            panelforUserControl.Controls.Add(m_objWelcomeCntrl);
        }
        #endregion

        private void toolStripButton_Home_Click(object sender, EventArgs e)
        {
            this.initWelcomeCntrl();
        }
        /// <summary>
        /// Window creation parameters with composited and layered extended styles
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;  // Turn on WS_EX_COMPOSITED
                cp.ExStyle |= 0x00080000;
                return cp;
            }
        }

        /// <summary>
        /// Called on event to load Backup controll
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripBtn_CreateProfile.Enabled = true;
            this.toolStripBtn_Backup.Enabled = false;
            this.toolStripBtn_History.Enabled = true;

            this.profileToolStripMenuItem1.Enabled = true;
            this.backupToolStripMenuItem.Enabled = false;
            this.historyToolStripMenuItem.Enabled = true;

            this.toolStripButton_Home.Enabled = true;	
      
            this.LoadControllProfile();        
        }

        /// <summary>
        /// Called on event to load Buy Now page on Web
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButtonBuy_Click(object sender, EventArgs e)
        {
		    System.Diagnostics.Process.Start("IExplore.exe", Common.ConfigurationManager.BUYLINK);
        }

        private void helpContentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string path = Application.StartupPath;
                if (Common.ConfigurationManager.HELPEXTENSION == "pdf")
                {
                    path = path + "\\" + "Help.pdf";
                }
                else if (Common.ConfigurationManager.HELPEXTENSION == "chm")
                {
                    path = path + "\\" + "Help.chm";
                }
                System.Diagnostics.Process.Start(path);
            }
            catch (Exception ex)
            {
                logException("helpContentsToolStripMenuItem_Click", ex);
            }
        }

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
    }
}

/*
 * Shows a borderless, white, centered window with the product name and version and a Loading text,
 * kept out of the taskbar.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GMailBackup
{
    /// <summary>
    /// Splash window shown while the main window starts.
    /// </summary>
    public class Splash : Form
    {
        public Splash()
        {
            // With no border there is no title bar, so the user cannot move or close the window
            // through its frame.
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
            this.Size = new Size(420, 160);
            this.BackColor = Color.White;
            // The name and the external version are concatenated directly, with nothing between
            // them.
            Label lblProduct = new Label { Text = Common.ConfigurationManager.PRODUCTNAME + Common.ConfigurationManager.PRODUCTVERSION_EXTERNAL, Font = new Font(Font.FontFamily, 16F, FontStyle.Bold), AutoSize = true, Location = new Point(30, 45) };
            Label lblLoading = new Label { Text = "Loading...", AutoSize = true, Location = new Point(32, 95) };
            this.Controls.Add(lblProduct);
            this.Controls.Add(lblLoading);
        }
    }
}

using System;
using System.Windows.Forms;

namespace PrinoVex.UIFramework
{
    /// <summary>
    /// Buttons an alert offers.
    /// </summary>
    public enum Choice
    {
        OK,
        YESNO
    }

    /// <summary>
    /// Icon an alert shows.
    /// </summary>
    public enum IconType
    {
        INFORMATION,
        ERROR
    }

    /// <summary>
    /// Common dialogs and the licence check of PrinoVex programs.
    /// </summary>
    public static class Util
    {
        internal delegate DialogResult OnShowMessage(string f_message, string f_caption, MessageBoxButtons f_buttons, MessageBoxIcon f_icon);

        /// <summary>
        /// Shows the alert and returns the button pressed; tests put their own answer here.
        /// </summary>
        internal static OnShowMessage m_showMessage = new OnShowMessage(Util.showMessageBox);

        private static DialogResult showMessageBox(string f_message, string f_caption, MessageBoxButtons f_buttons, MessageBoxIcon f_icon)
        {
            return MessageBox.Show(f_message, f_caption, f_buttons, f_icon);
        }

        /// <summary>
        /// The licence check. No licence key or licence server exists for this build, so it
        /// always answers false and the program runs as the demo version.
        /// </summary>
        public static bool IsFullVersion()
        {
            return false;
        }

        public static DialogResult ShowAlert(string f_companyName, string f_caption, string f_message, Choice f_choice, IconType f_iconType)
        {
            MessageBoxButtons buttons = f_choice == Choice.YESNO ? MessageBoxButtons.YesNo : MessageBoxButtons.OK;
            MessageBoxIcon icon = f_iconType == IconType.ERROR ? MessageBoxIcon.Error : MessageBoxIcon.Information;
            return m_showMessage(f_message, f_caption, buttons, icon);
        }

        public static void ShowAboutUs(string f_companyName, string f_productName, string f_version, string f_webSite)
        {
            m_showMessage(f_productName + Environment.NewLine + "Version " + f_version + Environment.NewLine + Environment.NewLine + "(c) " + f_companyName + Environment.NewLine + f_webSite,
                "About " + f_productName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}

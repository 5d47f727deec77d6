/*
 * Holds the application's shared limits and user-facing text as internal static members of one
 * class. Members declared const are fixed at compile time, while the others are writable static
 * fields read at run time, so code in the same assembly could reassign them.
 */
using System;

namespace GMailBackup.Common
{
	internal class Constants
	{

		#region Integer Constants

		/// <summary>
		/// Writable static field rather than const, so callers read its current value at run time
		/// instead of a copied-in number.
		/// </summary>
		internal static int DOWNLOADGROUPCOUNT = 1;

		#endregion

		#region String Constants

        /// <summary>
        /// An integer limit despite sitting in the string region; like the other non-const fields,
        /// it is read at run time.
        /// </summary>
        internal static int DEMOPROFILECOUNT = 5;

        internal static int DEMOMAILCOUNT = 100;

		internal static string PRODUCTNAME = "PrinoVex Gmail Backup";

		/// <summary>
		/// Ends with a trailing space and no object, so a count and noun must be appended to form a
		/// full sentence.
		/// </summary>
		internal const string MSGDEMOPROFILE = "The demo version allows you to create only ";

		internal const string MSGDEMOMAIL = "The demo version allows you to download only ";

		internal const string MSGALREADYEXIST = "Profile name already exist please enter another profile name.";

        internal const string MSGPROFILECREATEDSUCCESSFULLY = "Profile created successfully.";

        internal const string MSGPROFILEUPDATESUCCESSFULLY = "Profile Updated successfully.";

        internal const string MSGENTERALLPROFILEDETAIL = "Enter all the Profile details.";

        internal const string MSGENTERUNAME = "Enter UserName.";

        internal const string MSGENTERPWD = "Enter Password.";

        internal const string MSG_PROFILE_MUST_LESSTHAN_255C = "Profile Name must be less than 255 characters.";

        internal const string MSG_FOLDER_MUST_LESSTHAN_255C = "Folder Name must be less than 255 characters.";

		internal static string CONNECTING = "Connecting to GMail...";

		internal static string DOWNLOAD_MAIL_STATUS_MSG = "Downloading mails...";

		internal static string LOGIN_SUCCESS_STATUS_MSG = "Login Successfull...";

		internal static string LOGIN_FAILURE_STATUS_MSG = "Login to GMail failed";

		internal static string ENTER_MANDATORY_FEILDS_MSG = "All fields marked as * are mandatory.";

		internal const string MSG_ALREADY_RUNNING = "Another instance of this application is already running.";

		internal const string MSG_LOGIN_SUCCESSFULL = "All test completed successfully, Click OK button to continue.";

		/// <summary>
		/// Static initializers run in textual order, so PRODUCTNAME is already set when this copies
		/// it; reassigning PRODUCTNAME later leaves this caption unchanged.
		/// </summary>
		internal static string CAPTION = PRODUCTNAME;

		internal static string STOP_BACKUP_STATUS_MSG = "Stopping Backup process...";

		internal static string INTERRUPT_BACKUP_MSG = "The Backup process was interrupted.";

		internal static string TODATEGREATERTHANFROMDATE = "Select To date greater than From date.";

		/// <summary>
		/// Ends with an arrow and a space so the backup location can be appended directly.
		/// </summary>
		internal static string BACKUPCOMPLETED = "Backup process completed. Your backup has been saved at -> ";

		internal static string ZEROERRORCOUNT = "Zero Error Count";

		internal static string INSTANCEALREADYOPEN = "A instance is already open";

		internal static string MSGCANCELCONFIRMATION = "Are you sure, you like to cancel ?";

		internal const string CHILKAT_UNLOCK_KEY = "CHILKAT_UNLOCK_KEY_PLACEHOLDER";

		#endregion
	}
}

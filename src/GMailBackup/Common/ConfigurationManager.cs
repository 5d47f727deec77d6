/*
 * Product name, version strings, help extension and purchase link are read once from appSettings
 * when the class is first used; a missing key leaves its field null.
 */
namespace GMailBackup.Common
{
    /// <summary>
    /// Product settings, read from the appSettings of the program's configuration file.
    /// </summary>
    internal static class ConfigurationManager
    {
        /// <summary>
        /// The screens join this with PRODUCTVERSION to make the title of their alerts.
        /// </summary>
        internal static string PRODUCTNAME = System.Configuration.ConfigurationManager.AppSettings["PRODUCTNAME"];
        internal static string PRODUCTVERSION = System.Configuration.ConfigurationManager.AppSettings["PRODUCTVERSION"];
        internal static string PRODUCTVERSION_EXTERNAL = System.Configuration.ConfigurationManager.AppSettings["PRODUCTVERSION_EXTERNAL"];
        internal static string PRODUCTVERSION_INTERNAL = System.Configuration.ConfigurationManager.AppSettings["PRODUCTVERSION_INTERNAL"];
        internal static string HELPEXTENSION = System.Configuration.ConfigurationManager.AppSettings["HELPEXTENSION"];
        internal static string BUYLINK = System.Configuration.ConfigurationManager.AppSettings["BUYLINK"];
    }
}

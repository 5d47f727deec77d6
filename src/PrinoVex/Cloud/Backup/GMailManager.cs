/*
 * Declares GMailManager, an internal class that has no members.
 */
using Chilkat;
using System.Security.Cryptography;
using GMailBackup.Classes;
using System.Data.OracleClient;
using log4net;



namespace PrinoVex.Cloud.Backup
{
    class GMailManager
    {
    }
}

using System;
using System.IO;

namespace ConsolidatedBillingSystem.ErrorLog
{
    public class CreateLogFiles
    {
        /// <summary>
        /// Appends the message to the day's file beside the given path, e.g. Logs/ErrorLog_20261214.txt.
        /// </summary>
        public void ErrorLog(string sPathName, string sErrMsg)
        {
            var fileName = sPathName + DateTime.Today.ToString("_yyyyMMdd") + ".txt";
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            File.AppendAllText(fileName, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {sErrMsg}{Environment.NewLine}");
        }
    }
}

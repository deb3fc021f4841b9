/*
 * Checks a remote update location for a newer version and installs it. GetNewVersionForUpdate
 * reads update.txt and returns its text only if it looks like a dotted number. DoUpdate then
 * downloads the new executable and its config into the temp directory and launches a separate
 * updater program that sits next to the running assembly. All three URLs come from the updateUrl
 * setting, and every network or file failure becomes an empty string or false instead of an
 * exception.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Reflection;

namespace GarvaNia
{
    public class AutoUpdater
    {
        /// <summary>
        /// The setting is joined by plain concatenation, so it must end with a separator such as
        /// "/" for these URLs to resolve.
        /// </summary>
        private string UPDATETXTURL = Properties.Settings.Default.updateUrl + "update.txt";
        private string UPDATEEXEURL = Properties.Settings.Default.updateUrl + "GarvaNia.exe";
        private string UPDATECFGURL = Properties.Settings.Default.updateUrl + "GarvaNia.exe.config";

        /// <summary>
        /// Get the web address content of update.txt
        /// </summary>
        /// <returns></returns>
        public string GetNewVersionForUpdate()
        {
            HttpWebRequest myRequest = WebRequest.Create(UPDATETXTURL) as HttpWebRequest;

            try
            {
                using (HttpWebResponse response = myRequest.GetResponse() as HttpWebResponse)
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        // The whole body is taken as the version; int.Parse accepts surrounding
                        // whitespace, so "1.2\n" passes and is returned with its newline.
                        string recvText = new StreamReader(responseStream, Encoding.UTF8).ReadToEnd();

                        if (isValidVersionNum(recvText))
                        {
                            return recvText;
                        }
                        else
                        { return string.Empty; }
                    }
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Accepts text only when every dot-separated part parses as an int: "1.2.10" is valid,
        /// while "1.2a" and "1..2" fail because "2a" and "" do not parse.
        /// </summary>
        private bool isValidVersionNum(string versionText)
        {
            if (string.IsNullOrEmpty(versionText))
            {
                return false;
            }

            string[] parts = versionText.Split('.');

            if (parts.Length == 0)
            {
                return false;
            }

            foreach (string sp in parts)
            {
                try
                {
                    int.Parse(sp);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Download the new exe and config files into the temp directory and start the updater.
        /// </summary>
        /// <returns></returns>
        public bool DoUpdate()
        {
            // The executable is fetched first and the config second; a failure at either step
            // returns false before the updater is started.
            if (!downloadFile(UPDATEEXEURL, "GarvaNia.exe"))
            {
                return false;
            }

            if(!downloadFile(UPDATECFGURL, "GarvaNia.exe.config"))
            {
                return false;
            }

            string exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string updatorPath = Path.Combine(exePath, "garvaniaupdator.exe");

            // A missing updater file makes Process.Start throw rather than return null, so that
            // case leaves this method as an exception.
            System.Diagnostics.Process pr = System.Diagnostics.Process.Start(updatorPath);

            if(pr == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Saves the response under fileName in the user temp directory; any exception from the
        /// request or the save yields false.
        /// </summary>
        private bool downloadFile(string fileUrl, string fileName)
        {
            string tempPath = System.IO.Path.GetTempPath();

            HttpWebRequest myRequest = WebRequest.Create(fileUrl) as HttpWebRequest;

            try
            {
                using (HttpWebResponse response = myRequest.GetResponse() as HttpWebResponse)
                {
                    using (Stream receiveStream = response.GetResponseStream())
                    {
                        string saveFilePath = Path.Combine(tempPath, fileName);

                        HelperUtilities.SaveStreamToFile(receiveStream, saveFilePath);
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}

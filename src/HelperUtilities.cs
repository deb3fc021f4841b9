/*
 * Static helpers that format sizes, choose list icons and upload MIME types, clean names for the
 * local file system, find free paths, persist the convert-on-upload setting and run a trial check.
 * The trial methods share one registry value, InstKey under HKCU\Software\GarvaNia. IsTrialExpired
 * writes an encoded install day there on first run. IsTrialExpired and GetDayOfTrialPeriod both
 * decode it through getDateSpanFromInstallToNow, and IsSoftwareRegistered reads the same value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Web;
using System.IO;
using GarvaNia.Properties;


namespace GarvaNia
{
    public class HelperUtilities
    {
        #region Public Methods

        /// <summary>
        /// Picks the unit by the size before rounding, then rounds to a whole number; null gives
        /// "-". For example, 5000 bytes is below 1024*1024, so 5000/1024 = 4.88 gives "5 KB", and
        /// 1048575 bytes shows as "1024 KB".
        /// </summary>
        public static string GetEasyReadFileSize(long? fileSize)
        {
            if (fileSize != null)
            {
                if (fileSize < 1024)
                {
                    return fileSize + " Bytes";
                }
                else if (fileSize < 1024 * 1024)
                {
                    // Dividing as decimal keeps the fraction for Math.Round, which rounds halves
                    // to even: 2560 bytes is 2.5 and shows as "2 KB".
                    var sizeKB = (int)Math.Round(fileSize.Value / (decimal)1024);
                    return sizeKB + " KB";
                }
                else if (fileSize < 1024 * 1024 * 1024)
                {
                    var sizeMB = (int)Math.Round(fileSize.Value / (decimal)1024 / 1024);
                    return sizeMB + " MB";
                }
                else
                {
                    var sizeGB = (int)Math.Round(fileSize.Value / (decimal)1024 / 1024 / 1024);
                    return sizeGB + " GB";
                }
            }

            return "-";
        }

        //For some uknown reason Google Drive seems to
        //round down to the next KB.  When file size
        //is from 23,460 to 23,399 Google says 24 KB.
        //Therefore I force the file size here 
        //to round to the next KB so transfer progress does
        //not exceed 100%.
        public static string GetUploadDownloadFileSizeInKB(long? fileSize)
        {
            if (fileSize != null)
            {
                // For example, 1500 bytes is 1.46 KB; the ceiling makes it 2, shown as "2KB", and
                // the n0 format adds group separators for the current culture.
                var sizeKB = (long)Math.Ceiling(fileSize.Value / 1024.0);
                return string.Format("{0:n0}", sizeKB) + "KB";
            }

            return "0KB";
        }

        /// <summary>
        /// Maps a Drive MIME type to an image-list index: 0 for generic or unknown files, 1 for
        /// folders, and 2 to 7 for document, spreadsheet, presentation, drawing, form and PDF.
        /// ListViewColumnSorter treats index 1 as a folder, so changing these numbers changes
        /// sorting.
        /// </summary>
        public static int GetImgIndex(string fileMimeType)
        {
            if (!String.IsNullOrEmpty(fileMimeType))
            {
                if (fileMimeType == DocsMimeType.FILE)
                {
                    return 0;
                }
                else if (fileMimeType == DocsMimeType.FOLDER)
                {
                    return 1;
                }
                else if (fileMimeType == DocsMimeType.DOCUMENT)
                {
                    return 2;
                }
                else if (fileMimeType == DocsMimeType.SPREADSHEET)
                {
                    return 3;
                }
                else if (fileMimeType == DocsMimeType.PRESENTATION)
                {
                    return 4;
                }
                else if (fileMimeType == DocsMimeType.DRAWING)
                {
                    return 5;
                }
                else if (fileMimeType == DocsMimeType.FORM)
                {
                    return 6;
                }
                else if (fileMimeType == DocsMimeType.PDF)
                {
                    return 7;
                }
                else
                {
                    //All other files will use the generic file icon.
                    return 0;
                }
            }
            else
            {
                return 0;   //File does not contain a mime type.  Use generic google docs file icon.
            }
        }

        /// <summary>
        /// Looks up the lower-cased extension under HKEY_CLASSES_ROOT and returns its "Content
        /// Type" value. A missing key or value gives application/octet-stream, and null input gives
        /// null.
        /// </summary>
        public static string GetMimeTypeFromRegistry(string fileName)
        {
            if (fileName == null) return null;
            string mimeType = "application/octet-stream";
            string extension = Path.GetExtension(fileName).ToLower();
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(extension);

            if (regKey != null && regKey.GetValue("Content Type") != null)
                mimeType = regKey.GetValue("Content Type").ToString();
            if (regKey != null)
                regKey.Close();

            return mimeType;
        }

        /// <summary>
        /// Word-processing, spreadsheet and slide extensions map to the Google document,
        /// spreadsheet and presentation types; everything else goes to the registry lookup. For
        /// example, "Budget.xlsx" yields "XLSX" and DocsMimeType.SPREADSHEET, while "photo.jpg" is
        /// resolved by GetMimeTypeFromRegistry.
        /// </summary>
        public static string GetMimeTypeWithConversion(string fileName)
        {
            if (fileName == null) return null;

            string extension = Path.GetExtension(fileName).ToLower();
            if (String.IsNullOrEmpty(extension))
                return "application/octet-stream";

            string ext = extension.ToUpper().Substring(1);    //去掉“.”
            if (String.IsNullOrEmpty(ext))
                return "application/octet-stream";

            string mimeType;

            // The labels are upper-case and ext was upper-cased, so ".DocX" and ".docx" match
            // alike.
            switch (ext)
            {
                case "DOC":
                case "DOCX":
                case "TXT":
                case "RTF":

                case "ODT":
                case "SXW":
                    //Google Doc formats.
                    mimeType = DocsMimeType.DOCUMENT;
                    break;

                case "CSV":
                case "TSV":
                case "TAB":

                case "XLS":
                case "XLSX":
                case "ODS":
                    //Google Sheets formats
                    mimeType = DocsMimeType.SPREADSHEET;
                    break;

                case "PPT":
                case "PPTX":
                case "PPS":
                    //Google Slides formats.
                    mimeType = DocsMimeType.PRESENTATION;
                    break;

                default:
                    mimeType = GetMimeTypeFromRegistry(fileName);
                    break;
            }

            return mimeType;
        }

        /// <summary>
        /// True only when InstKey holds one fixed value; a missing key or any other value gives
        /// false, and any exception while reading gives true.
        /// </summary>
        public static bool IsSoftwareRegistered()
        {
            try
            {
                Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\GarvaNia", false);

                if (regKey != null)
                {
                    Object regValue = regKey.GetValue("InstKey");
                    if (regValue != null && regValue.ToString() == "99999999")
                    {
                        regKey.Close();
                        return true;
                    }
                }

                if (regKey != null)
                {
                    regKey.Close();
                }

                return false;
            }
            catch { return true; }
        }

        /// <summary>
        /// Replaces each character not allowed in a Windows file name with '_' and keeps at most
        /// 100 characters; null or empty gives "__untitled". For example, "a:b?" becomes "a_b_".
        /// </summary>
        public static string GetNormalizedFileName(string docTitle)
        {
            if (String.IsNullOrEmpty(docTitle))
                return "__untitled";

            char[] invalidChars = Path.GetInvalidFileNameChars();
            string invalidCharsString = new String(invalidChars);
            invalidCharsString = "[" + invalidCharsString + @"\\]";        //the regex also replaces backslashes
            string cleanName = System.Text.RegularExpressions.Regex.Replace(docTitle, invalidCharsString, "_");

            // Two long titles with the same first 100 characters therefore map to the same name.
            if (cleanName.Length > 100)
                cleanName = cleanName.Substring(0, 100);

            return cleanName;
        }

        //Built this function because a folder name containing a url
        //caused an exception in Directory.Create
        public static string GetNormalizedFolderName(string folderName)
        {
            // A null or empty name still yields a usable folder name.
            if (String.IsNullOrEmpty(folderName))
                return "_unknown";

            // GetInvalidPathChars does not include ':', '*', '?' or '/', so they are added to the
            // class by hand. Replacing both slashes keeps the result a single folder level: "a:b/c"
            // becomes "a_b_c".
            char[] invalidChars = Path.GetInvalidPathChars();
            string invalidCharsString = new String(invalidChars);
            invalidCharsString = "[" + invalidCharsString + @":*?/\\]";        //the regex also replaces ':', '*', '?', slashes and backslashes
            string cleanName = System.Text.RegularExpressions.Regex.Replace(folderName, invalidCharsString, "_");
            if (cleanName.Length > 100)
                cleanName = cleanName.Substring(0, 100);
            return cleanName;
        }

        /// <summary>
        /// Any failure reading the settings store gives false instead of an exception.
        /// </summary>
        public static bool GetConvertUploadSetting()
        {
            try
            {
                return Settings.Default.convertUpload;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Errors are swallowed, so callers cannot tell whether the save worked.
        /// </summary>
        public static void SaveConvertUploadSetting(bool willConvertUpload)
        {
            try
            {
                Settings.Default.convertUpload = willConvertUpload;
                Settings.Default.Save();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies from the stream's current position to its end in 8 KB chunks; File.Create
        /// replaces an existing file. A null stream or an empty name writes nothing, and the input
        /// stream is left open for the caller.
        /// </summary>
        public static void SaveStreamToFile(Stream stream, string fileName)
        {
            if (stream == null)
                return;

            if (String.IsNullOrEmpty(fileName))
                return;

            using (FileStream fstream = System.IO.File.Create(fileName))
            {
                byte[] buffer = new byte[8192];

                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fstream.Write(buffer, 0, count);
                }
            }
        }

        //This returns True for a boolean determination.  The internal helper function returns a number.

        public static bool IsTrialExpired()
        {
            //The software is not registered.
            //if the installation day's difference from the now day is larger than 14, then the trial is over.
            //On the first run the encoded install day is stored in the registry.

            if (IsSoftwareRegistered())
                return false;

            // Opened writable because the first run stores the install day; if the key is missing
            // or cannot be opened, the trial counts as running and nothing is written.
            Microsoft.Win32.RegistryKey regKey = null;
            try
            {
                regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\GarvaNia", true);
            }
            catch { return false; }

            if (regKey != null)
            {
                Object regValue = regKey.GetValue("InstKey");
                if (regValue != null)
                {
                    int difference = getDateSpanFromInstallToNow(regValue.ToString());
                    // A value too short to decode yields 88, which is over 14, so it counts as
                    // expired.
                    if (difference > 14)
                    {
                        regKey.Close();
                        return true;        //indicates that the trial period is over
                    }
                    else
                    {
                        regKey.Close();
                        return false;
                    }
                }
                else
                {
                    //No value key exist yet.  Save the encoded install-day in registry.
                    DateTime reg = DateTime.Today;
                    // For example, day 5 and month 3 give "17" and "37", followed by the year plus
                    // 56. Day+12 (13 to 43) and month+34 (35 to 46) always have two digits, which
                    // gives the fixed 2-2-4 layout that getDateSpanFromInstallToNow cuts apart.
                    string futureInstallDay = (reg.Day + 12).ToString()
                        + (DateTime.Today.Month + 34).ToString()
                        + (DateTime.Today.Year + 56).ToString();
                    regKey.SetValue("InstKey", futureInstallDay);

                    regKey.Close();
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the day of the trial counting the install day as 1, 99 when registered, and 0
        /// when the key or value is missing. An undecodable value gives 88 + 1 = 89.
        /// </summary>
        public static int GetDayOfTrialPeriod()
        {
            if (IsSoftwareRegistered())
                return 99;

            Microsoft.Win32.RegistryKey regKey = null;
            try
            {
                regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\GarvaNia", false);
            }
            catch { return 0; }

            if (regKey != null)
            {
                Object regValue = regKey.GetValue("InstKey");
                if (regValue != null)
                {
                    int difference = getDateSpanFromInstallToNow(regValue.ToString());

                    difference++;   //Show remaining trial period in days, not current day
                    if (difference < 0)
                        difference = 0;

                    regKey.Close();
                    return difference;
                }
                else
                {
                    regKey.Close();
                    return 0;
                }
            }

            return 0;
        }

        //A nuber of 88 means unknown registry value
        private static int getDateSpanFromInstallToNow(string installDayValue)
        {
            if (String.IsNullOrEmpty(installDayValue))
                return 88;

            if (installDayValue.Length < 8)
                return 88;

            string dayString = installDayValue.Substring(0, 2);
            string monthString = installDayValue.Substring(2, 2);
            string yearString = installDayValue.Substring(4, 4);

            int installDay = 1, installMonth = 1, installYear = 1;
            try
            {
                installDay = int.Parse(dayString);
            }
            catch
            {
                installDay = 1;
            }
            try
            {
                installMonth = int.Parse(monthString);
            }
            catch
            {
                installMonth = 1;
            }
            try
            {
                installYear = int.Parse(yearString);
            }
            catch
            {
                installYear = 2011;
            }

            // Removing the offsets used when writing undoes the encoding: "17" gives day 5 and
            // "37" gives month 3.
            installDay -= 12;
            if (installDay <= 0 || installDay > 31)
                installDay = 1;
            installMonth -= 34;
            if (installMonth <= 0 || installMonth > 12)
                installMonth = 1;
            installYear -= 56;
            if (installYear < 2000 || installYear > 3000)
                installYear = 2011;

            DateTime installDate = new DateTime(installYear, installMonth, installDay);
            TimeSpan myTimeDifference = DateTime.Today - installDate;

            if (myTimeDifference.Days < 0)
                return 0;   //if the person put back the computer's systetm back to the time before installation, just return 0

            return myTimeDifference.Days;

        }
        #endregion

        #region Conflict Handling
        //When the requested path already exists, find a free name next to it.
        public static string GetUnconflictFileNameIfNameExist(string originalFullPath)
        {
            // Empty input gives an empty string, and a path naming neither a file nor a folder is
            // returned unchanged.
            if (string.IsNullOrEmpty(originalFullPath)) { return string.Empty; }

            if(Directory.Exists(originalFullPath) == false && File.Exists(originalFullPath) == false){return originalFullPath;}

            int counter = 1;

            string rawFileName = originalFullPath;
            // The base is cut at the last occurrence of the extension, so "docs\report.pdf" gives
            // the candidates "docs\report_1.pdf", "docs\report_2.pdf" and so on.
            string fileExt = System.IO.Path.GetExtension(originalFullPath);

            if (string.IsNullOrEmpty(fileExt))
            {
                rawFileName = originalFullPath;
            }
            else
            {
                //auto cut rawFileName from the last occurance of the extion position of the original string
                rawFileName = originalFullPath.Substring(0, originalFullPath.LastIndexOf(fileExt));
            }

            // Tries _1 through _19 and returns the first candidate that is neither a file nor a
            // folder; when all 19 exist, the original path is returned.
            do
            {
                var newFileName = rawFileName + "_" + counter + fileExt;
                if (Directory.Exists(newFileName) == true || File.Exists(newFileName))
                {
                    counter++;
                }
                else
                {
                    return newFileName;
                }


            } while (counter < 20);	//限制最大限就20次，所以不会出现意外


            //other that could not be avoided, such as just 1 instance, and overwrite original
            return originalFullPath;
        }

        /// <summary>
        /// Works like the file version but with no extension split and no limit: "Photos" becomes
        /// "Photos_1", "Photos_2" and so on until a name is free, and a file with that name also
        /// counts as taken.
        /// </summary>
        public static string GetUnconflictFolderNameIfNameExist(string originalFullPath)
        {
            var counter = 1;

            if (Directory.Exists(originalFullPath) == false && File.Exists(originalFullPath) == false) { return originalFullPath; }

            while (Directory.Exists(originalFullPath + "_" + counter) || File.Exists(originalFullPath + "_" + counter))
            {
                counter++;
            }

            return originalFullPath + "_" + counter;
        }

        #endregion
    }

    public class FolderPathInfo
    {
        //包含目前folder自己本身在内的概念
        public FolderIdAndName FolderIdName;

        //当中的path还是一样不包含我在内
        public List<FolderIdAndName> FolderPath;
    }
}

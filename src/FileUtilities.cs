/*
 * Counts and deletes files on the local disk. The counting methods expand folders into the files
 * they contain, so a mixed selection of paths can be measured in files. The cleaning methods empty
 * a folder while keeping the folder itself, and CleanGarvaNiaTmpFolder applies that to
 * GarvaNiaTmpFolder under the temp directory.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GarvaNia
{
    public class FileUtilities
    {
        /// <summary>
        /// Get the count of files n the list of given path, mixed by files and folders
        /// </summary>
        /// <param name="filesAndFoldersPath">the list of files and folders</param>
        /// <returns></returns>
        public static int GetFileCountForFilesAndFolders(string[] filesAndFoldersPath)
        {
            int count = 0;

            foreach (string path in filesAndFoldersPath)
            {
                // GetAttributes throws for a path that does not exist, and that exception is not
                // caught here, so one bad path aborts the whole count.
                FileAttributes attr = System.IO.File.GetAttributes(path);

                if (attr.HasFlag(FileAttributes.Directory))
                {
                    count += GetFileCountForWholeFolder(path);
                }
                else
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Get the files count for the given folder, including its subfolders
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public static int GetFileCountForWholeFolder(string folderPath)
        {
            if (!Directory.Exists(folderPath))
            {
                return 0;
            }

            int count = 0;

            // Walks the tree breadth-first with a queue instead of recursion; a folder with 3
            // files and one subfolder holding 2 files gives 5.
            Queue<string> folderQueue = new Queue<string>();
            folderQueue.Enqueue(folderPath);

            while (folderQueue.Count > 0)
            {
                string tempFolderPath = folderQueue.Dequeue();

                string[] folderList = new string[] { };
                string[] fileList = new string[] { };

                try
                {
                    folderList = Directory.GetDirectories(tempFolderPath);
                    fileList = Directory.GetFiles(tempFolderPath);
                    count += fileList.Length;
                }
                catch (IOException)
                {
                    // break the loop if the IO operation is falied. may caused by the long path
                    // so the result is incorrect, the caller should know it because the count is not equal to the list count
                    return count;
                }
                catch (UnauthorizedAccessException)
                {
                    // An inaccessible folder is skipped entirely, including any subfolders already
                    // listed for it, and the walk goes on with the rest of the queue.
                    continue;
                }

                foreach (string folderItem in folderList)
                {
                    folderQueue.Enqueue(folderItem);
                }
            }

            return count;
        }

        /// <summary>
        /// Clean the whole folder by deleting its files and subfolders
        /// </summary>
        /// <param name="parentFolderPath"></param>
        /// <returns></returns>
        public static bool CleanWholeFolder(string parentFolderPath)
        {
            // Returns false only for a null or empty path or a folder that does not exist.
            if (string.IsNullOrEmpty(parentFolderPath))
            {
                return false;
            }

            if (!Directory.Exists(parentFolderPath))
            {
                return false;
            }

            DirectoryInfo parentFolder = new DirectoryInfo(parentFolderPath);

            // Each file and subfolder is deleted on its own and failures are ignored, so the
            // method still returns true when some items remain.
            foreach (FileInfo fileInfo in parentFolder.GetFiles())
            {
                try
                {
                    fileInfo.Delete();
                }
                catch (Exception) { }
            }

            foreach (DirectoryInfo dirInfo in parentFolder.GetDirectories())
            {
                try
                {
                    // Passing true deletes the subfolder together with all of its contents.
                    dirInfo.Delete(true);
                }
                catch (Exception) { }
            }

            return true;
        }

        public static void CleanGarvaNiaTmpFolder()
        {
            string tempFolderPath = string.Empty;

            try
            {
                // should not fail, but just add the exception handle, no special content here
                tempFolderPath = System.IO.Path.GetTempPath();
            }
            catch (Exception)
            {
                // normally this should not happen, but just put in case it happens.
                // the folder is prepared for google doc file used for edit
                tempFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            if (!string.IsNullOrEmpty(tempFolderPath))
            {
                string gdocstmpFolderPath = System.IO.Path.Combine(tempFolderPath, "GarvaNiaTmpFolder");

                if (!string.IsNullOrEmpty(gdocstmpFolderPath))
                {
                    // A missing GarvaNiaTmpFolder makes CleanWholeFolder return false, and that
                    // result is ignored here.
                    FileUtilities.CleanWholeFolder(gdocstmpFolderPath);
                }
            }
        }
    }
}

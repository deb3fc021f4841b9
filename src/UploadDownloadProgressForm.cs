/*
 * A progress dialog for one upload or download batch, updated from the transfer code through the
 * public methods below. Per file, UpdateFileDisplayInfo advances the file counter and resets the
 * bar, ShowFileSize seeds the size label, and UpdateProgressBar then reads the total back out of
 * that label to compute a percentage, so ShowFileSize must run before progress reports. The Cancel
 * button signals m_cancelTokenSource for the transfer code to observe, and
 * UploadOrDownloadFinished either closes the form or switches it to an error view.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace GarvaNia
{
    public partial class UploadDownloadProgressForm : Form
    {
        /// <summary>
        /// This object is used to sync with the UI thread.
        /// Coz the upload/download process happens in another thread, we have to sync the process with UI thread.
        /// </summary>
        public static SynchronizationContext SynContext;

        private int m_uploadOrDownload; //0: upload; 1: download
        /// <summary>
        /// Starts at 0 and is raised once per UpdateFileDisplayInfo call, so it is the 1-based
        /// number of the current file.
        /// </summary>
        public volatile int m_transferringFileIndex;
        /// <summary>
        /// Total file count set by the caller; 0 hides the "n of m" text.
        /// </summary>
        public volatile int m_transferringFileCount;
        public CancellationTokenSource m_cancelTokenSource;

        public UploadDownloadProgressForm(int uploadOrDownload)
        {
            InitializeComponent();

            m_uploadOrDownload = uploadOrDownload;
            if (m_uploadOrDownload == 1)
            {
                this.Text = "Download in progress";
                upDownLabel.Text = "Downloading:";
            }
            else
            {
                this.Text = "Upload in progress";
                upDownLabel.Text = "Uploading:";
            }
            fileNameLabel.Text = string.Empty;
            progressLabel.Text = string.Empty;
            sizeLabel.Text = string.Empty;

            // Captured from the constructing thread, so the form must be built on the UI thread;
            // each new form overwrites this shared static value.
            SynContext = SynchronizationContext.Current;

            m_cancelTokenSource = new CancellationTokenSource();

            closeBtn.Visible = false;
        }

        private void hideBtn_Click(object sender, EventArgs e)
        {
            this.Visible = false;
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            // Only signals the token; the transfer keeps running until its code checks it, so both
            // buttons are disabled to block repeat clicks meanwhile.
            m_cancelTokenSource.Cancel();
            cancelBtn.Text = "Cancelling...";
            cancelBtn.Enabled = false;
            hideBtn.Enabled = false;
        }

        /// <summary>
        /// Takes an object so it can be posted through SynContext; the value must be a boxed long,
        /// or the cast throws outside the try.
        /// </summary>
        public void UpdateProgressBar(object byteSent)    // in bytes
        {
            long byteSentNum = (long)byteSent;
            try
            {
                string delim = " of ";
                int index = sizeLabel.Text.IndexOf(delim);

                string keeping = string.Empty;
                if (index != -1)
                {
                    keeping = sizeLabel.Text.Substring(index + delim.Length);
                    string text = HelperUtilities.GetUploadDownloadFileSizeInKB(byteSentNum) + delim + keeping;
                    sizeLabel.Text = text;
                }

                // Drops the last two characters (the unit) and any commas from the total. If the
                // label had no " of ", keeping is empty, Substring throws, and the catch below
                // runs instead.
                string fileSizeText = keeping.Substring(0, keeping.Length - 2); // 23 KB
                string num = fileSizeText.Replace(",", string.Empty);
                long fileSize = Convert.ToInt64(num);

                if (fileSize > 0)
                {
                    // Example: 5000 bytes gives ceil(4.88) = 5 KB; with a 23 KB total, 500 / 23 =
                    // 21 percent.
                    long kbs = (long)Math.Ceiling((double)byteSentNum / 1024);
                    int percentage = (int)((kbs * 100) / fileSize);

                    SetValueOfProgressBar(percentage);
                }
            }
            catch (Exception)
            {
                // Fallback when the total cannot be parsed: bump the bar by 10, never past 100.
                if (transferringProgressBar.Value <= 90)
                {
                    transferringProgressBar.Value += 10;
                }
            }
        }

        public void UpdateFileDisplayInfo(string fileShortName)
        {
            if (string.IsNullOrEmpty(fileShortName))
            {
                fileNameLabel.Text = string.Empty;
            }
            else
            {
                string text = fileShortName;
                // Names over 40 characters are cut to 40 plus "...".
                if (fileShortName.Length > 40)
                {
                    text = fileShortName.Substring(0, 40) + "...";
                }
                fileNameLabel.Text = text;
            }

            m_transferringFileIndex++;
            if (m_transferringFileCount == 0)
            {
                progressLabel.Text = string.Empty;
            }
            else if (m_transferringFileCount < m_transferringFileIndex)
            {
                progressLabel.Text = m_transferringFileIndex.ToString() + " of " + m_transferringFileIndex.ToString();
            }
            else
            {
                progressLabel.Text = m_transferringFileIndex.ToString() + " of " + m_transferringFileCount.ToString();
            }

            SetValueOfProgressBar(0);
        }

        public void ShowFileSize(long fileSize)
        {
            sizeLabel.Text = "0KB of " + HelperUtilities.GetUploadDownloadFileSizeInKB(fileSize);
        }

        public void UploadOrDownloadFinished(int errNum)
        {
            // Zero means success and closes the dialog; any other value keeps it open with the
            // progress controls swapped for the error message, log link and Close button.
            if (errNum == 0)
            {
                this.Close();
            }
            else
            {
                fileNameLabel.Visible = false;
                progressLabel.Visible = false;
                transferringProgressBar.Visible = false;
                sizeLabel.Visible = false;
                hideBtn.Visible = false;
                cancelBtn.Visible = false;

                if (m_uploadOrDownload == 0)
                {
                    upDownLabel.Text = "The uploading process has completed, but errors happened.";
                }
                else
                {
                    upDownLabel.Text = "The downloading process has completed, but errors happened.";
                }
                logLinkLabel.Visible = true;
                errLabel.Visible = true;
                closeBtn.Visible = true;
            }
        }

        private void logLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Opens error.log under LocalApplicationData in Notepad.
            string logFilePath = Path.Combine(folder, "GarvaNia\\Logs\\error.log");

            Process.Start("notepad.exe", logFilePath);
        }

        private void closeBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        public void SetValueOfProgressBar(int percentage)
        {
            // Clamps the value to the 0–100 range of the bar.
            if (percentage <= 0)
            {
                transferringProgressBar.Value = 0;
            }
            else if (percentage > 0 && percentage < 100)
            {
                transferringProgressBar.Value = percentage;
            }
            else
            {
                // Sets 100, steps back to 99, then ends at 100.
                transferringProgressBar.Value = 100;
                transferringProgressBar.Value = 99;
                transferringProgressBar.Value = 100;
            }
        }
    }
}

namespace GarvaNia
{
    partial class UploadDownloadProgressForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.fileNameLabel = new System.Windows.Forms.Label();
            this.sizeLabel = new System.Windows.Forms.Label();
            this.upDownLabel = new System.Windows.Forms.Label();
            this.transferringProgressBar = new System.Windows.Forms.ProgressBar();
            this.progressLabel = new System.Windows.Forms.Label();
            this.hideBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.errLabel = new System.Windows.Forms.Label();
            this.logLinkLabel = new System.Windows.Forms.LinkLabel();
            this.closeBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // fileNameLabel
            // 
            this.fileNameLabel.AutoSize = true;
            this.fileNameLabel.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.fileNameLabel.Location = new System.Drawing.Point(92, 16);
            this.fileNameLabel.Name = "fileNameLabel";
            this.fileNameLabel.Size = new System.Drawing.Size(34, 13);
            this.fileNameLabel.TabIndex = 1;
            this.fileNameLabel.Text = " dfdd ";
            // 
            // sizeLabel
            // 
            this.sizeLabel.AutoSize = true;
            this.sizeLabel.ForeColor = System.Drawing.SystemColors.GrayText;
            this.sizeLabel.Location = new System.Drawing.Point(22, 72);
            this.sizeLabel.Name = "sizeLabel";
            this.sizeLabel.Size = new System.Drawing.Size(100, 13);
            this.sizeLabel.TabIndex = 2;
            this.sizeLabel.Text = "1232 of 324234324";
            // 
            // upDownLabel
            // 
            this.upDownLabel.AutoSize = true;
            this.upDownLabel.Location = new System.Drawing.Point(22, 16);
            this.upDownLabel.Name = "upDownLabel";
            this.upDownLabel.Size = new System.Drawing.Size(58, 13);
            this.upDownLabel.TabIndex = 0;
            this.upDownLabel.Text = "Uploading:";
            // 
            // transferringProgressBar
            // 
            this.transferringProgressBar.Location = new System.Drawing.Point(25, 41);
            this.transferringProgressBar.Name = "transferringProgressBar";
            this.transferringProgressBar.Size = new System.Drawing.Size(366, 23);
            this.transferringProgressBar.TabIndex = 3;
            // 
            // progressLabel
            // 
            this.progressLabel.AutoSize = true;
            this.progressLabel.ForeColor = System.Drawing.SystemColors.GrayText;
            this.progressLabel.Location = new System.Drawing.Point(323, 16);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(46, 13);
            this.progressLabel.TabIndex = 4;
            this.progressLabel.Text = "5 of 985";
            // 
            // hideBtn
            // 
            this.hideBtn.Location = new System.Drawing.Point(221, 86);
            this.hideBtn.Name = "hideBtn";
            this.hideBtn.Size = new System.Drawing.Size(75, 23);
            this.hideBtn.TabIndex = 5;
            this.hideBtn.Text = "Hide";
            this.hideBtn.UseVisualStyleBackColor = true;
            this.hideBtn.Click += new System.EventHandler(this.hideBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new System.Drawing.Point(316, 86);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 6;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // errLabel
            // 
            this.errLabel.AutoSize = true;
            this.errLabel.Location = new System.Drawing.Point(119, 46);
            this.errLabel.Name = "errLabel";
            this.errLabel.Size = new System.Drawing.Size(117, 13);
            this.errLabel.TabIndex = 7;
            this.errLabel.Text = "to get more information.";
            this.errLabel.Visible = false;
            // 
            // logLinkLabel
            // 
            this.logLinkLabel.AutoSize = true;
            this.logLinkLabel.Location = new System.Drawing.Point(25, 47);
            this.logLinkLabel.Name = "logLinkLabel";
            this.logLinkLabel.Size = new System.Drawing.Size(89, 13);
            this.logLinkLabel.TabIndex = 8;
            this.logLinkLabel.TabStop = true;
            this.logLinkLabel.Text = "Check the log file";
            this.logLinkLabel.Visible = false;
            this.logLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.logLinkLabel_LinkClicked);
            // 
            // closeBtn
            // 
            this.closeBtn.Location = new System.Drawing.Point(283, 72);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new System.Drawing.Size(75, 23);
            this.closeBtn.TabIndex = 9;
            this.closeBtn.Text = "Close";
            this.closeBtn.UseVisualStyleBackColor = true;
            this.closeBtn.Visible = false;
            this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
            // 
            // UploadDownloadProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(419, 140);
            this.ControlBox = false;
            this.Controls.Add(this.closeBtn);
            this.Controls.Add(this.logLinkLabel);
            this.Controls.Add(this.errLabel);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.hideBtn);
            this.Controls.Add(this.progressLabel);
            this.Controls.Add(this.transferringProgressBar);
            this.Controls.Add(this.sizeLabel);
            this.Controls.Add(this.fileNameLabel);
            this.Controls.Add(this.upDownLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "UploadDownloadProgressForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Uploading progress";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label fileNameLabel;
        private System.Windows.Forms.Label sizeLabel;
        private System.Windows.Forms.Label upDownLabel;
        private System.Windows.Forms.ProgressBar transferringProgressBar;
        private System.Windows.Forms.Label progressLabel;
        private System.Windows.Forms.Button hideBtn;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Label errLabel;
        private System.Windows.Forms.LinkLabel logLinkLabel;
        private System.Windows.Forms.Button closeBtn;
    }
}

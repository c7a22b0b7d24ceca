namespace BurnMedia
{
    partial class EraseDiskDialog 
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ProgressBar progressErase;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblProgressStatus;
        private System.Windows.Forms.GroupBox grbBoxOptions;
        private System.Windows.Forms.CheckBox cbEject;
        private System.Windows.Forms.Label lblFormatDesc;
        private System.Windows.Forms.Label lblQuickFormatDesc;
        private System.Windows.Forms.RadioButton rbtnFullFormat;
        private System.Windows.Forms.RadioButton rbtnQuickFormat;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.Label lblSelectedDrive;
        private System.Windows.Forms.ComboBox comboDrives;
        private System.Windows.Forms.Button btnErase;
        private System.Windows.Forms.Button btnCancel;
 

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressErase = new System.Windows.Forms.ProgressBar();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblProgressStatus = new System.Windows.Forms.Label();
            this.grbBoxOptions = new System.Windows.Forms.GroupBox();
            this.cbEject = new System.Windows.Forms.CheckBox();
            this.lblFormatDesc = new System.Windows.Forms.Label();
            this.lblQuickFormatDesc = new System.Windows.Forms.Label();
            this.rbtnFullFormat = new System.Windows.Forms.RadioButton();
            this.rbtnQuickFormat = new System.Windows.Forms.RadioButton();
            this.lblWarning = new System.Windows.Forms.Label();
            this.lblSelectedDrive = new System.Windows.Forms.Label();
            this.comboDrives = new System.Windows.Forms.ComboBox();
            this.btnErase = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grbBoxOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressErase
            // 
            this.progressErase.Location = new System.Drawing.Point(12, 225);
            this.progressErase.Name = "progressErase";
            this.progressErase.Size = new System.Drawing.Size(363, 23);
            this.progressErase.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressErase.TabIndex = 2;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 206);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(43, 13);
            this.lblStatus.TabIndex = 3;
            this.lblStatus.Text = StringsResourccesFile.StringsResourccesFile.IDS_STR_STATUS;
            // 
            // lblProgressStatus
            // 
            this.lblProgressStatus.AutoSize = true;
            this.lblProgressStatus.Location = new System.Drawing.Point(63, 206);
            this.lblProgressStatus.Name = "lblProgressStatus";
            this.lblProgressStatus.Size = new System.Drawing.Size(0, 13);
            this.lblProgressStatus.TabIndex = 4;
            // 
            // grbBoxOptions
            // 
            this.grbBoxOptions.Controls.Add(this.cbEject);
            this.grbBoxOptions.Controls.Add(this.lblFormatDesc);
            this.grbBoxOptions.Controls.Add(this.lblQuickFormatDesc);
            this.grbBoxOptions.Controls.Add(this.rbtnFullFormat);
            this.grbBoxOptions.Controls.Add(this.rbtnQuickFormat);
            this.grbBoxOptions.Location = new System.Drawing.Point(15, 77);
            this.grbBoxOptions.Name = "grbBoxOptions";
            this.grbBoxOptions.Size = new System.Drawing.Size(360, 117);
            this.grbBoxOptions.TabIndex = 5;
            this.grbBoxOptions.TabStop = false;
            this.grbBoxOptions.Text = StringsResourccesFile.StringsResourccesFile.IDD_DLG_ERASECD_GROUPBOX;
            // 
            // cbEject
            // 
            this.cbEject.AutoSize = true;
            this.cbEject.Location = new System.Drawing.Point(24, 93);
            this.cbEject.Name = "cbEject";
            this.cbEject.Size = new System.Drawing.Size(152, 17);
            this.cbEject.TabIndex = 7;
            this.cbEject.Text = StringsResourccesFile.StringsResourccesFile.IDC_CHECK_EJECT;
            this.cbEject.UseVisualStyleBackColor = true;
            // 
            // lblFormatDesc
            // 
            this.lblFormatDesc.AutoSize = true;
            this.lblFormatDesc.Location = new System.Drawing.Point(48, 76);
            this.lblFormatDesc.Name = "lblFormatDesc";
            this.lblFormatDesc.Size = new System.Drawing.Size(245, 13);
            this.lblFormatDesc.TabIndex = 6;
            this.lblFormatDesc.Text = StringsResourccesFile.StringsResourccesFile.IDD_DLG_ERASECD;
            // 
            // lblQuickFormatDesc
            // 
            this.lblQuickFormatDesc.AutoSize = true;
            this.lblQuickFormatDesc.Location = new System.Drawing.Point(48, 40);
            this.lblQuickFormatDesc.Name = "lblQuickFormatDesc";
            this.lblQuickFormatDesc.Size = new System.Drawing.Size(261, 13);
            this.lblQuickFormatDesc.TabIndex = 5;
            this.lblQuickFormatDesc.Text = StringsResourccesFile.StringsResourccesFile.IDC_QUICKERASE_WS_BORDER;
            // 
            // rbtnFullFormat
            // 
            this.rbtnFullFormat.AutoSize = true;
            this.rbtnFullFormat.Location = new System.Drawing.Point(24, 56);
            this.rbtnFullFormat.Name = "rbtnFullFormat";
            this.rbtnFullFormat.Size = new System.Drawing.Size(57, 17);
            this.rbtnFullFormat.TabIndex = 1;
            this.rbtnFullFormat.TabStop = true;
            this.rbtnFullFormat.Text = StringsResourccesFile.StringsResourccesFile.IDC_FULLERASE_1;
            this.rbtnFullFormat.UseVisualStyleBackColor = true;
            // 
            // rbtnQuickFormat
            // 
            this.rbtnQuickFormat.AutoSize = true;
            this.rbtnQuickFormat.Location = new System.Drawing.Point(24, 19);
            this.rbtnQuickFormat.Name = "rbtnQuickFormat";
            this.rbtnQuickFormat.Size = new System.Drawing.Size(121, 17);
            this.rbtnQuickFormat.TabIndex = 0;
            this.rbtnQuickFormat.TabStop = true;
            this.rbtnQuickFormat.Text = StringsResourccesFile.StringsResourccesFile.IDC_QUICKERASE;
            this.rbtnQuickFormat.UseVisualStyleBackColor = true;
            // 
            // lblWarning
            // 
            this.lblWarning.AutoSize = true;
            this.lblWarning.Location = new System.Drawing.Point(12, 9);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(290, 13);
            this.lblWarning.TabIndex = 6;
            this.lblWarning.Text = StringsResourccesFile.StringsResourccesFile.IDD_DLG_ERASECD_LTEXT_1;
            // 
            // lblSelectedDrive
            // 
            this.lblSelectedDrive.AutoSize = true;
            this.lblSelectedDrive.Location = new System.Drawing.Point(12, 46);
            this.lblSelectedDrive.Name = "lblSelectedDrive";
            this.lblSelectedDrive.Size = new System.Drawing.Size(0, 13);
            this.lblSelectedDrive.TabIndex = 7;
            this.lblSelectedDrive.Text = StringsResourccesFile.StringsResourccesFile.IDD_DLG_ERASECD_SEL;
            // 
            // comboDrives
            // 
            this.comboDrives.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDrives.FormattingEnabled = true;
            this.comboDrives.Location = new System.Drawing.Point(195, 43);
            this.comboDrives.Name = "comboDrives";
            this.comboDrives.Size = new System.Drawing.Size(180, 21);
            this.comboDrives.TabIndex = 8;
            // 
            // btnErase
            // 
            this.btnErase.Location = new System.Drawing.Point(190, 267);
            this.btnErase.Name = "btnErase";
            this.btnErase.Size = new System.Drawing.Size(75, 23);
            this.btnErase.TabIndex = 9;
            this.btnErase.Text = StringsResourccesFile.StringsResourccesFile.IDC_FULLERASE;
            this.btnErase.UseVisualStyleBackColor = true;
            this.btnErase.Click += new System.EventHandler(this.btnErase_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(280, 267);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = StringsResourccesFile.StringsResourccesFile.IDS_BTN_CANCEL;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // EraseDiskDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(400, 302);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnErase);
            this.Controls.Add(this.comboDrives);
            this.Controls.Add(this.lblSelectedDrive);
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.grbBoxOptions);
            this.Controls.Add(this.lblProgressStatus);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.progressErase);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EraseDiskDialog";
            this.ShowIcon = true;
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringsResourccesFile.StringsResourccesFile.IDD_DLG_ERASECD_CAPTION_1;
            this.Load += new System.EventHandler(this.EraseDiskDialog_Load);
            this.grbBoxOptions.ResumeLayout(false);
            this.grbBoxOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

/*
 * A fixed, centered dialog with an icon, a label and two buttons: btnDone closes it with OK and
 * btnEraseOther with Cancel. Enter presses btnEraseOther and Esc presses btnDone, so callers
 * branch on the returned DialogResult.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BurnMedia
{
    public class FormatComplete : Form
    {
        public FormatComplete()
        {
            InitializeComponent();
        }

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
            this.btnEraseOther = new System.Windows.Forms.Button();
            this.btnDone = new System.Windows.Forms.Button();
            this.lblEraseCompleted = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnEraseOther
            // 
            this.btnEraseOther.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnEraseOther.Location = new System.Drawing.Point(177, 59);
            this.btnEraseOther.Name = "btnEraseOther";
            this.btnEraseOther.Size = new System.Drawing.Size(137, 23);
            this.btnEraseOther.TabIndex = 0;
            this.btnEraseOther.Text = StringsResourccesFile.StringsResourccesFile.IDS_ERASEANOTHERONE;
            this.btnEraseOther.UseVisualStyleBackColor = true;
            // 
            // btnDone
            // 
            this.btnDone.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnDone.Location = new System.Drawing.Point(12, 59);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(137, 23);
            this.btnDone.TabIndex = 0;
            this.btnDone.Text = StringsResourccesFile.StringsResourccesFile.IDS_DONE;
            this.btnDone.UseVisualStyleBackColor = true;
            // 
            // lblEraseCompleted
            // 
            this.lblEraseCompleted.Location = new System.Drawing.Point(122, 21);
            this.lblEraseCompleted.Name = "lblEraseCompleted";
            this.lblEraseCompleted.Size = new System.Drawing.Size(127, 24);
            this.lblEraseCompleted.TabIndex = 1;
            this.lblEraseCompleted.Text = StringsResourccesFile.StringsResourccesFile.IDS_ERASE_COMPLETED;
            this.lblEraseCompleted.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            this.pictureBox1.ErrorImage = global::BurnMedia.ResourceFile._1334757626_Information;
            this.pictureBox1.Image = global::BurnMedia.ResourceFile._1334757626_Information;
            this.pictureBox1.Location = new System.Drawing.Point(75, 11);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(42, 42);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // FormatComplete
            // 
            this.AcceptButton = this.btnEraseOther;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnDone;
            this.ClientSize = new System.Drawing.Size(330, 102);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblEraseCompleted);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.btnEraseOther);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = StringsResourccesFile.StringsResourccesFile.IDS_ERASE_COMPLETED_1;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringsResourccesFile.StringsResourccesFile.IDS_ERASE_COMPLETED_1;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        private Button btnEraseOther;
        private Button btnDone;
        private Label lblEraseCompleted;
        private PictureBox pictureBox1;
        private System.ComponentModel.IContainer components = null;
    }
}

namespace CYREVIA.Finger.Collector
{
    partial class UserFingerReader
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.readerTraining1 = new CYREVIA.Finger.FingerReader.Reader();
            this.SuspendLayout();
            // 
            // readerTraining1
            // 
            this.readerTraining1.Location = new System.Drawing.Point(8, 8);
            this.readerTraining1.Name = "readerTraining1";
            this.readerTraining1.ResultReadFinger = false;
            this.readerTraining1.Size = new System.Drawing.Size(814, 550);
            this.readerTraining1.TabIndex = 0;
            this.readerTraining1.Load += new System.EventHandler(this.readerTraining1_Load);
            // 
            // UserFingerReader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(830, 562);
            this.Controls.Add(this.readerTraining1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "UserFingerReader";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cadastro de Finger - Treino";
            this.Load += new System.EventHandler(this.UserFingerReader_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private CYREVIA.Finger.FingerReader.Reader readerTraining1;
    }
}

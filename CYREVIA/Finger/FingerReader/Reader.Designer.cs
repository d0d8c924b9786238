namespace CYREVIA.Finger.FingerReader
{
    partial class Reader
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            StopThread();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabMain = new System.Windows.Forms.TabControl();
            this.tbpPractice = new System.Windows.Forms.TabPage();
            this.btnContinue = new System.Windows.Forms.Button();
            this.btnStart_Practice = new System.Windows.Forms.Button();
            this.btnStop_Practice = new System.Windows.Forms.Button();
            this.pnlBackground = new System.Windows.Forms.Panel();
            this.tlpFingers = new System.Windows.Forms.TableLayoutPanel();
            this.tbpCapture = new System.Windows.Forms.TabPage();
            this.btnStop_Capture = new System.Windows.Forms.Button();
            this.radioButton10 = new System.Windows.Forms.RadioButton();
            this.radioButton9 = new System.Windows.Forms.RadioButton();
            this.radioButton8 = new System.Windows.Forms.RadioButton();
            this.radioButton7 = new System.Windows.Forms.RadioButton();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.btnStart_Capture = new System.Windows.Forms.Button();
            this.txtHandler = new System.Windows.Forms.TextBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.ptbHands = new System.Windows.Forms.PictureBox();
            this.tabMain.SuspendLayout();
            this.tbpPractice.SuspendLayout();
            this.pnlBackground.SuspendLayout();
            this.tbpCapture.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ptbHands)).BeginInit();
            this.SuspendLayout();
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.tbpPractice);
            this.tabMain.Controls.Add(this.tbpCapture);
            this.tabMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabMain.Location = new System.Drawing.Point(0, 0);
            this.tabMain.Name = "tabMain";
            this.tabMain.SelectedIndex = 0;
            this.tabMain.Size = new System.Drawing.Size(814, 550);
            this.tabMain.TabIndex = 0;
            // 
            // tbpPractice
            // 
            this.tbpPractice.Controls.Add(this.btnContinue);
            this.tbpPractice.Controls.Add(this.btnStart_Practice);
            this.tbpPractice.Controls.Add(this.btnStop_Practice);
            this.tbpPractice.Controls.Add(this.pnlBackground);
            this.tbpPractice.Location = new System.Drawing.Point(4, 22);
            this.tbpPractice.Name = "tbpPractice";
            this.tbpPractice.Padding = new System.Windows.Forms.Padding(3);
            this.tbpPractice.Size = new System.Drawing.Size(806, 524);
            this.tbpPractice.TabIndex = 0;
            this.tbpPractice.Text = "Treino";
            this.tbpPractice.UseVisualStyleBackColor = true;
            // 
            // btnContinue
            // 
            this.btnContinue.Location = new System.Drawing.Point(148, 455);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new System.Drawing.Size(75, 23);
            this.btnContinue.TabIndex = 3;
            this.btnContinue.Text = "Continuar";
            this.btnContinue.UseVisualStyleBackColor = true;
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // btnStart_Practice
            // 
            this.btnStart_Practice.Location = new System.Drawing.Point(20, 455);
            this.btnStart_Practice.Name = "btnStart_Practice";
            this.btnStart_Practice.Size = new System.Drawing.Size(75, 23);
            this.btnStart_Practice.TabIndex = 1;
            this.btnStart_Practice.Text = "Iniciar";
            this.btnStart_Practice.UseVisualStyleBackColor = true;
            this.btnStart_Practice.Click += new System.EventHandler(this.btnStart_Practice_Click);
            // 
            // btnStop_Practice
            // 
            this.btnStop_Practice.Enabled = false;
            this.btnStop_Practice.Location = new System.Drawing.Point(148, 455);
            this.btnStop_Practice.Name = "btnStop_Practice";
            this.btnStop_Practice.Size = new System.Drawing.Size(75, 23);
            this.btnStop_Practice.TabIndex = 2;
            this.btnStop_Practice.Text = "Parar";
            this.btnStop_Practice.UseVisualStyleBackColor = true;
            this.btnStop_Practice.Click += new System.EventHandler(this.btnStop_Practice_Click);
            // 
            // pnlBackground
            // 
            this.pnlBackground.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBackground.AutoScroll = true;
            this.pnlBackground.Controls.Add(this.tlpFingers);
            this.pnlBackground.Location = new System.Drawing.Point(0, 0);
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Size = new System.Drawing.Size(813, 441);
            this.pnlBackground.TabIndex = 1;
            // 
            // tlpFingers
            // 
            this.tlpFingers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpFingers.AutoSize = true;
            this.tlpFingers.ColumnCount = 5;
            this.tlpFingers.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpFingers.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpFingers.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpFingers.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpFingers.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpFingers.Location = new System.Drawing.Point(7, 6);
            this.tlpFingers.Name = "tlpFingers";
            this.tlpFingers.RowCount = 1;
            this.tlpFingers.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpFingers.Size = new System.Drawing.Size(800, 214);
            this.tlpFingers.TabIndex = 0;
            // 
            // tbpCapture
            // 
            this.tbpCapture.Controls.Add(this.btnStop_Capture);
            this.tbpCapture.Controls.Add(this.radioButton10);
            this.tbpCapture.Controls.Add(this.radioButton9);
            this.tbpCapture.Controls.Add(this.radioButton8);
            this.tbpCapture.Controls.Add(this.radioButton7);
            this.tbpCapture.Controls.Add(this.radioButton6);
            this.tbpCapture.Controls.Add(this.radioButton4);
            this.tbpCapture.Controls.Add(this.radioButton3);
            this.tbpCapture.Controls.Add(this.radioButton5);
            this.tbpCapture.Controls.Add(this.radioButton2);
            this.tbpCapture.Controls.Add(this.radioButton1);
            this.tbpCapture.Controls.Add(this.btnStart_Capture);
            this.tbpCapture.Controls.Add(this.ptbHands);
            this.tbpCapture.Location = new System.Drawing.Point(4, 22);
            this.tbpCapture.Name = "tbpCapture";
            this.tbpCapture.Padding = new System.Windows.Forms.Padding(3);
            this.tbpCapture.Size = new System.Drawing.Size(806, 524);
            this.tbpCapture.TabIndex = 1;
            this.tbpCapture.Text = "Captura";
            this.tbpCapture.UseVisualStyleBackColor = true;
            // 
            // btnStop_Capture
            // 
            this.btnStop_Capture.Enabled = false;
            this.btnStop_Capture.Location = new System.Drawing.Point(148, 455);
            this.btnStop_Capture.Name = "btnStop_Capture";
            this.btnStop_Capture.Size = new System.Drawing.Size(75, 23);
            this.btnStop_Capture.TabIndex = 13;
            this.btnStop_Capture.Text = "Parar";
            this.btnStop_Capture.UseVisualStyleBackColor = true;
            this.btnStop_Capture.Click += new System.EventHandler(this.btnStop_Capture_Click);
            // 
            // radioButton10
            // 
            this.radioButton10.AutoSize = true;
            this.radioButton10.BackColor = System.Drawing.Color.White;
            this.radioButton10.Location = new System.Drawing.Point(734, 91);
            this.radioButton10.Name = "radioButton10";
            this.radioButton10.Size = new System.Drawing.Size(31, 17);
            this.radioButton10.TabIndex = 6;
            this.radioButton10.TabStop = true;
            this.radioButton10.Tag = "5";
            this.radioButton10.Text = "5";
            this.radioButton10.UseVisualStyleBackColor = false;
            this.radioButton10.Visible = false;
            // 
            // radioButton9
            // 
            this.radioButton9.AutoSize = true;
            this.radioButton9.BackColor = System.Drawing.Color.White;
            this.radioButton9.Location = new System.Drawing.Point(703, 31);
            this.radioButton9.Name = "radioButton9";
            this.radioButton9.Size = new System.Drawing.Size(31, 17);
            this.radioButton9.TabIndex = 9;
            this.radioButton9.TabStop = true;
            this.radioButton9.Tag = "4";
            this.radioButton9.Text = "4";
            this.radioButton9.UseVisualStyleBackColor = false;
            this.radioButton9.Visible = false;
            // 
            // radioButton8
            // 
            this.radioButton8.AutoSize = true;
            this.radioButton8.BackColor = System.Drawing.Color.White;
            this.radioButton8.Location = new System.Drawing.Point(649, 14);
            this.radioButton8.Name = "radioButton8";
            this.radioButton8.Size = new System.Drawing.Size(31, 17);
            this.radioButton8.TabIndex = 8;
            this.radioButton8.TabStop = true;
            this.radioButton8.Tag = "3";
            this.radioButton8.Text = "3";
            this.radioButton8.UseVisualStyleBackColor = false;
            this.radioButton8.Visible = false;
            // 
            // radioButton7
            // 
            this.radioButton7.AutoSize = true;
            this.radioButton7.BackColor = System.Drawing.Color.White;
            this.radioButton7.Location = new System.Drawing.Point(560, 27);
            this.radioButton7.Name = "radioButton7";
            this.radioButton7.Size = new System.Drawing.Size(31, 17);
            this.radioButton7.TabIndex = 10;
            this.radioButton7.TabStop = true;
            this.radioButton7.Tag = "2";
            this.radioButton7.Text = "2";
            this.radioButton7.UseVisualStyleBackColor = false;
            this.radioButton7.Visible = false;
            // 
            // radioButton6
            // 
            this.radioButton6.AutoSize = true;
            this.radioButton6.BackColor = System.Drawing.Color.White;
            this.radioButton6.Location = new System.Drawing.Point(415, 165);
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.Size = new System.Drawing.Size(31, 17);
            this.radioButton6.TabIndex = 12;
            this.radioButton6.TabStop = true;
            this.radioButton6.Tag = "1";
            this.radioButton6.Text = "1";
            this.radioButton6.UseVisualStyleBackColor = false;
            this.radioButton6.Visible = false;
            // 
            // radioButton4
            // 
            this.radioButton4.AutoSize = true;
            this.radioButton4.BackColor = System.Drawing.Color.White;
            this.radioButton4.Location = new System.Drawing.Point(11, 91);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(31, 17);
            this.radioButton4.TabIndex = 11;
            this.radioButton4.TabStop = true;
            this.radioButton4.Tag = "10";
            this.radioButton4.Text = "5";
            this.radioButton4.UseVisualStyleBackColor = false;
            this.radioButton4.Visible = false;
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.BackColor = System.Drawing.Color.White;
            this.radioButton3.Location = new System.Drawing.Point(36, 30);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(31, 17);
            this.radioButton3.TabIndex = 4;
            this.radioButton3.TabStop = true;
            this.radioButton3.Tag = "9";
            this.radioButton3.Text = "4";
            this.radioButton3.UseVisualStyleBackColor = false;
            this.radioButton3.Visible = false;
            // 
            // radioButton5
            // 
            this.radioButton5.AutoSize = true;
            this.radioButton5.BackColor = System.Drawing.Color.White;
            this.radioButton5.Location = new System.Drawing.Point(328, 167);
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.Size = new System.Drawing.Size(31, 17);
            this.radioButton5.TabIndex = 3;
            this.radioButton5.TabStop = true;
            this.radioButton5.Tag = "6";
            this.radioButton5.Text = "1";
            this.radioButton5.UseVisualStyleBackColor = false;
            this.radioButton5.Visible = false;
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.BackColor = System.Drawing.Color.White;
            this.radioButton2.Location = new System.Drawing.Point(90, 11);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(31, 17);
            this.radioButton2.TabIndex = 5;
            this.radioButton2.TabStop = true;
            this.radioButton2.Tag = "8";
            this.radioButton2.Text = "3";
            this.radioButton2.UseVisualStyleBackColor = false;
            this.radioButton2.Visible = false;
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.BackColor = System.Drawing.Color.White;
            this.radioButton1.Location = new System.Drawing.Point(180, 26);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(31, 17);
            this.radioButton1.TabIndex = 7;
            this.radioButton1.TabStop = true;
            this.radioButton1.Tag = "7";
            this.radioButton1.Text = "2";
            this.radioButton1.UseVisualStyleBackColor = false;
            this.radioButton1.Visible = false;
            // 
            // btnStart_Capture
            // 
            this.btnStart_Capture.Enabled = false;
            this.btnStart_Capture.Location = new System.Drawing.Point(20, 455);
            this.btnStart_Capture.Name = "btnStart_Capture";
            this.btnStart_Capture.Size = new System.Drawing.Size(75, 23);
            this.btnStart_Capture.TabIndex = 1;
            this.btnStart_Capture.Text = "Iniciar";
            this.btnStart_Capture.UseVisualStyleBackColor = true;
            this.btnStart_Capture.Click += new System.EventHandler(this.btnStart_Capture_Click);
            // 
            // txtHandler
            // 
            this.txtHandler.Location = new System.Drawing.Point(246, 515);
            this.txtHandler.Name = "txtHandler";
            this.txtHandler.Size = new System.Drawing.Size(328, 20);
            this.txtHandler.TabIndex = 1;
            this.txtHandler.TabStop = false;
            this.txtHandler.Visible = false;
            this.txtHandler.TextChanged += new System.EventHandler(this.txtHandler_TextChanged);
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.Location = new System.Drawing.Point(15, 513);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(0, 19);
            this.lblInfo.TabIndex = 3;
            // 
            // ptbHands
            // 
            this.ptbHands.Image = global::CYREVIA.Finger.FingerReader.Properties.Resources.hands;
            this.ptbHands.Location = new System.Drawing.Point(6, 3);
            this.ptbHands.Name = "ptbHands";
            this.ptbHands.Size = new System.Drawing.Size(792, 400);
            this.ptbHands.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.ptbHands.TabIndex = 2;
            this.ptbHands.TabStop = false;
            this.ptbHands.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ptbHands_MouseDown);
            this.ptbHands.Paint += new System.Windows.Forms.PaintEventHandler(this.ptbHands_Paint);
            // 
            // Reader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.txtHandler);
            this.Controls.Add(this.tabMain);
            this.Name = "Reader";
            this.Size = new System.Drawing.Size(814, 550);
            this.Load += new System.EventHandler(this.Reader_Load);
            this.tabMain.ResumeLayout(false);
            this.tbpPractice.ResumeLayout(false);
            this.pnlBackground.ResumeLayout(false);
            this.pnlBackground.PerformLayout();
            this.tbpCapture.ResumeLayout(false);
            this.tbpCapture.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ptbHands)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TabControl tabMain;
        private System.Windows.Forms.TabPage tbpPractice;
        private System.Windows.Forms.TabPage tbpCapture;
        private System.Windows.Forms.TableLayoutPanel tlpFingers;
        private System.Windows.Forms.Button btnStop_Practice;
        private System.Windows.Forms.Button btnStart_Practice;
        private System.Windows.Forms.TextBox txtHandler;
        private System.Windows.Forms.Panel pnlBackground;
        private System.Windows.Forms.Button btnStart_Capture;
        private System.Windows.Forms.RadioButton radioButton10;
        private System.Windows.Forms.RadioButton radioButton9;
        private System.Windows.Forms.RadioButton radioButton8;
        private System.Windows.Forms.RadioButton radioButton7;
        private System.Windows.Forms.RadioButton radioButton6;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton5;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.PictureBox ptbHands;
        private System.Windows.Forms.Button btnStop_Capture;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Button btnContinue;
    }
}

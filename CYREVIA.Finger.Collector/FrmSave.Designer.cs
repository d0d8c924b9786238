namespace CYREVIA.Finger.Collector
{
    partial class FrmSave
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
            this.lblUser = new System.Windows.Forms.Label();
            this.lblFinger = new System.Windows.Forms.Label();
            this.cbFinger = new System.Windows.Forms.ComboBox();
            this.rbDireita = new System.Windows.Forms.RadioButton();
            this.rbEsquerda = new System.Windows.Forms.RadioButton();
            this.btnSave = new System.Windows.Forms.Button();
            this.lbErro = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblUser
            // 
            this.lblUser.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUser.Location = new System.Drawing.Point(12, 9);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(360, 22);
            this.lblUser.TabIndex = 0;
            // 
            // lblFinger
            // 
            this.lblFinger.AutoSize = true;
            this.lblFinger.Location = new System.Drawing.Point(12, 42);
            this.lblFinger.Name = "lblFinger";
            this.lblFinger.Size = new System.Drawing.Size(30, 13);
            this.lblFinger.TabIndex = 1;
            this.lblFinger.Text = "Dedo";
            // 
            // cbFinger
            // 
            this.cbFinger.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFinger.Location = new System.Drawing.Point(60, 39);
            this.cbFinger.Name = "cbFinger";
            this.cbFinger.Size = new System.Drawing.Size(121, 21);
            this.cbFinger.TabIndex = 2;
            // 
            // rbDireita
            // 
            this.rbDireita.AutoSize = true;
            this.rbDireita.Checked = true;
            this.rbDireita.Location = new System.Drawing.Point(200, 40);
            this.rbDireita.Name = "rbDireita";
            this.rbDireita.Size = new System.Drawing.Size(55, 17);
            this.rbDireita.TabIndex = 3;
            this.rbDireita.TabStop = true;
            this.rbDireita.Text = "Direita";
            this.rbDireita.UseVisualStyleBackColor = true;
            // 
            // rbEsquerda
            // 
            this.rbEsquerda.AutoSize = true;
            this.rbEsquerda.Location = new System.Drawing.Point(270, 40);
            this.rbEsquerda.Name = "rbEsquerda";
            this.rbEsquerda.Size = new System.Drawing.Size(70, 17);
            this.rbEsquerda.TabIndex = 4;
            this.rbEsquerda.Text = "Esquerda";
            this.rbEsquerda.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(277, 72);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(95, 23);
            this.btnSave.TabIndex = 5;
            this.btnSave.Text = "Salvar";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lbErro
            // 
            this.lbErro.AutoSize = true;
            this.lbErro.ForeColor = System.Drawing.Color.Red;
            this.lbErro.Location = new System.Drawing.Point(12, 77);
            this.lbErro.Name = "lbErro";
            this.lbErro.Size = new System.Drawing.Size(0, 13);
            this.lbErro.TabIndex = 6;
            this.lbErro.Visible = false;
            // 
            // FrmSave
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 107);
            this.Controls.Add(this.lbErro);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.rbEsquerda);
            this.Controls.Add(this.rbDireita);
            this.Controls.Add(this.cbFinger);
            this.Controls.Add(this.lblFinger);
            this.Controls.Add(this.lblUser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSave";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Cadastro de Finger - Salvar";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.Label lblFinger;
        private System.Windows.Forms.ComboBox cbFinger;
        private System.Windows.Forms.RadioButton rbDireita;
        private System.Windows.Forms.RadioButton rbEsquerda;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Label lbErro;
    }
}

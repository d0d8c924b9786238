namespace CYREVIA.Finger.Collector
{
    partial class UserSearch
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
	            this.btnSearch = new System.Windows.Forms.Button();
	            this.txtName = new System.Windows.Forms.TextBox();
	            this.mnuUserSearch = new System.Windows.Forms.MenuStrip();
	            this.aplicativoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
	            this.sairToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
	            this.btnWriteFinger = new System.Windows.Forms.Button();
	            this.lblinfo = new System.Windows.Forms.Label();
	            this.lblStatus = new System.Windows.Forms.Label();
	            this.btnReadFinger = new System.Windows.Forms.Button();
	            this.btnTreinarFinger = new System.Windows.Forms.Button();
	            this.dgrData = new System.Windows.Forms.DataGridView();
	            this.clmID = new System.Windows.Forms.DataGridViewTextBoxColumn();
	            this.clmName = new System.Windows.Forms.DataGridViewTextBoxColumn();
	            this.clmBirthDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
	            this.clmNameMother = new System.Windows.Forms.DataGridViewTextBoxColumn();
	            this.rbPesqNome = new System.Windows.Forms.RadioButton();
	            this.rbPesqID = new System.Windows.Forms.RadioButton();
	            this.lbErro = new System.Windows.Forms.Label();
	            this.mnuUserSearch.SuspendLayout();
	            ((System.ComponentModel.ISupportInitialize)(this.dgrData)).BeginInit();
	            this.SuspendLayout();
            // 
            // btnSearch
            // 
            this.btnSearch.Enabled = false;
            this.btnSearch.Location = new System.Drawing.Point(375, 61);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(95, 23);
            this.btnSearch.TabIndex = 5;
            this.btnSearch.Text = "Pesquisar";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(12, 62);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(356, 20);
            this.txtName.TabIndex = 3;
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // mnuUserSearch
            // 
            this.mnuUserSearch.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aplicativoToolStripMenuItem});
            this.mnuUserSearch.Location = new System.Drawing.Point(0, 0);
            this.mnuUserSearch.Name = "mnuUserSearch";
            this.mnuUserSearch.Size = new System.Drawing.Size(934, 24);
            this.mnuUserSearch.TabIndex = 6;
            this.mnuUserSearch.Text = "menuStrip1";
            // 
            // aplicativoToolStripMenuItem
            // 
            this.aplicativoToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sairToolStripMenuItem});
            this.aplicativoToolStripMenuItem.Name = "aplicativoToolStripMenuItem";
            this.aplicativoToolStripMenuItem.Size = new System.Drawing.Size(65, 20);
            this.aplicativoToolStripMenuItem.Text = "Aplicativo";
            // 
            // sairToolStripMenuItem
            // 
            this.sairToolStripMenuItem.Name = "sairToolStripMenuItem";
            this.sairToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.sairToolStripMenuItem.Text = "Sair";
            this.sairToolStripMenuItem.Click += new System.EventHandler(this.sairToolStripMenuItem_Click);
            // 
            // btnWriteFinger
            // 
            this.btnWriteFinger.Location = new System.Drawing.Point(577, 61);
            this.btnWriteFinger.Name = "btnWriteFinger";
            this.btnWriteFinger.Size = new System.Drawing.Size(95, 23);
            this.btnWriteFinger.TabIndex = 8;
            this.btnWriteFinger.Text = "Cadastrar Finger";
            this.btnWriteFinger.UseVisualStyleBackColor = true;
            this.btnWriteFinger.Click += new System.EventHandler(this.btnWriteFinger_Click);
            // 
            // lblinfo
            // 
            this.lblinfo.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblinfo.Location = new System.Drawing.Point(690, 69);
            this.lblinfo.Name = "lblinfo";
            this.lblinfo.Size = new System.Drawing.Size(229, 22);
            this.lblinfo.TabIndex = 10;
            this.lblinfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblinfo.Click += new System.EventHandler(this.lblinfo_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Location = new System.Drawing.Point(690, 47);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(164, 22);
            this.lblStatus.TabIndex = 9;
            this.lblStatus.Text = "Selecione Usuário";
            // 
            // btnReadFinger
            // 
            this.btnReadFinger.Location = new System.Drawing.Point(476, 60);
            this.btnReadFinger.Name = "btnReadFinger";
            this.btnReadFinger.Size = new System.Drawing.Size(95, 23);
            this.btnReadFinger.TabIndex = 11;
            this.btnReadFinger.Text = "Testar Finger";
            this.btnReadFinger.UseVisualStyleBackColor = true;
            this.btnReadFinger.Visible = false;
            this.btnReadFinger.Click += new System.EventHandler(this.btnReadFinger_Click);
            // 
            // btnTreinarFinger
            // 
            this.btnTreinarFinger.Location = new System.Drawing.Point(476, 61);
            this.btnTreinarFinger.Name = "btnTreinarFinger";
            this.btnTreinarFinger.Size = new System.Drawing.Size(95, 23);
            this.btnTreinarFinger.TabIndex = 12;
            this.btnTreinarFinger.Text = "Treinar Finger";
            this.btnTreinarFinger.UseVisualStyleBackColor = true;
            this.btnTreinarFinger.Click += new System.EventHandler(this.btnTreinarFinger_Click);
            // 
            // dgrData
            // 
            this.dgrData.AllowUserToAddRows = false;
            this.dgrData.AllowUserToDeleteRows = false;
            this.dgrData.AllowUserToResizeColumns = false;
            this.dgrData.AllowUserToResizeRows = false;
            this.dgrData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgrData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmID,
            this.clmName,
            this.clmBirthDate,
            this.clmNameMother});
            this.dgrData.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgrData.Location = new System.Drawing.Point(12, 109);
            this.dgrData.MultiSelect = false;
            this.dgrData.Name = "dgrData";
            this.dgrData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgrData.Size = new System.Drawing.Size(907, 423);
            this.dgrData.TabIndex = 13;
            this.dgrData.SelectionChanged += new System.EventHandler(this.dgrData_SelectionChanged);
            // 
            // clmID
            // 
            this.clmID.DataPropertyName = "usr_id";
            this.clmID.HeaderText = "Código";
            this.clmID.Name = "clmID";
            this.clmID.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // clmName
            // 
            this.clmName.DataPropertyName = "usr_name";
            this.clmName.HeaderText = "Nome";
            this.clmName.Name = "clmName";
            this.clmName.Width = 340;
            // 
            // clmBirthDate
            // 
            this.clmBirthDate.DataPropertyName = "usr_birthdate";
            this.clmBirthDate.HeaderText = "Dt. Nascimento";
            this.clmBirthDate.Name = "clmBirthDate";
            this.clmBirthDate.Width = 150;
            // 
            // clmNameMother
            // 
            this.clmNameMother.DataPropertyName = "usr_namemother";
            this.clmNameMother.HeaderText = "Nome da Mãe";
            this.clmNameMother.Name = "clmNameMother";
            this.clmNameMother.Width = 340;
            // 
            // rbPesqNome
            // 
            this.rbPesqNome.AutoSize = true;
            this.rbPesqNome.Checked = true;
            this.rbPesqNome.Location = new System.Drawing.Point(12, 39);
            this.rbPesqNome.Name = "rbPesqNome";
            this.rbPesqNome.Size = new System.Drawing.Size(107, 17);
            this.rbPesqNome.TabIndex = 14;
            this.rbPesqNome.TabStop = true;
            this.rbPesqNome.Text = "Nome do Usuário";
            this.rbPesqNome.UseVisualStyleBackColor = true;
            // 
            // rbPesqID
            // 
            this.rbPesqID.AutoSize = true;
            this.rbPesqID.Location = new System.Drawing.Point(125, 39);
            this.rbPesqID.Name = "rbPesqID";
            this.rbPesqID.Size = new System.Drawing.Size(112, 17);
            this.rbPesqID.TabIndex = 15;
            this.rbPesqID.Text = "Código do Usuário";
            this.rbPesqID.UseVisualStyleBackColor = true;
            // 
            // lbErro
            // 
            this.lbErro.AutoSize = true;
	            this.lbErro.BackColor = System.Drawing.SystemColors.Control;
	            this.lbErro.ForeColor = System.Drawing.Color.Red;
	            this.lbErro.Location = new System.Drawing.Point(13, 89);
	            this.lbErro.Name = "lbErro";
	            this.lbErro.Size = new System.Drawing.Size(110, 13);
	            this.lbErro.TabIndex = 16;
	            this.lbErro.Text = "Errooooooooooooooo";
	            this.lbErro.Visible = false;
            // 
            // UserSearch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(934, 544);
            this.Controls.Add(this.lbErro);
            this.Controls.Add(this.rbPesqID);
            this.Controls.Add(this.rbPesqNome);
            this.Controls.Add(this.dgrData);
            this.Controls.Add(this.lblinfo);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnWriteFinger);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.mnuUserSearch);
            this.Controls.Add(this.btnTreinarFinger);
            this.Controls.Add(this.btnReadFinger);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.mnuUserSearch;
            this.MaximizeBox = false;
            this.Name = "UserSearch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cadastro de Finger - Consulta de usuário";
            this.Load += new System.EventHandler(this.UserSearch_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.UserSearch_FormClosed);
            this.mnuUserSearch.ResumeLayout(false);
            this.mnuUserSearch.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgrData)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.MenuStrip mnuUserSearch;
        private System.Windows.Forms.ToolStripMenuItem aplicativoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sairToolStripMenuItem;
        private System.Windows.Forms.Button btnWriteFinger;
        private System.Windows.Forms.Label lblinfo;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnReadFinger;
        private System.Windows.Forms.Button btnTreinarFinger;
        private System.Windows.Forms.DataGridView dgrData;
        private System.Windows.Forms.RadioButton rbPesqNome;
        private System.Windows.Forms.RadioButton rbPesqID;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmID;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmName;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmBirthDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmNameMother;
        private System.Windows.Forms.Label lbErro;
    }
}

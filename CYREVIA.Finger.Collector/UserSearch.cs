/*
 * Lets an operator find a user, train on the reader, and register a fingerprint through the shared
 * web-service connection. Searches bind Userlist results to the grid. Each selection change loads
 * that user's stored prints into UserID, ToMatchData, ToMatchFinger and the status labels.
 * Training opens UserFingerReader, and success leads to FrmSave. A captured template is saved
 * under UserID, and then the selection handler runs again to refresh the state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Mercury.WsCommon;
using CYREVIA.Finger.FingerReader;


namespace CYREVIA.Finger.Collector
{
    public partial class UserSearch : Form
    {

        /// <summary>
        /// Set from column 0 of the current row by dgrData_SelectionChanged. SaveData relies on it,
        /// so a save needs that handler to have run for the selected row.
        /// </summary>
        public int UserID;
        public byte[] ToMatchData;
        /// <summary>
        /// The stored finger number, plus 5 for the left hand. For example, USRF_ID 2 with hand "L"
        /// gives 7, while any other hand value keeps 2.
        /// </summary>
        public int ToMatchFinger;


        public UserSearch()
        {
            InitializeComponent();
        }

        private void UserSearch_Load(object sender, EventArgs e)
        {
            // Setting "A" raises TextChanged, which enables search, and the direct call then
            // searches by name (the default radio) to fill the grid. Clearing the text afterwards
            // disables search again.
            this.txtName.Text = "A";
            btnSearch_Click(null, null);
            this.txtName.Text = "";
            this.txtName.Focus();
            this.btnWriteFinger.Enabled = false;
        }

        private void sairToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {

            lbErro.Visible = false;
            // Names are sent uppercased. Both branches enable training only when the service
            // returned at least one row.
            if (rbPesqNome.Checked)
            {
                UserDefine User = new UserDefine();
                User.Name = (txtName.Text).ToUpper();
                List<Userlist> List = Program.gConnectionWSR.GetUserList(User);
                DataTable dt = Converts.ConvertTo<Userlist>(List);
                if (dt.Rows.Count > 0)
                    btnTreinarFinger.Enabled = true;
                else
                    btnTreinarFinger.Enabled = false;
                this.dgrData.DataSource = dt;
            }
            else
            {
                Decimal SearchNumber;

                try
                {
                    // The decimal parse rejects non-numeric text, and the Int32 conversion then
                    // rejects values like "12.5" (FormatException) or "99999999999"
                    // (OverflowException). Both land in the catch, and the grid keeps its previous
                    // rows.
                    SearchNumber = Convert.ToDecimal(txtName.Text);
                    UserDefine User = new UserDefine();
                    User.Id = Convert.ToInt32(txtName.Text);
                    List<Userlist> List = Program.gConnectionWSR.GetUserList(User);
                    DataTable dt = Converts.ConvertTo<Userlist>(List);
                    if (dt.Rows.Count > 0)
                        btnTreinarFinger.Enabled = true;
                    else
                        btnTreinarFinger.Enabled = false;
                    this.dgrData.DataSource = dt;
                }
                catch (System.Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    lbErro.Text = "Pesquisa por Código de Usuário deve conter somente Números";
                    lbErro.Visible = true;
                    return;
                }

            }
        }


        private void btnWriteFinger_Click(object sender, EventArgs e)
        {
            CadastrarFinger();
        }

        private void CadastrarFinger()
        {

            using (var frmSave = new FrmSave())
            {
                // Takes the name from column 1 and the id from column 0 of the first selected row,
                // which throws if no row is selected.
                frmSave.SetUserName(dgrData.SelectedRows[0].Cells[1].Value.ToString(), Convert.ToDecimal(dgrData.SelectedRows[0].Cells[0].Value));
                frmSave.ShowDialog(this);

                // A null CapturedData means the dialog closed without a capture, so nothing is
                // saved.
                if (frmSave.CapturedData != null)
                {

                    SaveData(frmSave.CapturedData, frmSave.CapturedFinger, frmSave.CapturedHand);
                }
                frmSave.Dispose();
            }
        }


       

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            // Any non-empty text enables search; it is not trimmed, so a single space counts.
            btnSearch.Enabled = (txtName.Text.Length != 0);
        }



        #region "DataBase"

        /// <summary>
        /// Saves under UserID from the last selection, not from the row read in CadastrarFinger. It
        /// then re-runs the selection handler to reload the labels and match data and to disable
        /// registration again.
        /// </summary>
        private void SaveData(byte[] pFingerprint, int pFinger, string pHand)
        {
            SaveFingerAndToken _Finger = new SaveFingerAndToken();
            _Finger.USR_ID = UserID;
            _Finger.USRF_ID = pFinger;
            _Finger.USRFP_HAND = pHand;
            _Finger.USRFP_FINGERPRINT = pFingerprint;
            Program.gConnectionWSR.SaveData(_Finger);
            dgrData_SelectionChanged(null, null);
        }

        private void UpdatableData(int UsrId)
        {
           
        }


        #endregion  //DataBase




        private void btnReadFinger_Click(object sender, EventArgs e)
        {

            using (var frmSave = new FrmSave())
            {
                // Opens the capture dialog for the selected user but does not read CapturedData,
                // so nothing is saved from here.
                frmSave.SetUserName(dgrData.SelectedRows[0].Cells[1].Value.ToString(), Convert.ToDecimal(dgrData.SelectedRows[0].Cells[0].Value));
                frmSave.ShowDialog(this);
                frmSave.Dispose();
            }
        }


        private void btnTreinarFinger_Click(object sender, EventArgs e)
        {

            using (var uf = new UserFingerReader())
            {
                uf.ShowDialog(this);
                // Registration is enabled only when the reader reported success, and success goes
                // straight into CadastrarFinger. gNumberPractices is not set, so the Reader keeps
                // its default practice count.
                btnWriteFinger.Enabled = uf.ResultReadFinger;
                uf.Dispose();
            }
            if (btnWriteFinger.Enabled)
            {
                CadastrarFinger();
                
            }
        }


        private void lblinfo_Click(object sender, EventArgs e)
        {

        }

        private void UserSearch_FormClosed(object sender, FormClosedEventArgs e)
        {
            Application.Exit();
        }

        private void dgrData_SelectionChanged(object sender, EventArgs e)
        {
            // An empty grid or no current row disables both reader buttons before any service
            // call.
            if (dgrData.Rows.Count == 0)
            {
                btnReadFinger.Enabled = false;
                btnWriteFinger.Enabled = false;
                return;
            }
            if (dgrData.CurrentRow == null)
            {
                btnReadFinger.Enabled = false;
                btnWriteFinger.Enabled = false;
                return;
            }

            btnReadFinger.Enabled = true;
            btnWriteFinger.Enabled = false;
            UserID = Convert.ToInt32(dgrData[0, dgrData.CurrentRow.Index].Value);
            // Every selection change makes a web-service request for that user's prints.
            RequestFingers Request = Program.gConnectionWSR.GetFingerPrint(UserID);
            DataTable dt = Converts.ConvertTo<Fingers>(Request.FingerList);

            if (dt.Rows.Count == 0)
            {
                lblStatus.Text = "Digital Nao Cadastrada";
                lblinfo.Text = "";
                return;
            }

            lblStatus.Text = "Digital Cadastrada";
            // Only the first returned print is considered.
            byte[] Fingerprint = (byte[])dt.Rows[0]["USRFP_FINGERPRINT"];
            // Templates longer than 192 bytes are labelled as old and are not kept for matching.
            if (Fingerprint.Length > 192)
            {
                lblinfo.Text = "Digital Antiga";
                ToMatchData = null;
                return;
            }

            ToMatchData = Fingerprint;
            ToMatchFinger = Convert.ToInt32(dt.Rows[0]["USRF_ID"].ToString());
            string Hand = dt.Rows[0]["USRFP_HAND"].ToString();
            // The comparison is case-sensitive, so only exactly "L" counts as the left hand.
            if (Hand == "L")
            {
                lblinfo.Text = "Mão Esquerda";
                ToMatchFinger += 5;
            }
            else
            {
                lblinfo.Text = "Mão Direita";
            }
        }

        /// <summary>
        /// Pairs display text with an integer value. ToString returns Text, which is what list
        /// controls show for an item.
        /// </summary>
        public class ListItem
        {
            public int Value;
            public string Text;

            public ListItem(string text, int value)
            {
                Value = value;
                Text = text;
            }

            public override string ToString()
            {
                return Text;
            }
        }
    }
}

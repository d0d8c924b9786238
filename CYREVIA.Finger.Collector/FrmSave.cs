/*
 * Dialog that attaches a captured fingerprint to a person: Salvar reads the template file beside
 * the program, stores it with the chosen finger number and hand in public fields, and closes. When
 * that file is missing, the dialog stays open with an error, so the caller reads the fields after
 * the dialog has closed.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace CYREVIA.Finger.Collector
{
    public partial class FrmSave : Form
    {
        /// <summary>
        /// Stays null unless Salvar read the captured template.
        /// </summary>
        public byte[] CapturedData;
        /// <summary>
        /// Value of the chosen ListItem: 1 for Polegar through 5 for Mínimo.
        /// </summary>
        public int CapturedFinger;
        public string CapturedHand;

        public FrmSave()
        {
            InitializeComponent();
            cbFinger.Items.AddRange(new object[] {
                new UserSearch.ListItem("Polegar", 1),
                new UserSearch.ListItem("Indicador", 2),
                new UserSearch.ListItem("Médio", 3),
                new UserSearch.ListItem("Anelar", 4),
                new UserSearch.ListItem("Mínimo", 5)});
            // Polegar is selected up front and the list is a DropDownList, so SelectedItem is not
            // null when Salvar casts it.
            cbFinger.SelectedIndex = 0;
        }

        public void SetUserName(string pName, decimal pCode)
        {
            lblUser.Text = string.Format("{0} - {1}", pCode, pName);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Template written by the capture beside the program.
            string _FingerFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "finger.bin");
            if (!File.Exists(_FingerFile))
            {
                lbErro.Text = "Digital não capturada";
                lbErro.Visible = true;
                return;
            }

            CapturedData = File.ReadAllBytes(_FingerFile);
            CapturedFinger = ((UserSearch.ListItem)cbFinger.SelectedItem).Value;
            CapturedHand = rbDireita.Checked ? "R" : "L";
            this.Close();
        }
    }
}

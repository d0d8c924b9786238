/*
 * Login window: Entrar, or the Enter key as AcceptButton, checks the typed user and password
 * through the shared web-service connection, then either shows a red error or hides itself and
 * opens UserSearch.
 */
using System;
using System.Windows.Forms;

namespace CYREVIA.Finger.Collector
{
    public partial class CollectFingerOFFLineForm : Form
    {
        public CollectFingerOFFLineForm()
        {
            InitializeComponent();
        }

        private void btnEntrar_Click(object sender, EventArgs e)
        {
            lbErro.Visible = false;
            if (!Program.gConnectionWSR.Login(txtUser.Text, txtPassword.Text))
            {
                lbErro.Text = "Usuário ou Senha inválidos";
                lbErro.Visible = true;
                return;
            }

            // UserSearch ends the program when it closes.
            this.Hide();
            new UserSearch().Show();
        }
    }
}

/*
 * Drives the collector program's login, search, selection, registration and exit through its real
 * forms. The web connection is set to a logged-in one from the shared ServerFixture. Controls and
 * event handlers are named by string, so the tests depend on those private names staying the same.
 * Each test ends by disposing every open form and deleting the finger.bin capture file, so that
 * forms and files from one test do not carry into the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CYREVIA.Finger.Collector;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The program's own jobs through its forms, against the web service stand-in.
    /// </summary>
    [Collection("server")]
    public class CollectorTests : IDisposable
    {
        /// <summary>
        /// The fixture is shared through the "server" collection, so tests in that collection don't
        /// run in parallel against it.
        /// </summary>
        private readonly ServerFixture gServer;
        /// <summary>
        /// The registration test writes its template here, in the program's base directory, before
        /// the save dialog runs. Dispose deletes the file.
        /// </summary>
        private readonly string gFingerFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "finger.bin");

        public CollectorTests(ServerFixture pServer)
        {
            gServer = pServer;
            // The program keeps its web-service connection in a public static field on Program. It
            // is set by reflection before any form is built, so the forms created in each test get
            // the fixture's logged-in connection.
            typeof(UserSearch).Assembly.GetType("CYREVIA.Finger.Collector.Program").GetField("gConnectionWSR").SetValue(null, gServer.LoggedIn());
        }

        public void Dispose()
        {
            // ToList copies the collection first, because disposing a form removes it from
            // Application.OpenForms while the loop is walking it.
            foreach (Form _Form in Application.OpenForms.Cast<Form>().ToList()) _Form.Dispose();
            File.Delete(gFingerFile);
        }

        private UserSearch OpenSearch()
        {
            var _Search = new UserSearch();
            _Search.Show();
            Application.DoEvents();
            return _Search;
        }

        private static void Select(UserSearch pSearch, int pUserId)
        {
            var _Grid = Ui.Get<DataGridView>(pSearch, "dgrData");
            // First throws if no row's first cell holds the id, so asking for a user who is absent
            // fails the test at this point.
            var _Row = _Grid.Rows.Cast<DataGridViewRow>().First(r => Convert.ToInt32(r.Cells[0].Value) == pUserId);
            // The row is made current and selected in code, and then the SelectionChanged handler
            // is named so that the status labels follow that row.
            _Grid.CurrentCell = _Row.Cells[0];
            _Row.Selected = true;
            Ui.Call(pSearch, "dgrData_SelectionChanged", null, EventArgs.Empty);
        }

        private static string Status(UserSearch pSearch)
        {
            // Joins the two status labels with " / ", giving for example "Digital Cadastrada / Mão
            // Esquerda".
            return Ui.Get<Label>(pSearch, "lblStatus").Text + " / " + Ui.Get<Label>(pSearch, "lblinfo").Text;
        }

        [Fact]
        public void LoginOpensSearchOnlyWithTheRightPassword()
        {
            var _Login = new CollectFingerOFFLineForm();
            _Login.Show();
            Ui.Get<TextBox>(_Login, "txtUser").Text = "admin";
            Ui.Get<TextBox>(_Login, "txtPassword").Text = "errada";
            Ui.Click(_Login, "btnEntrar_Click");
            // A wrong password shows the error label and opens no search form. The right one hides
            // the login and opens exactly one.
            Assert.True(Ui.Get<Label>(_Login, "lbErro").Visible);
            Assert.Empty(Application.OpenForms.OfType<UserSearch>());

            Ui.Get<TextBox>(_Login, "txtPassword").Text = "1234";
            Ui.Click(_Login, "btnEntrar_Click");
            Assert.False(_Login.Visible);
            Assert.Single(Application.OpenForms.OfType<UserSearch>());
        }

        [Fact]
        public void SearchListsNamesByLetterAndRefusesLettersInACode()
        {
            var _Search = OpenSearch();
            var _Grid = Ui.Get<DataGridView>(_Search, "dgrData");
            // Straight after opening, the grid holds these three names in this order.
            Assert.Equal(new[] { "ANA MARIA SOUZA", "ANTONIO CARLOS LIMA", "ALICE FERREIRA" }, _Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value).ToArray());

            // In search by code, "104" finds a single user. "1a" is refused with the message
            // below, and the grid is not checked.
            Ui.Get<RadioButton>(_Search, "rbPesqID").Checked = true;
            Ui.Get<TextBox>(_Search, "txtName").Text = "104";
            Ui.Click(_Search, "btnSearch_Click");
            Assert.Equal(new object[] { "BRUNO COSTA" }, _Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value).ToArray());

            Ui.Get<TextBox>(_Search, "txtName").Text = "1a";
            Ui.Click(_Search, "btnSearch_Click");
            Assert.Equal("Pesquisa por Código de Usuário deve conter somente Números", Ui.Get<Label>(_Search, "lbErro").Text);
            Assert.True(Ui.Get<Label>(_Search, "lbErro").Visible);
        }

        [Fact]
        public void SelectionShowsTheFingerStatus()
        {
            var _Search = OpenSearch();
            Select(_Search, 102);
            Assert.Equal("Digital Cadastrada / Mão Esquerda", Status(_Search));
            // User 102 is registered with finger number 7 and reported as the left hand. User 103
            // has an old record, which leaves ToMatchData null.
            Assert.Equal(7, _Search.ToMatchFinger);
            Select(_Search, 103);
            Assert.Equal("Digital Cadastrada / Digital Antiga", Status(_Search));
            Assert.Null(_Search.ToMatchData);
            // User 101 has no record, so the second label is empty.
            Select(_Search, 101);
            Assert.Equal("Digital Nao Cadastrada / ", Status(_Search));

            string _Shown = null;
            // The read dialog is expected to show "code - name" for the user selected last, 101.
            Ui.OnModal(f => { _Shown = Ui.Get<Label>(f, "lblUser").Text; f.Close(); });
            Ui.Click(_Search, "btnReadFinger_Click");
            Assert.Equal("101 - ANA MARIA SOUZA", _Shown);
        }

        [Fact]
        public void RegisterSendsTheCapturedTemplateOnlyWhenSaved()
        {
            var _Search = OpenSearch();
            Select(_Search, 101);
            byte[] _Template = Enumerable.Range(0, 192).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(gFingerFile, _Template);

            // Closing the dialog without saving leaves the user unregistered.
            Ui.OnModal(f => f.Close());
            Ui.Click(_Search, "btnWriteFinger_Click");
            Assert.Equal("Digital Nao Cadastrada / ", Status(_Search));

            // Saving with list index 3 and the left hand registers the user. The status then shows
            // the left hand, ToMatchData holds the bytes of finger.bin, and the finger number is
            // expected as 4 + 5, which is 9.
            Ui.OnModal(f =>
            {
                Ui.Get<ComboBox>(f, "cbFinger").SelectedIndex = 3;
                Ui.Get<RadioButton>(f, "rbEsquerda").Checked = true;
                Ui.Click(f, "btnSave_Click");
            });
            Ui.Click(_Search, "btnWriteFinger_Click");
            Assert.Equal("Digital Cadastrada / Mão Esquerda", Status(_Search));
            Assert.Equal(_Template, _Search.ToMatchData);
            Assert.Equal(4 + 5, _Search.ToMatchFinger);
        }

        [Fact]
        public void SairAndClosingTheSearchEndTheProgram()
        {
            new CollectFingerOFFLineForm().Show();
            var _Search = OpenSearch();
            Ui.Click(_Search, "sairToolStripMenuItem_Click");
            // Sair closes every form, including the login opened first, so the open-form count
            // drops to zero.
            Ui.Until(() => Application.OpenForms.Count == 0, 5);

            new CollectFingerOFFLineForm().Show();
            // Closing the search form by itself also ends with no forms open.
            OpenSearch().Close();
            Ui.Until(() => Application.OpenForms.Count == 0, 5);
        }

        [Fact]
        public void SaveWithoutACaptureShowsAnError()
        {
            // FrmSave is used without any capture, so saving shows the error and leaves
            // CapturedData null.
            using (var _Save = new FrmSave())
            {
                _Save.SetUserName("ANA MARIA SOUZA", 101);
                _Save.Show();
                Ui.Click(_Save, "btnSave_Click");
                Assert.True(Ui.Get<Label>(_Save, "lbErro").Visible);
                Assert.Null(_Save.CapturedData);
            }
        }
    }
}

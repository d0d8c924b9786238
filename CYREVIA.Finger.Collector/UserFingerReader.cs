/*
 * Hosts a single Reader control in wizard mode. The caller sets gNumberPractices before showing
 * the dialog and reads ResultReadFinger after it closes.
 */
using System;
using System.Windows.Forms;

namespace CYREVIA.Finger.Collector
{
    public partial class UserFingerReader : Form
    {
        /// <summary>
        /// This is applied only in the Load handler, so it must be set before ShowDialog. A value
        /// of zero or less keeps the Reader's own Practices value.
        /// </summary>
        public int gNumberPractices = 0;

        public UserFingerReader()
        {
            InitializeComponent();
            readerTraining1.WizardMode = true;
        }

        public bool ResultReadFinger
        {
            get { return readerTraining1.ResultReadFinger; }
        }

        private void UserFingerReader_Load(object sender, EventArgs e)
        {
            if (gNumberPractices > 0)
            {
                readerTraining1.Practices = gNumberPractices;
            }

        }


        private void readerTraining1_Load(object sender, EventArgs e)
        {

        }
    }
}

using System;
using System.Windows.Forms;

namespace TestWizard {
    static class Program {
        /// <summary>
        /// Starts the wizard. The first argument is the desktop install folder, the second the
        /// samples folder.
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            WizardData wizData = new WizardData();
            wizData.sqlanyDir = args[0];
            wizData.sampDir = args[1];
            Application.EnableVisualStyles();
            Application.Run(new WizardForm(wizData));
        }
    }
}

/*
 * Shows one window for a deployment: a checkbox tree of features filled by MasterXML.FillTreeView,
 * text boxes for the destination folder and target name, a result label, and Install and Exit
 * buttons. Install copies the two text boxes and the tree's node collection into the WizardData
 * given to the constructor. It then runs MakeDSN, MakeINF and MakeINI in that order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace TestWizard {
    /// <summary>
    /// The wizard's one page: the deployable features, the destination folder and the target
    /// name, Install and Exit.
    /// </summary>
    internal class WizardForm : Form {
        private WizardData wizData;
        private TreeView treeView1 = new TreeView();
        private TextBox destDir = new TextBox();
        private TextBox targetName = new TextBox();
        private Label result = new Label();

        public WizardForm(WizardData wizData) {
            this.wizData = wizData;
            Text = strings.DW_DEST_TITLE;
            ClientSize = new System.Drawing.Size(500, 400);
            treeView1.CheckBoxes = true;
            treeView1.SetBounds(10, 10, 480, 220);
            // The list given for hidden features is a new ArrayList that no field keeps, so
            // whatever FillTreeView puts in it is dropped.
            MasterXML.FillTreeView(treeView1, new ArrayList(), wizData);
            Label destLabel = new Label();
            destLabel.Text = strings.DW_DEST_INSTDIR;
            destLabel.SetBounds(10, 243, 140, 20);
            destDir.SetBounds(160, 240, 330, 20);
            Label targetLabel = new Label();
            targetLabel.Text = "Target name";
            targetLabel.SetBounds(10, 273, 140, 20);
            targetName.SetBounds(160, 270, 330, 20);
            result.SetBounds(10, 300, 480, 50);
            Button install = new Button();
            install.Text = strings.DW_INSTALL;
            install.SetBounds(310, 360, 85, 28);
            install.Click += new EventHandler(Install);
            Button exit = new Button();
            exit.Text = strings.DW_EXIT;
            exit.SetBounds(405, 360, 85, 28);
            exit.Click += delegate { Close(); };
            Controls.AddRange(new Control[] { treeView1, destLabel, destDir, targetLabel, targetName, result, install, exit });
        }

        /// <summary>
        /// Writes the data source, the INF and the INI for the ticked features, and shows what
        /// MakeINI returns.
        /// </summary>
        private void Install(object sender, EventArgs e) {
            wizData.destDir = destDir.Text;
            wizData.targetName = targetName.Text;
            // The tree's own node collection is stored, not a snapshot, so MakeINF reads the ticks
            // as they stand when Install runs.
            wizData.visibleFeatures = treeView1.Nodes;
            makeCabFile.makeCabFile.MakeDSN(wizData);
            makeCabFile.makeCabFile.MakeINF(wizData);
            // Only MakeINI's return is shown. In the tests it is the manager path registered under
            // App Paths, a space, and the quoted INI path.
            result.Text = makeCabFile.makeCabFile.MakeINI(wizData);
        }
    }
}

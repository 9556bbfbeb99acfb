using System.Resources;
using System.Windows.Forms;

namespace TestWizard {
    /// <summary>
    /// What the wizard hands to MasterXML and makeCabFile: its resources and language, the
    /// folders, the target name and the feature tree.
    /// </summary>
    internal class WizardData {
        public ResourceManager res = strings.ResourceManager;
        public string lang = strings.DW_LANGID;
        public string destDir;
        public string targetName;
        /// <summary>The desktop install folder that [SQLANYDIR] stands for.</summary>
        public string sqlanyDir;
        /// <summary>The samples folder that [SAMPLESDIR] stands for.</summary>
        public string sampDir;
        public TreeNodeCollection visibleFeatures;
    }
}

using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using System.Xml;

namespace TestWizard {

  /// <summary>
  /// A helper class that encapsulates the 'master.xml' dependency table.
  /// </summary>
  internal class MasterXML {
        /// <summary>
        /// Fills the tree with the visible features of master.xml that are marked cedeploy, and
        /// collects the ids of hidden features into hidden. Clears the tree first, so it can be
        /// called again.
        /// </summary>
        public static void FillTreeView(TreeView treeView1, ArrayList hidden, WizardData wizData)
        {
            treeView1.Nodes.Clear();
            bool toplevel = false;                
            Stream masterxml=null;
            // Go through all the member's resources and search for XML files
            Assembly assembly = Assembly.GetExecutingAssembly();
            String [] names = assembly.GetManifestResourceNames();
            // If several resources end in master.xml, the last one listed is used.
            foreach (String n in names)
            {
                if (n.EndsWith("master.xml"))
                {
                    masterxml=assembly.GetManifestResourceStream(n);
                    if (masterxml == null)
                    {
                        MessageBox.Show("Error: can't find master.xml");
                        masterxml.Close();
                        masterxml=null;
                    }
                }
            }
            // Resolution of external entities and DTDs is turned off for the embedded document.
            XmlTextReader reader = new XmlTextReader(masterxml); 
            reader.XmlResolver = null;
            // Holds the most recent node at each XML depth. A feature nested 10 or more levels
            // deep would index past the end.
            TreeNode[] treenodes=new TreeNode[10];
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name=="feature")
                        {
                            // Features that are hidden or not cedeploy get no node, and clear the
                            // slot at their depth, so their children are shown as roots below.
                            treenodes[reader.Depth]=null;
                            if (reader.GetAttribute("hidden") != "true") 
                            {
                                if (reader.GetAttribute("cedeploy") != "true") 
                                {
                                    // no node for this feature
                                    toplevel=false;
                                } else {
                                    toplevel=true;
                                    // Display text is looked up by feature id in the resources and
                                    // falls back to the name attribute.
                                    String name=wizData.res.GetString(reader.GetAttribute("id"));
                                    // This could happen if someone adds a new feature and
                                    // does not update the resource DLL
                                    if (name == null) {
                                        name=reader.GetAttribute("name");
                                    }
                                    TreeNode tn=new TreeNode(name);
                                    // The node Name holds the feature id. AddFiles matches
                                    // master.xml ids against it.
                                    tn.Name=reader.GetAttribute("id");
                                    // A feature marked offByDefault starts ticked only when its
                                    // lang attribute matches the wizard language. All other
                                    // features start ticked.
                                    if (reader.GetAttribute("offByDefault")=="true")
                                    {
                                        if (reader.GetAttribute("lang") == wizData.lang)
                                        {
                                            tn.Checked=true;
                                        } else {
                                            tn.Checked=false;
                                        }
                                    } else {
                                        tn.Checked=true;
                                    }
                                    if (reader.GetAttribute("expand")=="true")
                                    {
                                        tn.Expand();
                                    }
                    
                                    treenodes[reader.Depth]=tn;
                                    // Depth 0 is the document element, so features at depth 1
                                    // become roots.
                                    if (reader.Depth == 1)
                                    {
                                        treeView1.Nodes.Add(tn);
                                        
                                    } else {
                                        TreeNode parent=treenodes[reader.Depth-1];
                                        // With no node recorded at the parent depth, the feature
                                        // is shown as a root instead of being dropped.
                                        if (parent != null)
                                        {
                                            parent.Nodes.Add(tn);
                                        }else {
                                            treeView1.Nodes.Add(tn);
                                        }
                                    }
                                }
                            } else {
                                // A hidden id is recorded even when the feature is not cedeploy.
                                hidden.Add(reader.GetAttribute("id"));
                                if (toplevel == true) {
                                    toplevel=false;
                                }
                            }
                        } 
                        break;
                    case XmlNodeType.Text:
                        Console.WriteLine(reader.Value);
                        break;
                    case XmlNodeType.Attribute:
                        break;
                    case XmlNodeType.EndElement:
                        break;
                }
            }
            reader.Close();
        }
      
        /// <summary>
        /// Returns a reader over the embedded master.xml positioned before the first node. The
        /// caller owns the reader and its stream. Resource selection and resolver settings match
        /// FillTreeView, so both walk the same document.
        /// </summary>
        public static XmlTextReader GetXmlTextReader() {
            Stream masterxml = null;
            // Go through all the member's resources and search for XML files
            Assembly assembly = Assembly.GetExecutingAssembly();
            String[] names = assembly.GetManifestResourceNames();
            foreach (String n in names) {
                if (n.EndsWith("master.xml")) {
                    masterxml = assembly.GetManifestResourceStream(n);
                    if (masterxml == null) {
                        MessageBox.Show("Error: can't find master.xml");
                        masterxml.Close();
                        masterxml = null;
                    }
                }
            }

            XmlTextReader reader = new XmlTextReader(masterxml);
            reader.XmlResolver = null;
            return reader;
        }
    }
        
    /// <summary>
    ///    A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // This class was auto-generated by the StronglyTypedResourceBuilder
    // class via a tool like ResGen or Visual Studio.
    // To add or remove a member, edit your .ResX file then rerun ResGen
    // with the /str option, or rebuild your VS project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class strings {
        
        /// <summary>
        /// Created on first use and kept for the life of the process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// When null, lookups use the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // "TestWizard.strings" must match the embedded resource's base name, or every
                    // lookup fails with a MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TestWizard.strings", typeof(strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Abort.
        /// </summary>
        internal static string DW_ABORT {
            get {
                // Returns null if the key is absent from both the culture's resources and the
                // neutral resources.
                return ResourceManager.GetString("DW_ABORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt; &amp;Back.
        /// </summary>
        internal static string DW_BACK {
            get {
                return ResourceManager.GetString("DW_BACK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Cancel.
        /// </summary>
        internal static string DW_CANCEL {
            get {
                return ResourceManager.GetString("DW_CANCEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SQL Anywhere 12 Installer will now exit. You may run it again at any time to complete the installation. Do you really wish to exit?.
        /// </summary>
        internal static string DW_CANCEL_MSG {
            get {
                return ResourceManager.GetString("DW_CANCEL_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change....
        /// </summary>
        internal static string DW_CHANGE {
            get {
                return ResourceManager.GetString("DW_CHANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The installer will install all required SQL Anywhere 12 files into the following folder. To install into a different folder, click the &quot;Change...&quot; button.
        /// </summary>
        internal static string DW_CHANGE_FOLDNAME {
            get {
                return ResourceManager.GetString("DW_CHANGE_FOLDNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Look in:.
        /// </summary>
        internal static string DW_CHANGE_LOOKIN {
            get {
                return ResourceManager.GetString("DW_CHANGE_LOOKIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter the name of the folder.
        /// </summary>
        internal static string DW_CHANGE_SUB {
            get {
                return ResourceManager.GetString("DW_CHANGE_SUB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change Folder.
        /// </summary>
        internal static string DW_CHANGE_TITLE {
            get {
                return ResourceManager.GetString("DW_CHANGE_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Destination Folder.
        /// </summary>
        internal static string DW_DEST_INSTDIR {
            get {
                return ResourceManager.GetString("DW_DEST_INSTDIR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click &quot;Next&quot; to install to this folder, or click &quot;Change...&quot; to install to a different folder.
        /// </summary>
        internal static string DW_DEST_SUB {
            get {
                return ResourceManager.GetString("DW_DEST_SUB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Installation Folder.
        /// </summary>
        internal static string DW_DEST_TITLE {
            get {
                return ResourceManager.GetString("DW_DEST_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E&amp;xit.
        /// </summary>
        internal static string DW_EXIT {
            get {
                return ResourceManager.GetString("DW_EXIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SQL Anywhere 12 Installer will now exit. You may run it again at any time to complete the installation. Do you really wish to exit?.
        /// </summary>
        internal static string DW_EXIT_MSG {
            get {
                return ResourceManager.GetString("DW_EXIT_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exiting SQL Anywhere 12 Installer.
        /// </summary>
        internal static string DW_EXIT_TITLE {
            get {
                return ResourceManager.GetString("DW_EXIT_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One or more files to be installed are in use and could not be updated. Close all open applications that use SQL Anywhere 12 and then click &quot;Retry&quot; to try again, or click &quot;Ignore&quot; to install SQL Anywhere 12 without updating the files that are in use..
        /// </summary>
        internal static string DW_FILESINUSE_MSG {
            get {
                return ResourceManager.GetString("DW_FILESINUSE_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Finish.
        /// </summary>
        internal static string DW_FINISH {
            get {
                return ResourceManager.GetString("DW_FINISH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Ignore.
        /// </summary>
        internal static string DW_IGNORE {
            get {
                return ResourceManager.GetString("DW_IGNORE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Install.
        /// </summary>
        internal static string DW_INSTALL {
            get {
                return ResourceManager.GetString("DW_INSTALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0c09.
        /// </summary>
        internal static string DW_LANGID {
            get {
                return ResourceManager.GetString("DW_LANGID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make New Folder.
        /// </summary>
        internal static string DW_NEWFOLDER {
            get {
                return ResourceManager.GetString("DW_NEWFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Next &gt;.
        /// </summary>
        internal static string DW_NEXT {
            get {
                return ResourceManager.GetString("DW_NEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;No.
        /// </summary>
        internal static string DW_NO {
            get {
                return ResourceManager.GetString("DW_NO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;OK.
        /// </summary>
        internal static string DW_OK {
            get {
                return ResourceManager.GetString("DW_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will take a few minutes....
        /// </summary>
        internal static string DW_PROGRESS_MSG {
            get {
                return ResourceManager.GetString("DW_PROGRESS_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SQL Anywhere 12 is being installed.
        /// </summary>
        internal static string DW_PROGRESS_SUB {
            get {
                return ResourceManager.GetString("DW_PROGRESS_SUB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installing.
        /// </summary>
        internal static string DW_PROGRESS_TITLE {
            get {
                return ResourceManager.GetString("DW_PROGRESS_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click &quot;Install&quot; to begin installing SQL Anywhere 12. If you want to review or change any of your installation
        ///settings, click &quot;Back&quot;. Click &quot;Cancel&quot; to exit SQL Anywhere 12 Installer..
        /// </summary>
        internal static string DW_READY_MSG {
            get {
                return ResourceManager.GetString("DW_READY_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ready to Install.
        /// </summary>
        internal static string DW_READY_SUB {
            get {
                return ResourceManager.GetString("DW_READY_SUB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ready to Install.
        /// </summary>
        internal static string DW_READY_TITLE {
            get {
                return ResourceManager.GetString("DW_READY_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Retry.
        /// </summary>
        internal static string DW_RETRY {
            get {
                return ResourceManager.GetString("DW_RETRY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Up One Level.
        /// </summary>
        internal static string DW_UPLEVEL {
            get {
                return ResourceManager.GetString("DW_UPLEVEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Welcome to the 12.0.1.3152 InstallShield Wizard for SQL Anywhere Server - Personal Edition.  .
        /// </summary>
        internal static string DW_WELCOME_MSG {
            get {
                return ResourceManager.GetString("DW_WELCOME_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WARNING: This program is protected by copyright law and international treaties..
        /// </summary>
        internal static string DW_WELCOME_WARNING {
            get {
                return ResourceManager.GetString("DW_WELCOME_WARNING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Yes.
        /// </summary>
        internal static string DW_YES {
            get {
                return ResourceManager.GetString("DW_YES", resourceCulture);
            }
        }
    }
}

/*
 * Builds the files for a device deployment from the wizard's choices. MakeDSN writes a data source
 * file into the destination folder. MakeINF writes the setup information file and then calls
 * AddFiles, which reads the embedded master.xml again and appends one entry for each file of every
 * checked, deployable feature. MakeINI writes the app manager descriptor and starts the registered
 * CEAPPMGR.EXE on it. All of them build their output names from wizData.destDir and
 * wizData.targetName. AddFiles matches tree nodes by Name against feature ids, which is how
 * FillTreeView names its nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;

namespace makeCabFile {
    class makeCabFile {
        public static string MakeINI(TestWizard.WizardData wizData)
        {
            // The old .ini is removed first so values from an earlier run do not survive next to
            // the new ones; FileInfo.Delete does nothing when the file is absent.
            FileInfo f = new FileInfo(wizData.destDir + @"\" + wizData.targetName + ".ini");
            f.Delete();
            ini.IniFile myIni = new ini.IniFile(wizData.destDir + @"\" + wizData.targetName + ".ini");
            myIni.IniWriteValue("CEAppManager","Version","1.0");
            myIni.IniWriteValue("CEAppManager","Component","sqlany12");
            myIni.IniWriteValue("sqlany12","Description","SQL Anywhere 12, Windows Mobile, Deployment");
            myIni.IniWriteValue("sqlany12","InstallDir",wizData.destDir);
            myIni.IniWriteValue("sqlany12","CabFiles",wizData.targetName + ".cab");
            
            // Determine location of CEAPPMGR.EXE, error if not found
            const string keyName = "HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\CEAPPMGR.EXE";
            const string keyName2= "HKEY_LOCAL_MACHINE\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\App Paths\\CEAPPMGR.EXE";
            // GetValue with a null value name reads the key's default value, here the executable's
            // path, and returns null when the key is missing; the Wow6432Node key, the 32-bit
            // registry view on 64-bit Windows, is tried second.
            object value = Registry.GetValue(keyName, null, null);
            if (value == null) {
                value = Registry.GetValue(keyName2, null, null);
            }
            if (value != null) {
                string arg = "\"" + wizData.destDir + @"\" + wizData.targetName + ".ini\"";
                ProcessStartInfo pi = new ProcessStartInfo();
                pi.WorkingDirectory = wizData.destDir;
                pi.Arguments = arg;
                pi.FileName = value.ToString(); // this is the path to the Microsoft Tool CEAPPMGR.exe
                // The tool is started but not waited on, so the method returns while it may still
                // be running.
                Process.Start(pi);
                
                // The caller gets a string either way: the command line that was started, or
                // below, the localized error text.
                return pi.FileName + " " + pi.Arguments;
            } else {
                string msg=wizData.res.GetString("makecab_ceappmgr_not_found");
                // The message is looked up in wizData.res by key, shown to the user, and also
                // returned.
                System.Windows.Forms.MessageBox.Show(msg);
                return msg;
            }
            
        }
                

        public static void MakeINF(TestWizard.WizardData wizData)
        {
            // Construct INF file
            string infFilename= wizData.destDir + @"\" + wizData.targetName + ".inf";
            // AddFiles reopens this same file and writes keys only for files that are currently
            // checked, so deleting first keeps entries for files deselected since an earlier run
            // from staying in it.
            FileInfo f = new FileInfo(infFilename);
            if (f.Exists) {
                f.Delete();
            }
            ini.IniFile infIni = new ini.IniFile(infFilename);
            // [Version]
            infIni.IniWriteValue("Version","Signature","$Windows NT$");
            infIni.IniWriteValue("Version","Provider","Sybase");
            infIni.IniWriteValue("Version","CESignature","$Windows CE$");
            
            // CE Stuff
            infIni.IniWriteValue("CEStrings","AppName","SQL Anywhere 12");
            infIni.IniWriteValue("CEStrings","InstallDir","%CE1%\\SQLAny12");
            infIni.IniWriteValue("CEDevice","VersionMin","5.0");
            infIni.IniWriteValue("CEDevice","VersionMax","6.9");
            infIni.IniWriteValue("CEDevice","BuildMax","0xE0000000");
            infIni.IniWriteValue("DefaultInstall","CopyFiles","Files.Common, Files.ARM.50, Files.Assembly, Files.MyDocuments, Files.DSN, Files.Windows");
            infIni.IniWriteValue("DefaultInstall","CEShortcuts","Shortcuts");
            infIni.IniWriteValue("DefaultInstall","CESetupDLL","cesetup12.dll");
            infIni.IniWriteValue("DefaultInstall","AddReg","RegSettings.All");
            // Disk 1 is the destination folder, where MakeDSN writes the demo DSN file; AddFiles
            // keeps the same numbering by putting destDir at index 1 of its list.
            infIni.IniWriteValue("SourceDisksNames","1", ",\"DSN Files\",," + wizData.destDir);
            infIni.IniWriteValue("SourceDisksFiles","SQL Anywhere 12 demo.dsn","1");
            infIni.IniWriteValue("SourceDisksFiles","cesetup12.dll","2");
            infIni.IniWriteValue("DestinationDirs","Files.Common","0, %InstallDir%");
            infIni.IniWriteValue("DestinationDirs","Files.ARM.50","0, %InstallDir%");
            infIni.IniWriteValue("DestinationDirs","Files.Assembly","0, %InstallDir%");
            infIni.IniWriteValue("DestinationDirs","Shortcuts","0, %CE11%\\SQLAny12");
            infIni.IniWriteValue("DestinationDirs","Files.MyDocuments","0, %CE5%");
            infIni.IniWriteValue("DestinationDirs","Files.DSN","0, \\.");
            infIni.IniWriteValue("DestinationDirs","Files.Windows","0, %CE2%");
                        
            infIni.IniWriteValue("Files.DSN","SQL Anywhere 12 Demo.dsn,,,0x40000002","");
            infIni.IniWriteValue("RegSettings.All","HKCU,%RegPath_ASA%,Location,0x00000000,%InstallDir% ;","; Location = %InstallDir%");
            infIni.IniWriteValue("RegSettings.All","HKCU,%RegPath_ASA%,Language,0x00000000,%Language% ;","; Language = %Language%");
            infIni.IniWriteValue("RegSettings.All","HKCU,%RegPath_SQLRemote%,Directory,0x00000000,%SynchFileDir% ;","; Directory = %SynchFileDir%");
            
            // Strings begins!
            infIni.IniWriteValue("Strings","DesktopInstallDir",wizData.sqlanyDir);
            infIni.IniWriteValue("Strings","Language",wizData.lang);
            infIni.IniWriteValue("Strings","RegPath_ASA","Software\\Sybase\\SQL Anywhere\\12.0");
            infIni.IniWriteValue("Strings","RegPath_SQLRemote","Software\\Sybase\\SQL Remote\\FILE");
            infIni.IniWriteValue("Strings","SynchFileDir","\\My Documents\\Synchronized Files");
                        
            // File entries are added last, once the fixed sections are written, by walking
            // master.xml against the feature tree.
            AddFiles(wizData.visibleFeatures,wizData);
        }
        
        public static void MakeDSN(TestWizard.WizardData wizData) {
            // This name matches the SourceDisksFiles entry that MakeINF assigns to disk 1, so the
            // file is taken from destDir.
            string filename = wizData.destDir + @"\SQL Anywhere 12 demo.dsn";
            FileInfo demodsn = new FileInfo(filename);
            if (demodsn.Exists) {
                demodsn.Delete();
            }
            ini.IniFile full=new ini.IniFile(filename);
            full.IniWriteValue("ODBC","uid","dba");
            full.IniWriteValue("ODBC","pwd","sql");
            full.IniWriteValue("ODBC","enginename","demo");
            full.IniWriteValue("ODBC","databasename","demo");
            // wince demo.db, not on the desktop
            full.IniWriteValue("ODBC","databasefile","\\My Documents\\demo.db");
            // Like databasefile, this is a path on the device, not on the desktop.
            full.IniWriteValue("ODBC","start","\\Program Files\\SQLAny12\\dbsrv12.exe");
        }

        /// <summary>
        /// Depth-first search of one subtree for a node whose Name equals the feature id and that
        /// is checked; an unchecked match does not end the search, so with duplicate ids any
        /// checked copy counts.
        /// </summary>
        private static bool FindRecursive(string feature, TreeNode treeNode) {
            if (treeNode.Name == feature && treeNode.Checked) {
                return true;
            }
            foreach (TreeNode tn in treeNode.Nodes) {
                if (FindRecursive(feature,tn) == true) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Runs FindRecursive over each root; an id with no node, such as a hidden feature or one
        /// that lacks cedeploy in FillTreeView, gives false.
        /// </summary>
        private static bool FeatureIsChecked(string feature, TreeNodeCollection nodes) {
            foreach (TreeNode tn in nodes) {
                if (FindRecursive(feature,tn) == true) {
                    return true;
                }
            }
            return false;
        }

        public static void AddFiles(TreeNodeCollection treenodes,TestWizard.WizardData wizData)
        {
            string infFilename= wizData.destDir + @"\" + wizData.targetName + ".inf";
            ini.IniFile infIni = new ini.IniFile(infFilename);
            
            // A path's index in this list is its SourceDisksNames number: 0 is a placeholder that
            // is never written, 1 is destDir to match MakeINF, and each new source path is
            // appended, so the first one gets 2.
            ArrayList sourceDir = new ArrayList();
            
            sourceDir.Add("empty");
            sourceDir.Add(wizData.destDir);
            
            XmlTextReader reader = TestWizard.MasterXML.GetXmlTextReader();
            
            // the invisible super root
            feature thisFeature=new feature();
            thisFeature.id="root";
            thisFeature.name="root";
            thisFeature.hidden=true;
            thisFeature.cedeploy=false;
            thisFeature.ischecked=true;
            Stack <feature> s = new Stack<feature>();
            
            while (reader.Read()) {
                switch (reader.NodeType) {
                    case XmlNodeType.Element:
                        // The enclosing feature is pushed for every element, not only features,
                        // and popped at its end element, or below for an empty element, which has
                        // none. This restores the parent's settings once a feature closes.
                        s.Push(thisFeature);
                        if (reader.Name == "feature" || reader.Name == "subfeature") { // actually only need to see if we are checked or not
                            thisFeature.id=reader.GetAttribute("id");
                            thisFeature.name=reader.GetAttribute("name");
                            thisFeature.hidden=(reader.GetAttribute("hidden")=="true");
                            thisFeature.cedeploy=(reader.GetAttribute("cedeploy")=="true");
                            // A hidden feature has no tree node, so its ischecked is not looked up
                            // and keeps the value of the enclosing feature.
                            if (thisFeature.hidden == false) {
                                thisFeature.ischecked=FeatureIsChecked(thisFeature.id,treenodes);
                            }
                        }
                        else if (reader.Name=="exe" || reader.Name=="lib" || reader.Name=="fil" || reader.Name=="asm") {
                            // Only file elements of a checked feature marked cedeploy are written;
                            // the dest attribute picks the INF copy group and defaults to
                            // Files.Common.
                            if (thisFeature.ischecked && thisFeature.cedeploy) {
                                string path=reader.GetAttribute("path");
                                string name=reader.GetAttribute("name");
                                string shortcut=reader.GetAttribute("shortcut");
                                string inifilegroup=reader.GetAttribute("dest");
                                if (inifilegroup == null) {
                                    inifilegroup="Files.Common";
                                }
                                string sourceDirPath;
                                string filePath;
                                // Set sourceDirPath to the path that will be added to sourceDisksNames
                                if (path.Contains("[SQLANYDIR]")) {
                                        filePath=path.Replace("[SQLANYDIR]",wizData.sqlanyDir) + @"\" + name;
                                        sourceDirPath=path.Replace("[SQLANYDIR]","%DesktopInstallDir%");
                                } else if (path.Contains("[SAMPLESDIR]")) {
                                        filePath=path.Replace("[SAMPLESDIR]",wizData.sampDir) + @"\" + name;
                                        sourceDirPath=path.Replace("[SAMPLESDIR]",wizData.sampDir);
                                } else {
                                    filePath=path + @"\" + name;
                                    sourceDirPath=path;
                                }
                            
                                // A file that does not exist on this machine is skipped without
                                // notice and gets no INF entry.
                                if (File.Exists(filePath)) {
                                    // Source folders are keyed by the raw path attribute, so files
                                    // in the same folder share one SourceDisksNames entry and its
                                    // number.
                                    if (sourceDir.Contains(path) == false) {
                                        sourceDir.Add(path);
                                        int index=sourceDir.IndexOf(path);
                                        infIni.IniWriteValue("SourceDisksNames",index.ToString(),",\"\",," + sourceDirPath);
                                    }
                                    
                                    {
                                        int index=sourceDir.IndexOf(path);
                                        infIni.IniWriteValue("SourceDisksFiles",name,index.ToString());
                                    }
                                    // The file is listed in its copy group with an empty value,
                                    // and a shortcut attribute adds a Shortcuts line naming the
                                    // file and the %CE11%\SQLAny12 folder that DestinationDirs
                                    // gives for Shortcuts.
                                    infIni.IniWriteValue(inifilegroup,name + ",,,0x40000002","");
                                    if (shortcut != null) {
                                        infIni.IniWriteValue("Shortcuts",shortcut + ",0," + name + ",%CE11%\\SQLAny12,","");
                                    }
                                }
                            }
                        }
                        if (reader.IsEmptyElement) {
                            thisFeature=s.Pop();
                        }
                        break;
                    case XmlNodeType.Text:
                        // Text content is only echoed to the console and adds nothing to the INF.
                        Console.WriteLine(reader.Value);
                        break;
                    case XmlNodeType.EndElement:
                        thisFeature=s.Pop();
                        break;
                    case XmlNodeType.Attribute:
                        break;
                }
            } // while reader
            reader.Close();
        } //AddFiles
    } //class makeCabFile
}

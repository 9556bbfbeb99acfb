/*
 * Drives the wizard's generators against a fresh temporary folder. The constructor points the
 * install, sample and destination folders into it and creates only the destination. It then fills
 * a checkbox tree and hands its nodes over as visibleFeatures, so each test begins with the
 * default ticks. Section reads one bracketed section back from a written file, and each test
 * checks the lines that one generator or the INI writer leaves there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace TestWizard.Tests {
    // Runs under Mono with MONO_IOMAP=all and MONO_REGISTRY_PATH set, inside Xvfb (see README).
    public class WizardTests {
        /// <summary>
        /// A random name per instance; xUnit builds a new instance for each test, so no two tests
        /// share a folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly WizardData wizData = new WizardData();
        private readonly TreeView tree = new TreeView();
        private readonly ArrayList hidden = new ArrayList();

        public WizardTests() {
            wizData.sqlanyDir = Path.Combine(dir, "inst");
            wizData.sampDir = Path.Combine(dir, "samp");
            wizData.destDir = Path.Combine(dir, "dest");
            wizData.targetName = "demo";
            Directory.CreateDirectory(wizData.destDir);
            tree.CheckBoxes = true;
            MasterXML.FillTreeView(tree, hidden, wizData);
            wizData.visibleFeatures = tree.Nodes;
        }

        /// <summary>
        /// Collects the lines after a header equal to [name], case-sensitively, until the next line
        /// starting with '['. For the lines [A], x=1, [B] and the name A it returns just x=1, and
        /// an absent section gives an empty list.
        /// </summary>
        private static List<string> Section(string file, string name) {
            List<string> lines = new List<string>();
            bool inside = false;
            foreach (string line in File.ReadAllLines(file)) {
                if (line.StartsWith("[")) {
                    inside = line == "[" + name + "]";
                } else if (inside) {
                    lines.Add(line);
                }
            }
            return lines;
        }

        [Fact]
        public void TreeHoldsVisibleDeployableFeatures() {
            List<string> roots = new List<string>();
            foreach (TreeNode node in tree.Nodes) {
                roots.Add(node.Name);
            }
            Assert.Equal(new[] { "core", "provider", "samples", "msgen", "msgfr" }, roots);
            Assert.Equal("Core runtime", tree.Nodes["core"].Text);
            Assert.Equal("tools", tree.Nodes["core"].Nodes[0].Name);
            // The setup feature goes to the hidden list instead of the tree.
            Assert.Equal(new object[] { "setup" }, hidden.ToArray());
            Assert.True(tree.Nodes["core"].Checked);
            Assert.True(tree.Nodes["msgen"].Checked);
            Assert.False(tree.Nodes["msgfr"].Checked);
        }

        [Fact]
        public void InfListsTheTickedFilesOnDisk() {
            // Every file is created empty. msg_fr.dll and tool.exe exist too but are left out
            // below: one by its default tick, the other by the untick that follows.
            foreach (string file in new[] { @"inst\bin\server.exe", @"inst\bin\core.dat", @"inst\bin\msg_en.dll",
                                             @"inst\bin\msg_fr.dll", @"inst\tools\tool.exe", @"samp\sample.db" }) {
                string path = Path.Combine(dir, file.Replace('\\', Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, "");
            }
            tree.Nodes["core"].Nodes["tools"].Checked = false;
            makeCabFile.makeCabFile.MakeINF(wizData);
            string inf = wizData.destDir + @"\demo.inf";
            Assert.Equal(new[] { "1=,\"DSN Files\",," + wizData.destDir, "2=,\"\",,%DesktopInstallDir%\\bin", "3=,\"\",," + wizData.sampDir },
                         Section(inf, "SourceDisksNames"));
            // The DSN and cesetup12.dll are listed even though this test creates neither, each
            // numbered by the disk entry above that holds it.
            Assert.Equal(new[] { "SQL Anywhere 12 demo.dsn=1", "cesetup12.dll=2", "server.exe=2", "core.dat=2", "sample.db=3", "msg_en.dll=2" },
                         Section(inf, "SourceDisksFiles"));
            Assert.Equal(new[] { "server.exe,,,0x40000002=", "core.dat,,,0x40000002=", "msg_en.dll,,,0x40000002=" }, Section(inf, "Files.Common"));
            Assert.Equal(new[] { "sample.db,,,0x40000002=" }, Section(inf, "Files.MyDocuments"));
            Assert.Empty(Section(inf, "Files.Windows"));
            Assert.Equal(new[] { @"Server,0,server.exe,%CE11%\SQLAny12,=" }, Section(inf, "Shortcuts"));
            Assert.Equal("Language=0c09", Section(inf, "Strings")[1]);
        }

        [Fact]
        public void IniWriterReplacesKeysWithoutCaseAndKeepsTheRest() {
            string file = wizData.destDir + @"\rules.ini";
            File.WriteAllText(file, "; kept\n[A]\nx=1\n\n[B]\ny=2\n");
            ini.IniFile writer = new ini.IniFile(file);
            // Section a matches [A] and key X matches x without regard to case, so x=1 is replaced
            // in place by X=3. z=4 is appended at the end of [B], and the absent [C] is added at
            // the file's end, while the comment and the blank line stay.
            writer.IniWriteValue("a", "X", "3");
            writer.IniWriteValue("B", "z", "4");
            writer.IniWriteValue("C", "w", "5");
            Assert.Equal(new[] { "; kept", "[A]", "X=3", "", "[B]", "y=2", "z=4", "[C]", "w=5" }, File.ReadAllLines(file));
        }

        [Fact]
        public void DsnDescribesTheDemoDataSource() {
            makeCabFile.makeCabFile.MakeDSN(wizData);
            Assert.Equal(new[] { "uid=dba", "pwd=sql", "enginename=demo", "databasename=demo",
                                 @"databasefile=\My Documents\demo.db", @"start=\Program Files\SQLAny12\dbsrv12.exe" },
                         Section(wizData.destDir + @"\SQL Anywhere 12 demo.dsn", "ODBC"));
        }

        [Fact]
        public void IniIsWrittenAfreshAndHandedToTheRegisteredManager() {
            string standIn = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CEAPPMGR.exe");
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows\CurrentVersion\App Paths\CEAPPMGR.EXE", "", standIn);
            string ini = wizData.destDir + @"\demo.ini";
            // Stale content is written first, so the exact three lines checked below show the file
            // is written afresh rather than merged.
            File.WriteAllText(ini, "[sqlany12]\nStale=1\n");
            Assert.Equal(standIn + " \"" + ini + "\"", makeCabFile.makeCabFile.MakeINI(wizData));
            Assert.Equal(new[] { "Version=1.0", "Component=sqlany12" }, Section(ini, "CEAppManager"));
            Assert.Equal(new[] { "Description=SQL Anywhere 12, Windows Mobile, Deployment", "InstallDir=" + wizData.destDir, "CabFiles=demo.cab" },
                         Section(ini, "sqlany12"));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;

namespace ini {
    /// <summary>
    /// Writes "key=value" lines into an INI file as it stands. The file is created when absent; a
    /// key replaces the same key of its section (names compared without case) or is added at the
    /// end of the section; a new section is appended at the end of the file. Nothing is removed.
    /// </summary>
    public class IniFile {
        private string path;

        public IniFile(string INIPath) {
            path = INIPath;
        }

        public void IniWriteValue(string Section, string Key, string Value) {
            List<string> lines = new List<string>();
            if (File.Exists(path)) {
                lines.AddRange(File.ReadAllLines(path));
            }
            // One past the last line of the section, -1 while the section is not found.
            int end = -1;
            for (int i = 0; i < lines.Count; i++) {
                string line = lines[i].Trim();
                if (line.StartsWith("[")) {
                    if (end >= 0) {
                        break;
                    }
                    if (string.Equals(line, "[" + Section + "]", StringComparison.OrdinalIgnoreCase)) {
                        end = i + 1;
                    }
                } else if (end >= 0 && line.Length > 0) {
                    int eq = line.IndexOf('=');
                    if (eq >= 0 && string.Equals(line.Substring(0, eq).Trim(), Key.Trim(), StringComparison.OrdinalIgnoreCase)) {
                        lines[i] = Key + "=" + Value;
                        File.WriteAllLines(path, lines.ToArray());
                        return;
                    }
                    end = i + 1;
                }
            }
            if (end < 0) {
                lines.Add("[" + Section + "]");
                end = lines.Count;
            }
            lines.Insert(end, Key + "=" + Value);
            File.WriteAllLines(path, lines.ToArray());
        }
    }
}

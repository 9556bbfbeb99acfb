// Stand-in for the device application manager (CEAPPMGR.EXE), a host program that can't be had
// here. It reads the INI it is given and prints the component, the install folder and the
// cabinet it would install; it installs nothing.
using System;
using System.Collections.Generic;
using System.IO;

class AppManager {
    static void Main(string[] args) {
        Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        string section = "";
        foreach (string raw in File.ReadAllLines(args[0])) {
            string line = raw.Trim();
            int eq = line.IndexOf('=');
            if (line.StartsWith("[")) {
                section = line.Trim('[', ']');
            } else if (eq > 0) {
                values[section + "." + line.Substring(0, eq)] = line.Substring(eq + 1);
            }
        }
        string component = values["CEAppManager.Component"];
        Console.WriteLine("Component: " + component);
        Console.WriteLine("InstallDir: " + values[component + ".InstallDir"]);
        Console.WriteLine("CabFiles: " + values[component + ".CabFiles"]);
    }
}

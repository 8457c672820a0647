// Stand-in for Rhino itself (a CAD system that is not on these machines), the start program: opens
// the model named on its command line (an empty one with none), loads each *.rhp beside it, then
// runs each line of standard input as a command line.
using System;
using System.IO;
using Rhino;
using Rhino.PlugIns;

RhinoDoc.Open(args.Length > 0 ? args[0] : null);
foreach (string path in Directory.GetFiles(AppContext.BaseDirectory, "*.rhp"))
    PlugIn.LoadPlugIn(path);
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length > 0)
        RhinoApp.RunScript(line);
}

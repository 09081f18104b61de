using System;
using CompArgsData;

// Example: ArgsHelpForm, the launch-options dialog (of another program; no menu in SAC opens it).
//   mono ArgsHelp.exe [OPTION...]    e.g. mono ArgsHelp.exe !debug
// Toggle the boxes or type options into the line, then Run: the chosen options are printed.
// Closing the dialog without Run ends the program there.
class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        MiscData.ExecParams ep = CompArgsData.CompArgsData.ParseArgs(args);
        string command = "\"script.sac\" " + string.Join(" ", args);

        ArgsHelpForm form = new ArgsHelpForm(ep, "script.sac", command);

        Console.WriteLine("Run with: conf={0} debug={1} lib_m={2} supr={3}", form.ep.help_conf, form.ep.debug, form.ep.lib_mode, form.ep.SupprIO);
    }
}

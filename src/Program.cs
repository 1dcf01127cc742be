/*
 * Shows the Windows Forms UI only when the process runs as administrator; otherwise it starts
 * passwordfolder.exe from this assembly's folder with the "runas" verb and exits. With no
 * arguments the UI is Form1. With arguments it is frmAddPWD, which gets false when the first
 * argument ends in ".pff" and true otherwise, and the arguments are passed on to the elevated
 * launch.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security.Principal;
using System.Windows.Forms;
using System.IO;
namespace PowerDelete
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Both branches repeat the same administrator check and differ only in the form shown
            // and whether arguments are forwarded.
            if (args.Length==0)
            {
                // Without administrator rights the program restarts itself elevated.
                var identity = WindowsIdentity.GetCurrent();
                var principal = new WindowsPrincipal(identity);
                var isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
                if (isAdmin)
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new Form1());
                }
                else
                {
                    ProcessStartInfo procInfo = new ProcessStartInfo()
                    {
                        FileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\passwordfolder.exe"
                    };
                    Console.WriteLine(procInfo.FileName);
                    // The "runas" verb asks Windows to start the target elevated, normally through
                    // a consent prompt.
                    procInfo.Verb = "runas";
                    Process.Start(procInfo);
                    // Ends this non-elevated instance so that only the launched process goes on.
                    System.Environment.Exit(0);
                }
            }
            else
            {
                var identity = WindowsIdentity.GetCurrent();
                var principal = new WindowsPrincipal(identity);
                var isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
                if (isAdmin)
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // GetExtension includes the dot, and ToLower makes the match case-insensitive,
                    // so "C:\x\Data.PFF" selects false; only args[0] is checked.
                    if (Path.GetExtension(args[0]).ToLower() == ".pff")
                        Application.Run(new frmAddPWD(args, false));
                    else
                        Application.Run(new frmAddPWD(args, true));
                }
                else
                {
                    ProcessStartInfo procInfo = new ProcessStartInfo();
                    procInfo.FileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\passwordfolder.exe";
                    string ARGS = "";
                    // For the argument C:\My Dir\, TrimEnd drops one character, so Substring
                    // returns "\", giving "C:\My Dir\\" in quotes, and the closing quote is not
                    // read as escaped.
                    for (int i = 0; i < args.Length; i++)
                    {
                        // Each argument is wrapped in double quotes so paths containing spaces
                        // survive the relaunch as single arguments, trailing backslashes doubled.
                        ARGS += "\"" + args[i] + args[i].Substring(args[i].TrimEnd('\\').Length) + "\" ";
                    }
                    procInfo.Arguments = ARGS;
                    Console.WriteLine(procInfo.FileName);
                    procInfo.Verb = "runas";
                    Process.Start(procInfo);
                    System.Environment.Exit(0);
                }


            }
}
    }
}

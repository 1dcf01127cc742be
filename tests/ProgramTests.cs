/*
 * Runs the program's entry point in a fresh temporary working directory and drives its first
 * window from an Application.Idle handler, then checks the message label or the files on disk.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using PowerDelete;
using Xunit;

public class ProgramTests
{
    public ProgramTests()
    {
        // Each test gets its own new folder, so relative names like a and b.pff never collide
        // between runs.
        Environment.CurrentDirectory = Directory.CreateDirectory(Path.GetTempPath() + Guid.NewGuid()).FullName;
    }

    // Runs Main, types the password, presses Enter, closes the window.
    static Form Start(string password, params string[] args)
    {
        Form form = null;
        EventHandler act = null;
        act = delegate
        {
            // Unhooking first means the handler acts only on the first idle moment.
            Application.Idle -= act;
            form = Application.OpenForms[0];
            if (form is frmAddPWD dialog)
                dialog.txtPassword.Text = password;
            // On frmAddPWD this is btnOK; the null check covers forms without an accept button.
            form.AcceptButton?.PerformClick();
            form.Close();
        };
        Application.Idle += act;
        typeof(Form1).Assembly.EntryPoint.Invoke(null, new object[] { args });
        return form;
    }

    [Fact]
    public void OpensTheMainWindowWithoutArguments()
    {
        Assert.IsType<Form1>(Start(null));
    }

    [Fact]
    public void LocksAndUnlocksAFileAndAFolder()
    {
        Directory.CreateDirectory("b");
        File.WriteAllText("a", "one");
        File.WriteAllText("b/c", "two");
        // An empty password only sets the message, so a and b still exist for the next call.
        Assert.Equal("Enter a password.", ((frmAddPWD)Start("", "a", "b")).lblMessage.Text);
        Start("key", "a", "b");
        Assert.False(File.Exists("a") || Directory.Exists("b"));
        Assert.Equal("Wrong password.", ((frmAddPWD)Start("wrong", "a.pff", "b.pff")).lblMessage.Text);
        Start("key", "a.pff", "b.pff");
        Assert.Equal("onetwo", File.ReadAllText("a") + File.ReadAllText("b/c"));
    }

    [Fact]
    public void RestartsItselfWithQuotedArgumentsWithoutAdministratorRights()
    {
        File.Copy(typeof(Form1).Assembly.Location, "start.exe");
        File.WriteAllText("passwordfolder.exe", "#!/bin/sh\nprintf '%s|' \"$@\"");
        Process.Start("sh", "-c \"chmod +x passwordfolder.exe; setpriv --reuid=nobody mono start.exe 'a b' c | cat >out\"").WaitForExit();
        Assert.EndsWith("\na b|c|", File.ReadAllText("out"));
    }
}

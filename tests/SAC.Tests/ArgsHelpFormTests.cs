/*
 * Runs ArgsHelpForm on its own STA thread and drives it from a one-shot Application.Idle handler.
 * act receives ArgBox.HelpForm because the local form is assigned only when the constructor
 * returns, after the dialog has closed. Errors from either the constructor or act are carried out
 * of the thread and rethrown after Join.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using CompArgsData;
using CompArgsData_implementation______;
using Xunit;

// Needs a display (the README's test command runs under Xvfb).
[Collection("Scanners")]
public class ArgsHelpFormTests
{
    /// <summary>
    /// Shows the dialog as its caller does, runs act on it once it is idle, and returns it after
    /// it closes.
    /// </summary>
    static ArgsHelpForm Show(MiscData.ExecParams ep, string command, Action<ArgsHelpForm> act)
    {
        ArgsHelpForm form = null;
        Exception error = null;
        Thread ui = new Thread(() =>
        {
            EventHandler idle = null;
            idle = (s, e) =>
            {
                // Idle fires each time the message queue empties, so the handler removes itself
                // first to make act run only once.
                Application.Idle -= idle;
                // If act fails, the dialog is still closed, so the constructor returns, the thread
                // ends and the error is rethrown rather than the test hanging.
                try { act(ArgBox.HelpForm); }
                catch (Exception ex) { error = ex; ArgBox.HelpForm.done = true; ArgBox.HelpForm.Close(); }
            };
            Application.Idle += idle;
            try { form = new ArgsHelpForm(ep, "my script.sac", command); }
            catch (Exception ex) { error = ex; }
        });
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        // A dialog left open fails the test after 30 seconds instead of blocking the run.
        Assert.True(ui.Join(30000));
        if (error != null) throw error;
        return form;
    }

    [Fact]
    public void BoxesAndCommandLineFollowEachOtherUntilRun()
    {
        MiscData.ExecParams ep = new MiscData.ExecParams { debug = true, help_conf = true };
        string[] seen = new string[4];
        bool[] boxes = new bool[3];

        ArgsHelpForm form = Show(ep, "\"my script.sac\" !debug \"!conf\"", f =>
        {
            seen[0] = f.ResBox.Text;
            boxes[0] = ArgBox.GetBox("!conf").cb.Checked;
            boxes[1] = ArgBox.GetBox("!debug").cb.Checked;

            ArgBox.GetBox("!supr").cb.Checked = true;
            seen[1] = f.ResBox.Text;

            f.ResBox.Text = "\"my script.sac\" !lib_m !supr";
            seen[2] = f.ResBox.Text;
            boxes[2] = ArgBox.GetBox("!debug").cb.Checked;

            f.ResBox.Text = "\"my script.sac\" !lib_m !su";
            seen[3] = ArgBox.GetBox("!supr").cb.Checked + " " + ArgBox.GetBox("!lib_m").cb.Checked;

            f.RunButton.PerformClick();
        });

        // The test expects the quoted "!conf" to be dropped from the line and its box to stay
        // unchecked, even though ep.help_conf is true.
        Assert.Equal("\"my script.sac\" !debug", seen[0]);
        Assert.False(boxes[0]);
        Assert.True(boxes[1]);
        Assert.Equal("\"my script.sac\" !debug !supr", seen[1]);
        Assert.Equal("\"my script.sac\" !lib_m !supr", seen[2]);
        Assert.False(boxes[2]);
        // The test expects the partial "!su" to leave !supr checked.
        Assert.Equal("True True", seen[3]);
        // The test expects Run to store the typed line's options in form.ep, so debug ends up
        // false.
        Assert.True(form.ep.lib_mode);
        Assert.True(form.ep.SupprIO);
        Assert.False(form.ep.debug);

        // The same process opens the dialog again after Run.
        form = Show(new MiscData.ExecParams(), "\"my script.sac\" !supr", f => f.RunButton.PerformClick());
        Assert.True(form.ep.SupprIO);
    }
}

/*
 * Tests the WinForms helpers of Family.Base.Common: XdGlobal's lookup and caching of the program's
 * forms by type name, XdFunction's module loading, process start, XML and type checks, and
 * MessageBoxHelper's dialogs. The dialogs are modal, so Answer starts a timer before showing one.
 * The timer finds the open dialog, records its texts and clicks the named button, and Answer then
 * returns the result of the show call.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Family.Base.Common;
using Xunit;

/// <summary>
/// A Form subclass in this test assembly that InitUI is expected to find by its name.
/// </summary>
public class RegisteredForm : Form { }

public class FamilyTests
{
    [Fact]
    public void InitUIRegistersTheProgramsForms()
    {
        XdGlobal global = XdGlobal.Instance;
        global.InitUI();
        Assert.Null(global.GetUIForm("NoSuchForm"));
        // PrintPreviewDialog derives from Form too, yet is not found, so this framework form is
        // not registered.
        Assert.Null(global.GetNewUIForm("PrintPreviewDialog"));

        Form cached = global.GetUIForm("RegisteredForm");
        Assert.IsType<RegisteredForm>(cached);
        // GetUIForm keeps one instance per name, GetNewUIForm makes another on each call, and
        // DestroyUIForm drops the kept one so the next GetUIForm builds it anew.
        Assert.Same(cached, global.GetUIForm("RegisteredForm"));
        Assert.NotSame(cached, global.GetNewUIForm("RegisteredForm"));
        global.DestroyUIForm("RegisteredForm");
        Assert.NotSame(cached, global.GetUIForm("RegisteredForm"));

        global.PnlShow = new Panel();
        new XdFunction().LoadModule("RegisteredForm");
        // LoadModule places the kept instance, not a new one, as the panel's first control.
        Assert.Same(global.GetUIForm("RegisteredForm"), global.PnlShow.Controls[0]);
        Assert.Equal("DEBUG", global.log4netLevel);
        Assert.Equal("DEBUG", global.Config["log4netLevel"]);
    }

    [Fact]
    public void DialogsShowTheirTextAndReturnTheButtonPressed()
    {
        Assert.True(Answer("Yes", "继续?", () => MessageBoxHelper.Question("继续?")));
        Assert.False(Answer("No", "继续?", () => MessageBoxHelper.Question("继续?")));
        Assert.False(Answer("Cancel", "删除?", () => MessageBoxHelper.QuestionOKCancel("删除?")));
        Assert.True(Answer("Yes", "删除?", () => MessageBoxHelper.QuestionYesNo("删除?")));
        Answer("OK", "出错了", () => { MessageBoxHelper.Error("出错了"); return true; });
    }

    [Fact]
    public void ProcessStartInfoStartsFromTheFolderOrShowsTheError()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "run.sh"), "#!/bin/sh\ntouch started\n");
        System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(dir, "run.sh")).WaitForExit();
        new XdFunction().ProcessStartInfo(dir, "run.sh");
        // The script touches started in its working directory, so the file showing up in dir
        // proves ProcessStartInfo starts it from that folder; polling waits up to 50 × 100 ms = 5
        // s.
        for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "started")); i++) System.Threading.Thread.Sleep(100);
        Assert.True(File.Exists(Path.Combine(dir, "started")));

        // A missing script shows an error dialog, answered with OK; the empty text is contained in
        // any dialog text.
        Answer("OK", "", () => { new XdFunction().ProcessStartInfo(dir, "missing.sh"); return true; });
    }

    [Fact]
    public void NodeValuesTypesAndStartupPath()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<r><Name>a</Name><name>b</name></r>");
        // Matching ignores case and takes the first element, so NAME finds a, not b; a missing
        // name or a null node gives an empty string.
        Assert.Equal("a", XdFunction.GetNodeValue(doc.DocumentElement, "NAME"));
        Assert.Equal("", XdFunction.GetNodeValue(doc.DocumentElement, "age"));
        Assert.Equal("", XdFunction.GetNodeValue(null, "name"));

        XdFunction function = new XdFunction();
        Assert.True(function.IsBaseOfType(typeof(Form), typeof(Form)));
        Assert.True(function.IsBaseOfType(typeof(Button), typeof(Control)));
        Assert.True(function.IsBaseOfType(typeof(Form), typeof(IDisposable)));
        Assert.False(function.IsBaseOfType(typeof(string), typeof(Control)));
        Assert.False(function.IsBaseOfType(null, typeof(Control)));
        Assert.True(Directory.Exists(AppStartupPath.GetAppStartupPath()));
    }

    // Shows a dialog and presses the named button once it is open; the dialog must show the text.
    static bool Answer(string button, string text, Func<bool> show)
    {
        string shown = null;
        Timer timer = new Timer { Interval = 200 };
        // The Tick runs on this thread's message loop, which the modal dialog keeps pumping, so
        // the click lands while show() is still blocked; rounds with no open form are skipped, and
        // the last open form is taken as the dialog.
        timer.Tick += (s, e) =>
        {
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault();
            if (dialog == null) return;
            timer.Stop();
            shown = string.Join("|", All(dialog).Select(c => c.Text)) + "|" + Texts(dialog);
            // The ampersand is dropped because a button text may carry a mnemonic marker such as
            // &Yes.
            All(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
        };
        timer.Start();
        bool result = show();
        Assert.Contains(text, shown);
        return result;
    }

    static Control[] All(Control c)
    {
        return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x))).ToArray();
    }

    static string Texts(Form dialog)
    {
        // Adds the private msgbox_text field when the dialog's type has one, because the message
        // text need not sit in any child control; otherwise it adds nothing.
        var field = dialog.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        return field == null ? "" : Convert.ToString(field.GetValue(dialog));
    }
}

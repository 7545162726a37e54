/*
 * Builds a window whose filled panel is handed to XdGlobal as PnlShow, adds buttons that run
 * dialogs, form display and process starts, then loads the configured start module into that
 * panel. Before the message loop it opens, closes and destroys SecondForm once, and prints whether
 * GetUIForm then returns a different instance. XdGlobal.Instance is the shared state: the
 * StartModule form reads its StartModule value, so that value is set before LoadModule runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Family.Base.Common;

// A short program that uses Family.Base.Common: the main window hands its panel in as PnlShow,
// the registered start module is loaded there, and the buttons show the other jobs.
// An optional argument closes the window after that many seconds.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        XdGlobal global = XdGlobal.Instance;
        global.InitUI();
        global.ShowLogin += info => Console.WriteLine("ShowLogin: " + info);
        Console.WriteLine("FolderPath: " + global.FolderPath + ", log4netLevel: " + global.log4netLevel);

        Form main = new Form { Text = "Family.Base.Common", Size = new Size(640, 400) };
        global.PnlShow = new Panel { Dock = DockStyle.Fill, BorderStyle = BorderStyle.Fixed3D };
        FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36 };
        // The filled panel is added before the top button strip. WinForms docks controls in
        // reverse order of addition, so the strip takes its top band first and the panel fills
        // what remains.
        main.Controls.Add(global.PnlShow);
        main.Controls.Add(buttons);
        AddButton(buttons, "Second form", () => XdGlobal.ShowForm("SecondForm"));
        AddButton(buttons, "Question", () => Console.WriteLine("Question: " + MessageBoxHelper.Question("Continue?")));
        AddButton(buttons, "Warning", () => MessageBoxHelper.Warning("Careful"));
        AddButton(buttons, "Start ls", () => new XdFunction().ProcessStartInfo("/bin", "ls"));
        AddButton(buttons, "Start missing", () => new XdFunction().ProcessStartInfo("/tmp", "no-such-program"));

        global.StartModule = global.Config["StartModule"];
        new XdFunction().LoadModule(global.StartModule);

        Form second = global.GetUIForm("SecondForm");
        XdGlobal.ShowForm("SecondForm");
        second.Close();
        global.DestroyUIForm("SecondForm");
        Console.WriteLine("SecondForm is a new instance: " + (global.GetUIForm("SecondForm") != second));
        global.OnShowLogin("please log in");

        if (args.Length > 0)
        {
            // The argument is in seconds: 5 gives an Interval of 5000 ms. A non-numeric argument
            // makes int.Parse throw before the window opens.
            Timer timer = new Timer { Interval = int.Parse(args[0]) * 1000 };
            timer.Tick += (s, e) => main.Close();
            timer.Start();
        }
        Application.Run(main);
    }

    static void AddButton(Control parent, string text, Action action)
    {
        Button button = new Button { Text = text, AutoSize = true };
        button.Click += (s, e) => action();
        parent.Controls.Add(button);
    }
}

public class StartModule : Form
{
    public StartModule()
    {
        Controls.Add(new Label { Text = "Start module " + XdGlobal.Instance.StartModule, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericSansSerif, 16) });
    }
}

public class SecondForm : Form
{
    public SecondForm()
    {
        Text = "Second form";
    }
}

using System;
using System.IO;
using System.Windows.Forms;

internal static class Tests
{
    static int passed, failed;

    static void Check(string name, bool ok)
    {
        Console.WriteLine((ok ? "ok " : "FAIL ") + name);
        if (ok) passed++; else failed++;
    }

    static void Start(string name, Action<Form> test)
    {
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            timer.Stop();
            Form form = Application.OpenForms["Form1"];
            try { test(form); } catch (Exception x) { Check(name + ": " + x, false); }
            form.Close();
        };
        timer.Start();
        Check(name + ": Main returns 0 after the window closes", Module1.Main(new string[0]) == 0);
    }

    static int Main()
    {
        string card = Path.GetTempFileName();
        File.Delete(card);
        Environment.SetEnvironmentVariable("FELICA_CARD", card);
        Start("start", form => Check("start: Form1 opens the reader", form.Controls["label1"].Text == ""));
        Environment.SetEnvironmentVariable("FELICA_CARD", null);
        Start("no reader", form => Check("no reader: label1 says so", form.Controls["label1"].Text == "リーダライタを開けません"));
        Console.WriteLine(passed + " passed, " + failed + " failed");
        return failed;
    }
}

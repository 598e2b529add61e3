using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

internal static unsafe class Tests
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

    static void Touch(Form form, string card, string text)
    {
        if (text == null) File.Delete(card); else File.WriteAllText(card, text);
        form.GetType().GetMethod("timer1_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
    }

    static bool Member(int i, string id, string name, int in_out)
    {
        return new string(Module1.all_id[i]) == id && new string(Module1.all_name[i]) == name && Module1.in_out[i] == in_out;
    }

    static void Touches(Form form, string card)
    {
        Control label1 = form.Controls["label1"];
        Touch(form, card, "0102030405060708\nAB123\nTANAKA\n");
        Check("touch: a new card registers the member as in", Member(0, "AB123", "TANAKA", 1) && label1.Text.StartsWith("TANAKA 入室 ")
            && (DateTime.Now - DateTime.FromBinary(Module1.all_datetime[0])).TotalMinutes < 1);
        Touch(form, card, "0102030405060708\nAB123\nTANAKA\n");
        Check("touch: a card left on the reader counts once", Member(0, "AB123", "TANAKA", 1));
        Touch(form, card, null);
        Touch(form, card, "0902030405060708\nXY123\nTANAKA\n");
        Check("touch: a reissued card marks the same member out", Member(0, "AB123", "TANAKA", 0) && Module1.all_id[1][0] == 0 && label1.Text.StartsWith("TANAKA 退室 "));
        Touch(form, card, null);
        Touch(form, card, "0102030405060709\nAB124\nSUZUKI\n");
        Check("touch: another ID gets its own slot", Member(1, "AB124", "SUZUKI", 1));
        Touch(form, card, null);
        Touch(form, card, "0102030405060710\n");
        Check("touch: an unreadable card is refused", label1.Text == "カードを読めません" && Module1.all_id[2][0] == 0);
    }

    static int Main()
    {
        string card = Path.GetTempFileName();
        File.Delete(card);
        Environment.SetEnvironmentVariable("FELICA_CARD", card);
        Start("start", form =>
        {
            Check("start: Form1 opens the reader", form.Controls["label1"].Text == "");
            Touches(form, card);
        });
        Environment.SetEnvironmentVariable("FELICA_CARD", null);
        Start("no reader", form => Check("no reader: label1 says so", form.Controls["label1"].Text == "リーダライタを開けません"));
        Console.WriteLine(passed + " passed, " + failed + " failed");
        return failed;
    }
}

/*
 * Runs Form1 through Module1.Main twice and checks its label and the shared member tables,
 * returning the failure count as the exit code. Because Main blocks in the window's message loop,
 * Later schedules each check on a one-shot timer that runs inside that loop, then closes the form
 * so Main can return. The first run sets FELICA_CARD to a temp file that Touch rewrites or deletes
 * before calling timer1_Tick by reflection. The second run clears it and expects the reader to
 * fail to open.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

internal static unsafe class Tests
{
    static int passed, failed;
    static string card = Path.GetTempFileName();

    static void Check(string name, bool ok)
    {
        Console.WriteLine((ok ? "ok " : "FAIL ") + name);
        if (ok) passed++; else failed++;
    }

    static void Later(string name, Action<Form> test)
    {
        // The 100 ms delay lets the named form open before it is looked up in
        // Application.OpenForms.
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            timer.Stop();
            Form form = Application.OpenForms[name];
            // An exception counts as a failure instead of escaping the tick, and the form is
            // closed either way so its modal loop ends.
            try { test(form); } catch (Exception x) { Check(name + ": " + x, false); }
            form.Close();
        };
        timer.Start();
    }

    static void Touch(Form form, string text)
    {
        if (text == null) File.Delete(card); else File.WriteAllText(card, text);
        // Both handler arguments are null; timer1_Tick does not use them.
        form.GetType().GetMethod("timer1_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[2]);
    }

    static bool Member(int i, string id, string name, int in_out)
    {
        return new string(Module1.all_id[i]) == id && new string(Module1.all_name[i]) == name && Module1.in_out[i] == in_out;
    }

    static int Main()
    {
        File.Delete(card);
        Environment.SetEnvironmentVariable("FELICA_CARD", card);
        Later("Form1", form =>
        {
            Control label1 = form.Controls["label1"];
            Check("start: Form1 opens the reader", label1.Text == "");
            Touch(form, "0102030405060708\nAB123\nTANAKA\n");
            Check("touch: a new card registers the member as in", Member(0, "AB123", "TANAKA", 1) && label1.Text.StartsWith("TANAKA 入室 ")
                && (DateTime.Now - DateTime.FromBinary(Module1.all_datetime[0])).TotalMinutes < 1);
            Touch(form, "0102030405060708\nAB123\nTANAKA\n");
            Check("touch: a card left on the reader counts once", Member(0, "AB123", "TANAKA", 1));
            // Removing the card between touches makes the next touch a new arrival rather than a
            // card still on the reader.
            Touch(form, null);
            Touch(form, "0902030405060708\nXY123\nTANAKA\n");
            Check("touch: a reissued card marks the same member out", Member(0, "AB123", "TANAKA", 0) && label1.Text.StartsWith("TANAKA 退室 "));
            Touch(form, null);
            Touch(form, "0102030405060709\nAB124\nSUZUKI\n");
            Check("touch: another ID gets its own slot", Member(1, "AB124", "SUZUKI", 1));
            Touch(form, null);
            Touch(form, "0102030405060710\n");
            Check("touch: an unreadable card is refused", label1.Text == "カードを読めません" && Module1.all_id[2][0] == 0);
            Later("Form2", list =>
            {
                DataGridViewRowCollection rows = ((DataGridView)list.Controls["dataGridView1"]).Rows;
                Check("list: Form2 shows the members in order with their state", rows.Count == 3 && rows[2].IsNewRow
                    && (string)rows[0].Cells[1].Value == "TANAKA" && (string)rows[0].Cells[2].Value == "退室"
                    && (string)rows[1].Cells[0].Value == "AB124" && (string)rows[1].Cells[2].Value == "入室");
            });
            ((Button)form.Controls["button1"]).PerformClick();
        });
        Check("start: Main returns 0 after the window closes", Module1.Main(new string[0]) == 0);
        Environment.SetEnvironmentVariable("FELICA_CARD", null);
        Later("Form1", form => Check("no reader: label1 says so", form.Controls["label1"].Text == "リーダライタを開けません"));
        Module1.Main(new string[0]);
        Console.WriteLine(passed + " passed, " + failed + " failed");
        return failed;
    }
}

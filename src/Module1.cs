/*
 * Main allocates four parallel cardholder tables in unmanaged memory, shows the main form, and
 * afterwards closes the card reader, releases the native library and frees the tables. The class
 * also declares the reader library's entry points and the C runtime calloc/free used for that
 * memory. The tables are shared static state: Form2 reads them row by row and stops at the first
 * entry whose ID is empty.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
internal unsafe partial class Module1
{
    /// <summary>
    /// The same index i in all_id, all_name, in_out and all_datetime describes one cardholder.
    /// </summary>
    internal static sbyte** all_id, all_name;
    /// <summary>
    /// One byte per cardholder: Form2 shows 1 as entered and any other value as left.
    /// </summary>
    internal static sbyte* in_out;
    /// <summary>
    /// Holds DateTime values in binary form, so readers must decode them with DateTime.FromBinary.
    /// </summary>
    internal static long* all_datetime;
    [DllImport("felica.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static extern bool initialize_library();//初期化
    [DllImport("felica.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static extern bool open_reader_writer_auto();//リーダライタの自動オープン
    [DllImport("felica.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static extern bool polling_and_get_card_information(structure_polling* input, byte* buffer, structure_card_information* card_output);//ポーリングとカード情報の取得
    [DllImport("felica.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static extern bool close_reader_writer();//リーダライタのクローズ
    [DllImport("felica.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static extern bool dispose_library();//ライブラリの破棄
    [DllImport("felica.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static extern bool polling_and_read_block_without_encryption(structure_polling* input_polling, input_structure_read_block_without_encryption* input, structure_card_information* card_output, output_structure_read_block_without_encryption* output);
    [DllImport("msvcrt.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* calloc(uint n, uint size);//メモリ割当
    [DllImport("msvcrt.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl, SetLastError = true), SuppressUnmanagedCodeSecurity]
    public unsafe static extern void free(void* p);//メモリ開放

    [STAThread]
    internal static int Main(string[] args)
    {
        // Each slot holds one pointer and is sized to it, so the layout fits a 32- or 64-bit process.
        // Space is reserved for 20000 cardholders.
        all_id = (sbyte**)calloc(20000u, (uint)sizeof(sbyte*));
        all_name = (sbyte**)calloc(20000u, (uint)sizeof(sbyte*));
        in_out = (sbyte*)calloc(20000u, 1u);
        all_datetime = (long*)calloc(20000u, 8u);

        for (int i = 0; i < 20000; i++)
        {
            // Each 16-byte zeroed buffer holds a null-terminated string of at most 15 characters.
            all_id[i] = (sbyte*)calloc(16u, 1u);
            all_name[i] = (sbyte*)calloc(16u, 1u);
        }

        System.Windows.Forms.Application.EnableVisualStyles();
        System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
        // Run blocks until the main form closes, so the cleanup below runs once, at exit.
        System.Windows.Forms.Application.Run(new TelraTia.Form1());
        // The reader is closed before the library is disposed.
        Module1.close_reader_writer();
        Module1.dispose_library();
        // Inner buffers are freed first, while the pointer arrays that hold them still exist.
        for (int i = 0; i < 20000; i++)
        {
            Module1.free(all_id[i]);
            Module1.free(all_name[i]);
        }
        Module1.free(all_id);
        Module1.free(all_name);
        Module1.free(in_out);
        Module1.free(all_datetime);
        return 0;
    }
    /// <summary>
    /// Returns 1 if any character from index 2 onward differs, scanning up to id's terminator, and
    /// 0 otherwise; the first two characters are ignored, so "AB12" against "XY12" gives 0 and
    /// "AB12" against "AB13" gives 1.
    /// </summary>
    internal static int id_cmp(sbyte* id, sbyte* id0)
    {
        int i = 0;
        int differs = 0;
        while (id[i] != 0)
        {
            if (id0[i] != id[i] && i >= 2)
            {
                differs = 1;
            }
            i++;
        }
        return differs;
    }
}

/// <summary>
/// Pointer-based argument structs for Module1's polling and unencrypted block-read calls; each
/// field points at caller-owned buffers, here stackalloc memory in timer1_Tick that lives only
/// during that call.
/// </summary>
internal unsafe struct structure_polling
{
    public byte* system_code;
    public byte time_slot;
}
internal unsafe struct structure_card_information
{
    public byte* card_idm;
    public byte* card_pmm;
}
internal unsafe struct input_structure_read_block_without_encryption
{
    public byte* card_idm;
    public byte number_of_services;
    public ushort* service_code_list;
    public byte number_of_blocks;
    public byte* block_list;
}
internal unsafe struct output_structure_read_block_without_encryption
{
    public byte* status_flag_1;
    public byte* status_flag_2;
    public byte* result_number_of_blocks;
    public byte* block_data;
}

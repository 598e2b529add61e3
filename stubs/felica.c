/* Stand-in for the reader and Sony's FeliCa Library (felica.dll), not the real library.
   The reader is there when FELICA_CARD is set, a card while the file it names exists:
   first line the IDm in 16 hex digits, then one line a block (0, 1, ...) of the card's service. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef unsigned char byte;
typedef struct { byte *system_code; byte time_slot; } structure_polling;
typedef struct { byte *card_idm, *card_pmm; } structure_card_information;
typedef struct { byte *card_idm, number_of_services; unsigned short *service_code_list;
    byte number_of_blocks, *block_list; } input_structure_read_block_without_encryption;
typedef struct { byte *status_flag_1, *status_flag_2, *result_number_of_blocks, *block_data; }
    output_structure_read_block_without_encryption;

static int opened;

int initialize_library(void) { return 1; }
int dispose_library(void) { return 1; }
int open_reader_writer_auto(void) { return opened = getenv("FELICA_CARD") != NULL; }
int close_reader_writer(void) { opened = 0; return 1; }

static FILE *card(byte *idm)
{
    char line[64] = "";
    FILE *f = opened ? fopen(getenv("FELICA_CARD"), "r") : NULL;
    if (f && fgets(line, sizeof line, f))
        for (int i = 0; i < 8; i++)
            sscanf(line + 2 * i, "%2hhx", &idm[i]);
    return f;
}

int polling_and_get_card_information(structure_polling *polling, byte *number_of_cards,
    structure_card_information *card_information)
{
    FILE *f = card(card_information->card_idm);
    if (!(*number_of_cards = f != NULL))
        return 0;
    memset(card_information->card_pmm, 0, 8);
    fclose(f);
    return 1;
}

int polling_and_read_block_without_encryption(structure_polling *polling,
    input_structure_read_block_without_encryption *input, structure_card_information *card_information,
    output_structure_read_block_without_encryption *output)
{
    byte blocks[256][16] = {{0}};
    char line[64];
    int count = 0;
    FILE *f = card(card_information->card_idm);
    if (!f)
        return 0;
    while (count < 256 && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\n")] = 0;
        strncpy((char *)blocks[count++], line, 16);
    }
    fclose(f);
    for (int i = 0; i < input->number_of_blocks; i++) {
        if (input->block_list[2 * i + 1] >= count)
            return 0;
        memcpy(output->block_data + 16 * i, blocks[input->block_list[2 * i + 1]], 16);
    }
    *output->status_flag_1 = *output->status_flag_2 = 0;
    *output->result_number_of_blocks = input->number_of_blocks;
    return 1;
}

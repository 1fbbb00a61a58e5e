/*
 * Stand-in for the printer: the FP106 hot-foil printer and its USB library foil_print_usb.dll,
 * which exist only as hardware and a Windows binary. It plays the printer for NativeWrapper
 * (CreateDevice, DestroyDevice, SendCommand, SetImageFull): each reply goes to the dispatch
 * callback as a frame (9-byte header, payload, 2-byte tail) built from what was sent, a wrong
 * length goes to the error callback, and every call is written as one line on stderr.
 * Built by stubs/stubs.targets as libfoil_print_usb.so beside the program.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

typedef void (*DispatchFunc)(uint16_t cmd, uint8_t success, const uint8_t *data, uint32_t length);
typedef void (*ErrorFunc)(uint8_t dir, int32_t code);

enum { GETVERSION = 1, STARTCONVERTAION = 11, DATAIMAGECOMPLETE = 211,
       APPLYCONFIGURATIONS = 241, PARAMPRINT = 242, GETSTATUS = 243 };
enum { DIRECTION_SEND = 0, ERROR_LENGTH = 1, ERROR_COMMAND = 2, ERROR_CLOSED = 3 };
enum { LINE_BYTES = 156, HEADER = 9, TAIL = 2 };

static const char VERSION[] = "FP106 stub  version 1.00";   /* device (12 chars), version (12) */

static DispatchFunc dispatch;
static ErrorFunc error;
static int configured, parameters, dataOn;
static uint8_t temperature;

static void trace(const char *call, unsigned cmd, const uint8_t *data, uint32_t len)
{
    fprintf(stderr, "foil_print_usb: %s 0x%02X len=%u:", call, cmd, len);
    for (uint32_t i = 0; i < len && i < 32; i++) fprintf(stderr, " %02X", data[i]);
    fprintf(stderr, len > 32 ? " ...\n" : "\n");
}

/* Frame: 0xAA, cmd (u16), success, payload length (u32), 0; payload; sum of the payload (u16). */
static void reply(uint16_t cmd, const uint8_t *payload, uint32_t len)
{
    uint8_t frame[HEADER + 64 + TAIL] = { 0xAA, cmd & 0xFF, cmd >> 8, 1, len & 0xFF, len >> 8 & 0xFF, len >> 16 & 0xFF, len >> 24 };
    uint16_t sum = 0;
    for (uint32_t i = 0; i < len; i++) sum += frame[HEADER + i] = payload[i];
    frame[HEADER + len] = sum & 0xFF;
    frame[HEADER + len + 1] = sum >> 8;
    dispatch(cmd, 1, frame, HEADER + len + TAIL);
}

static int fail(int code)
{
    fprintf(stderr, "foil_print_usb: error %d\n", code);
    if (error) error(DIRECTION_SEND, code);
    return code;
}

int CreateDevice(DispatchFunc cbProto, ErrorFunc cbError)
{
    fprintf(stderr, "foil_print_usb: CreateDevice\n");
    dispatch = cbProto;
    error = cbError;
    configured = parameters = dataOn = temperature = 0;   /* a new connection starts from what it is sent */
    return 0;
}

void DestroyDevice(void)
{
    fprintf(stderr, "foil_print_usb: DestroyDevice\n");
    dispatch = NULL;
    error = NULL;
}

int SendCommand(uint16_t cmd, const uint8_t *arr, int32_t len)
{
    trace("SendCommand", cmd, arr, len < 0 ? 0 : len);
    if (!dispatch) return fail(ERROR_CLOSED);
    int expected = cmd == GETVERSION ? 0 : cmd == APPLYCONFIGURATIONS ? 9 : cmd == PARAMPRINT ? 19
                 : cmd == GETSTATUS ? 1 : cmd == STARTCONVERTAION ? 6 : -1;
    if (expected < 0) return fail(ERROR_COMMAND);
    if (len != expected) return fail(ERROR_LENGTH);

    switch (cmd) {
    case GETVERSION:
        reply(cmd, (const uint8_t *)VERSION, sizeof VERSION - 1);
        break;
    case APPLYCONFIGURATIONS:
        configured = 1;
        reply(cmd, arr, len);
        break;
    case PARAMPRINT:
        parameters = 1;
        temperature = arr[15];   /* MIN_TEMPERATURE */
        reply(cmd, arr, len);
        break;
    case GETSTATUS: {
        uint8_t status[15] = { 0 };
        status[0] = temperature;                 /* TempHead */
        status[1] = 1;                           /* TypeHead: 106 */
        status[5] = configured && parameters;    /* StateStart: ready */
        status[14] = dataOn;                     /* DataON */
        reply(cmd, status, sizeof status);
        break;
    }
    case STARTCONVERTAION:
        dataOn = 0;
        reply(cmd, arr, len);
        break;
    }
    return 0;
}

int SetImageFull(const uint8_t *arr, uint32_t len)
{
    trace("SetImageFull", DATAIMAGECOMPLETE, arr, len);
    if (!dispatch) return fail(ERROR_CLOSED);
    if (len == 0 || len % LINE_BYTES) return fail(ERROR_LENGTH);
    dataOn = 1;
    reply(DATAIMAGECOMPLETE, NULL, 0);
    return 0;
}

/*
 * Ushort option numbers; the values skip 2 to 9 and 19, so casting those gives unnamed values.
 */
namespace Transport
{
    public enum ConfigOption : ushort
    {
        ReturnQueryData = 0,
        RestartCommunications = 1,
        ClearCounters = 10,
        ReturnBusMessageCount = 11,
        ReturnBusCommunicationErrorCount = 12,
        ReturnBusExceptionErrorCount = 13,
        ReturnServerMessageCount = 14,
        ReturnServerNoResponseCount = 15,
        ReturnServerNakCount = 16,
        ReturnServerBusyCount = 17,
        ReturnBusCharacterOverrunCount = 18,
        ClearOverrunCounter = 20,
    }
}

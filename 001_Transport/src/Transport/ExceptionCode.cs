namespace Transport
{
    /// <summary>
    /// Success (0) means no exception. Codes 7 to 9 have no member here.
    /// </summary>
    public enum ExceptionCode : byte
    {
        Success = 0,
        IllegalFunction = 1,
        IllegalDataAddress = 2,
        IllegalDataValue = 3,
        ServerDeviceFailure = 4,
        Acknowledge = 5,
        ServerDeviceBusy = 6,
        GatewayPathUnavailable = 10,
        GatewayTargetNoResponse = 11,
    }
}

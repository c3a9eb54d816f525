/*
 * Byte-sized function numbers with gaps; casting an unlisted code such as 7 yields an unnamed
 * value.
 */
namespace Transport
{
    public enum FunctionCode : byte
    {
        ReadCoils = 1,
        ReadDiscreteInputs = 2,
        ReadHoldingRegisters = 3,
        ReadInputRegisters = 4,
        WriteSingleCoil = 5,
        WriteSingleRegister = 6,
        Diagnostics = 8,
        GetCommEventCounter = 11,
        WriteMultipleCoils = 15,
        WriteMultipleRegisters = 16,
        MaskWriteRegister = 22,
        ReadWriteMultipleRegisters = 23,
        ReadDeviceIdentification = 43,
    }
}

namespace LORRIMEX
{
    /// <summary>
    /// The four data areas, numbered 0 to 3. The default value is Coils.
    /// </summary>
    public enum RModbusArea : int
    {
        Coils = 0,
        DiscreteInputs = 1,
        HoldingRegisters = 2,
        InputRegisters = 3,
        // The names the program (002) uses, same values.
        Discrete = DiscreteInputs,
        Holding = HoldingRegisters,
        HoldingRegister = HoldingRegisters,
        Input = InputRegisters,
    }
}

namespace ModbusTester
{
    /// <summary>
    /// Tipo di collegamento al server Modbus.
    /// </summary>
    public enum LinkKind
    {
        /// <summary>
        /// Names are in Italian to match the UI; the order of members sets each value's number, so
        /// reordering changes stored or bound values.
        /// </summary>
        Tcp,        // Modbus TCP nativo (MBAP)
        RtuSerial,  // RTU su porta seriale RS-485/RS-232
        RtuTcp     // RTU incapsulato in TCP (convertitori seriale-Ethernet)
    }

    public enum ThemeMode
    {
        Sistema,
        Chiaro,
        Scuro
    }

    /// <summary>Come presentare il valore del registro nella lista.</summary>
    public enum ValueFormat
    {
        // Conversioni di parola base
        UInt16,
        Int16,
        Hex16,
        Binary16,
        Ascii,
        // Valori a 32 bit — combinano due word consecutive
        Int32,
        UInt32,
        Float32,
        // Valori a 64 bit — combinano quattro word consecutive
        Int64,
        UInt64,
        Float64
    }

    /// <summary>Ordine delle word per i valori a 32 bit.</summary>
    public enum WordOrder
    {
        /// <summary>
        /// The letters give the order in which words are combined into the value; ABCD keeps the
        /// register order as read.
        /// </summary>
        ABCD,
        CDAB,
        BADC,
        DCBA
    }
}

namespace Toolkit
{
    /// <summary>
    /// One line of the PairFile setting table: a label and the key material stored under it
    /// (for a file, the key its transfers use).
    /// </summary>
    public class KeyExchange
    {
        public string Label = "";
        public string KeyMaterial = "";
    }
}

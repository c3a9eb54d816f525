namespace Transport
{
    /// <summary>
    /// Failed is -1, so every other state is 0 or above. The default value is Idle.
    /// </summary>
    public enum ProcessState : int
    {
        Failed = -1,
        Idle = 0,
        Started = 1,
        Sending = 2,
        Waiting = 3,
        Receiving = 4,
        Parsing = 5,
        Validating = 6,
        Completed = 7,
        Closed = 8,
    }
}

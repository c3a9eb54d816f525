namespace Toolkit
{
    /// <summary>
    /// The error kind of ExpressionEvaluator, ordered by number, from None at 0 to UnknownIdentifier at 8.
    /// </summary>
    public enum LogLevel : int
    {
        None = 0,
        SyntaxError = 1,
        LimitExceeded = 2,
        DomainError = 3,
        WrongArgumentCount = 4,
        DivisionByZero = 5,
        UnbalancedParentheses = 6,
        UnknownFunction = 7,
        UnknownIdentifier = 8,
    }
}

using Toolkit;
using Xunit;

namespace Tests.Toolkit
{
    public class ExpressionEvaluatorTests
    {
        [Fact]
        public void EvaluatesWithPrecedenceFunctionsAndConstants()
        {
            Assert.Equal(29.0, ExpressionEvaluator.Evaluate("2 + 3 * (4 - 1) ^ 2"));
            Assert.Equal(7.0, ExpressionEvaluator.Evaluate("sqr(16) + max(1, 3)"));
            Assert.Equal(System.Math.PI * 2, ExpressionEvaluator.Evaluate("2*pi"), 12);
        }

        [Theory]
        [InlineData("1 / (2 - 2)", LogLevel.DivisionByZero)]
        [InlineData("(4 / 0 * 2) + 1", LogLevel.DivisionByZero)]
        [InlineData("(1 + 2", LogLevel.UnbalancedParentheses)]
        [InlineData("1 + speed", LogLevel.UnknownIdentifier)]
        [InlineData("speed(1)", LogLevel.UnknownFunction)]
        public void EachFaultGivesItsError(string expression, LogLevel expected)
        {
            Assert.False(ExpressionEvaluator.TryEvaluate(expression, out _, out LogLevel error));
            Assert.Equal(expected, error);
            var thrown = Assert.Throws<ConfigException>(() => ExpressionEvaluator.Evaluate(expression));
            Assert.Equal(expected, thrown.Source);
        }
    }
}

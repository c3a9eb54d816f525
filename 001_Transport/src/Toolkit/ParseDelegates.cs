/*
 * Two try-parse shapes yielding a double, the second also taking a tag.
 */
namespace Toolkit
{
    public delegate bool TryParseValue(string text, out double value);

    public delegate bool TryParseTaggedValue(string text, string tag, out double value);
}

/*
 * Evaluates a text expression to a double with a recursive-descent parser in which each precedence
 * level calls the next tighter one: or, and, equality, comparison, additive, multiplicative,
 * power, unary, primary. A single ExpressionReader carries the input and a cursor that every level
 * advances. Parsing does not throw on errors: they are written to the per-thread lastError, the
 * failing piece yields 0, and TryEvaluate reports failure afterwards, which Evaluate turns into a
 * ConfigException. Names not matched by the built-in functions and constants go to the
 * FunctionLookup and ConstantLookup delegates, and SuppressErrors lets short-circuited operands be
 * skipped without errors or lookups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using App.Text;

namespace Toolkit
{
    /// <summary>
    /// Every member is static, so the reader is the only object kept for a call. The lookup
    /// delegates set here apply to all callers on all threads, while the error code is kept
    /// separately for each thread.
    /// </summary>
    public static class ExpressionEvaluator
    {
        /// <summary>
        /// ReadIdentifier applies the same limit of 32 as a literal: it keeps the first 32
        /// characters of a longer name and sets LimitExceeded.
        /// </summary>
        private const int MaxIdentifierLength = 32;

        /// <summary>
        /// ParsePrimary and EvaluateArgument use the same bound as a literal: argument text of 4096
        /// characters or more is rejected with LimitExceeded.
        /// </summary>
        private const int MaxExpressionLength = 4096;

        /// <summary>
        /// The same limit of 16 appears as a literal in ParsePrimary, which rejects a call with
        /// more than 16 top-level arguments.
        /// </summary>
        private const int MaxArgumentCount = 16;

        /// <summary>
        /// Shared source for the two random built-ins. It is created once when the class is
        /// initialized, so consecutive calls continue one sequence.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// Error of the evaluation in progress on this thread. ThreadStatic gives each thread its
        /// own copy, so evaluations on different threads do not overwrite each other's result.
        /// TryEvaluate resets it to None before each parse. Most writes overwrite it
        /// unconditionally, so when several errors occur, the last one written is reported.
        /// </summary>
        [ThreadStatic]
        private static LogLevel lastError;

        /// <summary>
        /// Fallback for identifiers that are neither built-in constants nor followed by '('. It
        /// receives the upper-cased name and returns false when the name is unknown. Unlike
        /// lastError, it is one value shared by all threads.
        /// </summary>
        private static TryParseValue constantLookup;

        /// <summary>
        /// Fallback for calls that the built-ins do not handle. It receives the upper-cased name
        /// and the raw, unevaluated argument text between the parentheses, and returns the result
        /// through its out parameter.
        /// </summary>
        private static TryParseTaggedValue functionLookup;

        /// <summary>
        /// Cursor over one input string. The top-level expression and each function argument get
        /// their own reader, so Position always indexes into that reader's Input.
        /// </summary>
        private class ExpressionReader
        {

            public readonly string Input;

            /// <summary>
            /// Index of the next unread character. It may equal Input.Length, which the peek
            /// methods report as '\0'.
            /// </summary>
            public int Position;

            /// <summary>
            /// When true, the parse functions still move Position across the text but neither
            /// record errors nor call built-ins or lookup delegates; calls and non-built-in names
            /// then give 0. ParseAnd and ParseOr set it around an operand whose value cannot change
            /// the result, and restore the previous value afterwards.
            /// </summary>
            public bool SuppressErrors;

            public ExpressionReader(string input)
            {
                this.Input = input;
                this.Position = 0;
                this.SuppressErrors = false;
            }

            /// <summary>
            /// Only space and tab count as whitespace. A newline or other control character stays
            /// in place and ends up as a syntax error or as unread trailing text.
            /// </summary>
            public void SkipWhitespace()
            {
                while (this.Position < this.Input.Length && (this.Input[this.Position] == ' ' || this.Input[this.Position] == '\t'))
                {
                    this.Position++;
                }
            }

            /// <summary>
            /// Returns the next non-blank character without consuming it, or '\0' at the end. It
            /// moves Position past the blanks, which is why later code can index Input[Position]
            /// directly after a peek.
            /// </summary>
            public char PeekChar()
            {
                this.SkipWhitespace();
                char result;
                if (this.Position < this.Input.Length)
                {
                    result = this.Input[this.Position];
                }
                else
                {
                    result = '\0';
                }
                return result;
            }

            /// <summary>
            /// Looks at a character relative to Position without skipping blanks and without
            /// moving. An index at or past the end yields '\0'.
            /// </summary>
            public char PeekAhead(int offset)
            {
                int index = this.Position + offset;
                char result;
                if (index < this.Input.Length)
                {
                    result = this.Input[index];
                }
                else
                {
                    result = '\0';
                }
                return result;
            }

            /// <summary>
            /// Consumes the expected character only when it is the next non-blank one. On a
            /// mismatch, the preceding blanks are still skipped.
            /// </summary>
            public bool TryConsume(char expected)
            {
                bool result;
                if (this.PeekChar() == expected)
                {
                    this.Position++;
                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Error code of the last evaluation run on the calling thread; it is None after a success.
        /// </summary>
        public static LogLevel LastError
        {
            get
            {
                return lastError;
            }
        }

        /// <summary>
        /// Setting it replaces the lookup for every thread. With null, any name outside the
        /// built-in constants fails with UnknownIdentifier.
        /// </summary>
        public static TryParseValue ConstantLookup
        {
            get
            {
                return constantLookup;
            }
            set
            {
                constantLookup = value;
            }
        }

        /// <summary>
        /// Setting it affects all threads. With null, any call name outside the built-ins fails
        /// with UnknownFunction.
        /// </summary>
        public static TryParseTaggedValue FunctionLookup
        {
            get
            {
                return functionLookup;
            }
            set
            {
                functionLookup = value;
            }
        }

        /// <summary>
        /// Throwing form of TryEvaluate. It returns the value on success; otherwise it raises
        /// ConfigException carrying the error code, the expression and a message built from
        /// string-table text around them.
        /// </summary>
        public static double Evaluate(string expression)
        {
            double value;
            LogLevel error;
            double result;
            if (TryEvaluate(expression, out value, out error))
            {
                result = value;
            }
            else
            {
                throw new ConfigException(error, expression, StringTable.GetCachedString1046() + error.ToString() + StringTable.GetCachedString1047() + expression + StringTable.GetString592());
            }
            return result;
        }

        /// <summary>
        /// Parses the whole expression in one pass from ParseOr. It succeeds only if no error was
        /// recorded and nothing but blanks remains. value holds whatever the parse produced even on
        /// failure: "1 2" gives 1 together with SyntaxError.
        /// </summary>
        public static bool TryEvaluate(string expression, out double value, out LogLevel error)
        {
            // Reset first because lastError persists on the thread from earlier calls, and the
            // later steps only write it on failure.
            lastError = LogLevel.None;
            value = 0.0;
            bool result;
            // A null expression fails with SyntaxError and value 0 without parsing.
            if (expression == null)
            {
                lastError = LogLevel.SyntaxError;
                error = lastError;
                result = false;
            }
            else
            {
                ExpressionReader reader = new ExpressionReader(expression);
                // ParseOr returns once it meets a character that no level accepts, such as a
                // second number or a stray ')', leaving Position on it.
                value = ParseOr(reader);
                reader.SkipWhitespace();
                // Leftover text is reported only when no earlier error was recorded, so a specific
                // code such as DivisionByZero is not replaced. Example: "2)" stops after the 2, at
                // ')', and fails with SyntaxError.
                if (reader.Position < reader.Input.Length && lastError == LogLevel.None)
                {
                    lastError = LogLevel.SyntaxError;
                }
                error = lastError;
                result = (lastError == LogLevel.None);
            }
            return result;
        }

        /// <summary>
        /// Splits text at commas that are not inside parentheses and keeps each piece untrimmed:
        /// "a,(b,c), d" gives "a", "(b,c)" and " d". Null or empty text gives an empty array.
        /// Parentheses are only counted: an extra ')' drives depth below zero, and commas then stop
        /// splitting until a '(' brings the depth back to zero.
        /// </summary>
        public static string[] SplitArguments(string text)
        {
            string[] result;
            if (string.IsNullOrEmpty(text))
            {
                result = new string[0];
            }
            else
            {
                List<string> list = new List<string>();
                int depth = 0;
                int start = 0;
                for (int i = 0; i < text.Length; i++)
                {
                    char ch = text[i];
                    if (ch == '(')
                    {
                        depth++;
                    }
                    else
                    {
                        if (ch == ')')
                        {
                            depth--;
                        }
                        else
                        {
                            if (ch == ',' && depth == 0)
                            {
                                list.Add(text.Substring(start, i - start));
                                start = i + 1;
                            }
                        }
                    }
                }
                // The text after the last top-level comma is always added. So n top-level commas
                // give n + 1 pieces, and a trailing comma yields a final empty piece.
                list.Add(text.Substring(start));
                result = list.ToArray();
            }
            return result;
        }

        /// <summary>
        /// Reads a letter followed by letters, digits or underscores, and returns it upper-cased
        /// with the invariant culture, so the case of the input does not matter to anything
        /// downstream. If the next non-blank character is not a letter, it returns a string-table
        /// value without consuming anything.
        /// </summary>
        private static string ReadIdentifier(ExpressionReader reader)
        {
            reader.SkipWhitespace();
            string result;
            if (reader.Position >= reader.Input.Length)
            {
                result = StringTable.LookupString2();
            }
            else
            {
                if (!char.IsLetter(reader.Input[reader.Position]))
                {
                    result = StringTable.LookupString2();
                }
                else
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    // Characters past the 32nd are still consumed, so the cursor lands after the
                    // whole name; they are dropped and LimitExceeded is set. A 40-character name
                    // yields its first 32 characters, with Position advanced by 40.
                    while (reader.Position < reader.Input.Length && (char.IsLetterOrDigit(reader.Input[reader.Position]) || reader.Input[reader.Position] == '_'))
                    {
                        if (stringBuilder.Length < 32)
                        {
                            stringBuilder.Append(char.ToUpper(reader.Input[reader.Position], CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            lastError = LogLevel.LimitExceeded;
                        }
                        reader.Position++;
                    }
                    result = stringBuilder.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a decimal literal made of digits, '.' and ',' plus an optional exponent, then
        /// converts it with the invariant culture. On an empty or unparseable literal, it records
        /// SyntaxError unless errors are suppressed, and returns 0.
        /// </summary>
        private static double ReadNumber(ExpressionReader reader)
        {
            reader.SkipWhitespace();
            StringBuilder stringBuilder = new StringBuilder();
            // A comma is read as a decimal point, so "1,5" is 1.5 at top level. Inside call
            // arguments, the text has already been split at top-level commas, so there a comma
            // separates arguments instead. Several dots are accepted here and then rejected by
            // TryParse: "1.2.3" gives SyntaxError.
            while (reader.Position < reader.Input.Length && (char.IsDigit(reader.Input[reader.Position]) || reader.Input[reader.Position] == '.' || reader.Input[reader.Position] == ','))
            {
                char ch = reader.Input[reader.Position++];
                if (ch == ',')
                {
                    ch = '.';
                }
                stringBuilder.Append(ch);
            }
            // An exponent is taken only after at least one mantissa character, and only when 'e'
            // or 'E' is followed by a digit, optionally after one sign. "2e3" becomes 2000 and
            // "2e-1" becomes 0.2, while in "2e" or "2e+" the 'e' is left unread for the caller.
            if (stringBuilder.Length > 0 && reader.Position < reader.Input.Length)
            {
                if (reader.Input[reader.Position] == 'E' || reader.Input[reader.Position] == 'e')
                {
                    int exponentIndex = reader.Position + 1;
                    if (exponentIndex < reader.Input.Length)
                    {
                        if (reader.Input[exponentIndex] == '+' || reader.Input[exponentIndex] == '-')
                        {
                            exponentIndex++;
                        }
                    }
                    if (exponentIndex < reader.Input.Length && char.IsDigit(reader.Input[exponentIndex]))
                    {
                        stringBuilder.Append('e');
                        // Skips the input's 'e' or 'E'; a lowercase 'e' was already appended in
                        // its place.
                        reader.Position++;
                        if (reader.Position < reader.Input.Length && (reader.Input[reader.Position] == '+' || reader.Input[reader.Position] == '-'))
                        {
                            stringBuilder.Append(reader.Input[reader.Position++]);
                        }
                        while (reader.Position < reader.Input.Length && char.IsDigit(reader.Input[reader.Position]))
                        {
                            stringBuilder.Append(reader.Input[reader.Position++]);
                        }
                    }
                }
            }
            double result;
            if (stringBuilder.Length == 0)
            {
                if (!reader.SuppressErrors)
                {
                    lastError = LogLevel.SyntaxError;
                }
                result = 0.0;
            }
            else
            {
                double parsed;
                // NumberStyles.Float with the invariant culture accepts the normalized text, which
                // by now contains only digits, '.', 'e' and a sign after 'e'.
                if (!double.TryParse(stringBuilder.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                {
                    if (!reader.SuppressErrors)
                    {
                        lastError = LogLevel.SyntaxError;
                    }
                    result = 0.0;
                }
                else
                {
                    result = parsed;
                }
            }
            return result;
        }

        /// <summary>
        /// Consumes the keyword only when the upper-cased input matches it character for character
        /// and the next character does not continue a name. So a keyword immediately followed by a
        /// letter, digit or underscore is left as part of a longer identifier. On failure, only
        /// leading blanks are consumed.
        /// </summary>
        private static bool MatchKeyword(ExpressionReader reader, string keyword)
        {
            reader.SkipWhitespace();
            bool result;
            // Too few characters left means no match; this check also keeps the index in the loop
            // below in range.
            if (reader.Position + keyword.Length > reader.Input.Length)
            {
                result = false;
            }
            else
            {
                for (int i = 0; i < keyword.Length; i++)
                {
                    if (char.ToUpper(reader.Input[reader.Position + i], CultureInfo.InvariantCulture) != keyword[i])
                    {
                        result = false;
                        return result;
                    }
                }
                // Word-boundary check: the keyword must end at the end of input or before a
                // character that cannot belong to a name.
                int next = reader.Position + keyword.Length;
                if (next < reader.Input.Length)
                {
                    if (char.IsLetterOrDigit(reader.Input[next]) || reader.Input[next] == '_')
                    {
                        result = false;
                        return result;
                    }
                }
                reader.Position += keyword.Length;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Same top-level comma split as SplitArguments, returned as a list for ParsePrimary.
        /// Blanks around each piece are kept and are skipped when the piece is parsed.
        /// </summary>
        private static List<string> SplitArgumentList(string text)
        {
            List<string> list = new List<string>();
            List<string> result;
            if (string.IsNullOrEmpty(text))
            {
                result = list;
            }
            else
            {
                int depth = 0;
                int start = 0;
                for (int i = 0; i < text.Length; i++)
                {
                    char ch = text[i];
                    if (ch == '(')
                    {
                        depth++;
                    }
                    else
                    {
                        if (ch == ')')
                        {
                            depth--;
                        }
                        else
                        {
                            if (ch == ',' && depth == 0)
                            {
                                list.Add(text.Substring(start, i - start));
                                start = i + 1;
                            }
                        }
                    }
                }
                list.Add(text.Substring(start));
                result = list;
            }
            return result;
        }

        /// <summary>
        /// Evaluates one argument piece with its own reader. It passes the suppression flag
        /// through, so an argument inside a skipped branch records nothing. An empty piece, as in
        /// "F(1,)", is a SyntaxError, and a piece of 4096 characters or more is LimitExceeded; both
        /// give 0.
        /// </summary>
        private static double EvaluateArgument(string text, bool suppressErrors)
        {
            double result;
            if (text == null || text.Length == 0)
            {
                if (!suppressErrors)
                {
                    lastError = LogLevel.SyntaxError;
                }
                result = 0.0;
            }
            else
            {
                if (text.Length >= 4096)
                {
                    if (!suppressErrors)
                    {
                        lastError = LogLevel.LimitExceeded;
                    }
                    result = 0.0;
                }
                else
                {
                    result = ParseOr(new ExpressionReader(text)
                    {
                        SuppressErrors = suppressErrors
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Evaluates a built-in function for an upper-cased name. The return value says whether the
        /// name was recognized, not whether evaluation succeeded. Domain errors, wrong counts for
        /// the multi-argument names and a zero divisor set lastError, leave value at 0 and still
        /// return true, so ParsePrimary does not go on to FunctionLookup. false means no built-in
        /// took the name.
        /// </summary>
        private static bool TryCallBuiltin(string name, double[] args, int count, out double value)
        {
            value = 0.0;
            // One-argument functions are handled first. With count 1, names of length 2 and 3 are
            // matched here. Anything unmatched, and any one-argument name called with another
            // count, continues to the checks below and returns false there unless it is one of
            // those names.
            if (count == 1)
            {
                double argument = args[0];
                if (name != null)
                {
                    int length = name.Length;
                    if (length != 2)
                    {
                        if (length == 3)
                        {
                            char middle = name[1];
                            // Length-3 names are dispatched on their second character first, and
                            // then the whole name is compared, so each comparison runs only for
                            // names that can match.
                            if (middle != 'I')
                            {
                                if (middle != 'O')
                                {
                                    if (middle != 'A')
                                    {
                                        if (middle != 'Q')
                                        {
                                            if (middle != 'N')
                                            {
                                                if (middle != 'X')
                                                {
                                                    if (middle != 'S')
                                                    {
                                                        if (middle != 'B')
                                                        {
                                                            if (middle == 'G')
                                                            {
                                                                if (name == StringTable.StringEntry1059())
                                                                {
                                                                    value = 0.0;
                                                                    // Yields -1, 0 or 1 by the sign of the argument. NaN
                                                                    // fails both comparisons and gives 0.
                                                                    if (argument < 0.0)
                                                                    {
                                                                        value = -1.0;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (argument > 0.0)
                                                                        {
                                                                            value = 1.0;
                                                                        }
                                                                    }
                                                                    return true;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (name == StringTable.StringEntry1058())
                                                            {
                                                                value = Math.Abs(argument);
                                                                return true;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (name == StringTable.StringEntry1057())
                                                        {
                                                            value = Math.Exp(argument);
                                                            return true;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (name == StringTable.StringEntry1056())
                                                    {
                                                        value = Math.Exp(argument);
                                                        return true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (name == StringTable.StringEntry1053())
                                                {
                                                    // Non-positive input is a DomainError: value stays 0
                                                    // and true is returned, so the name is not tried
                                                    // elsewhere. Positive input gives the base-10
                                                    // logarithm; 1000 gives 3.
                                                    if (argument <= 0.0)
                                                    {
                                                        lastError = LogLevel.DomainError;
                                                        return true;
                                                    }
                                                    value = Math.Log10(argument);
                                                    return true;
                                                }
                                                else
                                                {
                                                    if (name == StringTable.StringEntry1054())
                                                    {
                                                        value = Math.Floor(argument);
                                                        return true;
                                                    }
                                                    if (name == StringTable.StringEntry1055())
                                                    {
                                                        // The argument is truncated toward zero to an
                                                        // exclusive upper bound, raised to at least 1. 6.9
                                                        // gives Next(6), a whole number from 0 to 5; 0 or a
                                                        // negative argument gives Next(1), which is always
                                                        // 0.
                                                        int upperBound = (int)argument;
                                                        if (upperBound < 1)
                                                        {
                                                            upperBound = 1;
                                                        }
                                                        value = (double)random.Next(upperBound);
                                                        return true;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (name == StringTable.StringEntry1052())
                                            {
                                                // Negative input is a DomainError; 0 and positive
                                                // input give the square root.
                                                if (argument < 0.0)
                                                {
                                                    lastError = LogLevel.DomainError;
                                                    return true;
                                                }
                                                value = Math.Sqrt(argument);
                                                return true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (name == StringTable.StringEntry1051())
                                        {
                                            value = Math.Tan(argument);
                                            return true;
                                        }
                                    }
                                }
                                else
                                {
                                    if (name == StringTable.GetCachedString1049())
                                    {
                                        value = Math.Cos(argument);
                                        return true;
                                    }
                                    if (name == StringTable.GetCachedString1050())
                                    {
                                        // Natural logarithm, with the same rule as the base-10
                                        // one: 0 or less is a DomainError with value 0.
                                        if (argument <= 0.0)
                                        {
                                            lastError = LogLevel.DomainError;
                                            return true;
                                        }
                                        value = Math.Log(argument);
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                if (name == StringTable.GetCachedString1048())
                                {
                                    value = Math.Sin(argument);
                                    return true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The only two-character name computes the base-10 logarithm, with the
                        // same DomainError rule for non-positive input.
                        if (name == StringTable.StringEntry1060())
                        {
                            if (argument <= 0.0)
                            {
                                lastError = LogLevel.DomainError;
                                return true;
                            }
                            value = Math.Log10(argument);
                            return true;
                        }
                    }
                }
            }
            // Functions with other argument counts are checked in turn. Each recognized name
            // returns true, and a count it does not accept sets WrongArgumentCount.
            bool result;
            if (name == StringTable.StringEntry1061())
            {
                // Random fraction in [0, 1) from Random.NextDouble. It accepts zero or one
                // argument and does not use the argument.
                if (count > 1)
                {
                    lastError = LogLevel.WrongArgumentCount;
                    result = true;
                }
                else
                {
                    value = random.NextDouble();
                    result = true;
                }
            }
            else
            {
                if (name == StringTable.StringEntry1062())
                {
                    if (count != 2)
                    {
                        lastError = LogLevel.WrongArgumentCount;
                        result = true;
                    }
                    else
                    {
                        // Math.Pow records no error: a negative base with a fractional exponent
                        // gives NaN and still succeeds.
                        value = Math.Pow(args[0], args[1]);
                        result = true;
                    }
                }
                else
                {
                    if (name == StringTable.StringEntry1063())
                    {
                        if (count != 2)
                        {
                            lastError = LogLevel.WrongArgumentCount;
                            result = true;
                        }
                        else
                        {
                            // The first argument is y and the second is x, as Math.Atan2 takes
                            // them, so (1, 0) gives pi/2.
                            value = Math.Atan2(args[0], args[1]);
                            result = true;
                        }
                    }
                    else
                    {
                        if (name == StringTable.StringEntry1064())
                        {
                            if (count != 2)
                            {
                                lastError = LogLevel.WrongArgumentCount;
                                result = true;
                            }
                            else
                            {
                                // A zero divisor is DivisionByZero. C# % keeps the sign of the
                                // dividend: -7 and 3 give -1, and 7.5 and 2 give 1.5.
                                if (args[1] == 0.0)
                                {
                                    lastError = LogLevel.DivisionByZero;
                                    result = true;
                                }
                                else
                                {
                                    value = args[0] % args[1];
                                    result = true;
                                }
                            }
                        }
                        else
                        {
                            if (name == StringTable.StringEntry1065())
                            {
                                if (count != 3)
                                {
                                    lastError = LogLevel.WrongArgumentCount;
                                    result = true;
                                }
                                else
                                {
                                    // Picks the second argument when the first is non-zero,
                                    // otherwise the third; NaN counts as non-zero. Here all three
                                    // have already been evaluated, unlike the three-argument
                                    // handling of this name in ParsePrimary.
                                    value = args[2];
                                    if (args[0] != 0.0)
                                    {
                                        value = args[1];
                                    }
                                    result = true;
                                }
                            }
                            else
                            {
                                if (name == StringTable.StringEntry1066())
                                {
                                    if (count != 3)
                                    {
                                        lastError = LogLevel.WrongArgumentCount;
                                        result = true;
                                    }
                                    else
                                    {
                                        double clamped = args[0];
                                        double lower = args[1];
                                        double upper = args[2];
                                        // Reversed bounds are swapped first, so clamping 15 to
                                        // (10, 0) uses 0..10 and gives 10, while 5 stays 5. A NaN
                                        // value fails both comparisons and stays NaN.
                                        if (lower > upper)
                                        {
                                            double swap = lower;
                                            lower = upper;
                                            upper = swap;
                                        }
                                        if (clamped < lower)
                                        {
                                            clamped = lower;
                                        }
                                        else
                                        {
                                            if (clamped > upper)
                                            {
                                                clamped = upper;
                                            }
                                        }
                                        value = clamped;
                                        result = true;
                                    }
                                }
                                else
                                {
                                    if (name == StringTable.StringEntry1067())
                                    {
                                        if (count < 1)
                                        {
                                            lastError = LogLevel.WrongArgumentCount;
                                            result = true;
                                        }
                                        else
                                        {
                                            // Minimum over one or more arguments. Comparisons with
                                            // NaN are false, so a NaN first argument remains the
                                            // result, while a later NaN is passed over.
                                            double minimum = args[0];
                                            for (int i = 1; i < count; i++)
                                            {
                                                if (args[i] < minimum)
                                                {
                                                    minimum = args[i];
                                                }
                                            }
                                            value = minimum;
                                            result = true;
                                        }
                                    }
                                    else
                                    {
                                        if (name == StringTable.StringEntry1068())
                                        {
                                            if (count < 1)
                                            {
                                                lastError = LogLevel.WrongArgumentCount;
                                                result = true;
                                            }
                                            else
                                            {
                                                // Maximum, with the same NaN behaviour as the
                                                // minimum: values 1, NaN and 3 give 3.
                                                double maximum = args[0];
                                                for (int j = 1; j < count; j++)
                                                {
                                                    if (args[j] > maximum)
                                                    {
                                                        maximum = args[j];
                                                    }
                                                }
                                                value = maximum;
                                                result = true;
                                            }
                                        }
                                        else
                                        {
                                            // Not a built-in: false lets ParsePrimary try
                                            // FunctionLookup.
                                            result = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Built-in constants. They are checked before ConstantLookup, so these names cannot be
        /// redefined through the delegate. One name gives pi and the other gives e; anything else
        /// returns false with value 0.
        /// </summary>
        private static bool TryGetConstant(string name, out double value)
        {
            bool result;
            if (name == StringTable.StringEntry1069())
            {
                value = Math.PI;
                result = true;
            }
            else
            {
                if (name == StringTable.GetCachedString987())
                {
                    value = Math.E;
                    result = true;
                }
                else
                {
                    value = 0.0;
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Parses the tightest-binding forms: a parenthesized expression, a number, a keyword
        /// literal, a function call or a named constant. A character that can start none of these
        /// is a SyntaxError yielding 0, and nothing is consumed in that case.
        /// </summary>
        private static double ParsePrimary(ExpressionReader reader)
        {
            char ch = reader.PeekChar();
            double result;
            // End of input where an operand is needed, as in "1+", is a SyntaxError.
            if (ch == '\0')
            {
                if (!reader.SuppressErrors)
                {
                    lastError = LogLevel.SyntaxError;
                }
                result = 0.0;
            }
            else
            {
                // A group restarts at the loosest level. A missing ')' records
                // UnbalancedParentheses but still returns the inner value, so "(2+3" yields 5 with
                // an error.
                if (ch == '(')
                {
                    reader.Position++;
                    double inner = ParseOr(reader);
                    if (!reader.TryConsume(')'))
                    {
                        if (!reader.SuppressErrors)
                        {
                            lastError = LogLevel.UnbalancedParentheses;
                        }
                        result = inner;
                    }
                    else
                    {
                        result = inner;
                    }
                }
                else
                {
                    // A leading '.' or ',' also starts a number, so ".5" and ",5" both read as
                    // 0.5.
                    if (char.IsDigit(ch) || ch == '.' || ch == ',')
                    {
                        result = ReadNumber(reader);
                    }
                    else
                    {
                        if (!char.IsLetter(ch))
                        {
                            if (!reader.SuppressErrors)
                            {
                                lastError = LogLevel.SyntaxError;
                            }
                            result = 0.0;
                        }
                        else
                        {
                            // Two keywords stand for 1 and 0. They are tried before reading an
                            // identifier, and MatchKeyword's word-boundary check keeps a longer
                            // name that merely starts with a keyword from matching.
                            if (MatchKeyword(reader, StringTable.StringEntry1070()))
                            {
                                result = 1.0;
                            }
                            else
                            {
                                if (MatchKeyword(reader, StringTable.StringEntry1071()))
                                {
                                    result = 0.0;
                                }
                                else
                                {
                                    string identifier = ReadIdentifier(reader);
                                    if (string.IsNullOrEmpty(identifier))
                                    {
                                        if (!reader.SuppressErrors)
                                        {
                                            lastError = LogLevel.SyntaxError;
                                        }
                                        result = 0.0;
                                    }
                                    else
                                    {
                                        reader.SkipWhitespace();
                                        // A name followed by '(' is a call, and blanks are allowed
                                        // before the '('. The argument text is found by counting
                                        // parentheses only, so commas, operators and even invalid
                                        // text inside are left for the per-argument parse.
                                        if (reader.Position < reader.Input.Length && reader.Input[reader.Position] == '(')
                                        {
                                            reader.Position++;
                                            int argumentsStart = reader.Position;
                                            int depth = 1;
                                            // Stops on the ')' that brings depth to 0, without
                                            // stepping past it. For "F(1,(2))", the scan starts
                                            // after the first '(' and stops on the last ')',
                                            // giving the argument text "1,(2)".
                                            while (reader.Position < reader.Input.Length && depth > 0)
                                            {
                                                if (reader.Input[reader.Position] == '(')
                                                {
                                                    depth++;
                                                }
                                                else
                                                {
                                                    if (reader.Input[reader.Position] == ')')
                                                    {
                                                        depth--;
                                                    }
                                                }
                                                if (depth > 0)
                                                {
                                                    reader.Position++;
                                                }
                                            }
                                            // Running out of input before the matching ')' is
                                            // UnbalancedParentheses. The cursor is then at the
                                            // end, so nothing is left as trailing text.
                                            if (depth != 0)
                                            {
                                                if (!reader.SuppressErrors)
                                                {
                                                    lastError = LogLevel.UnbalancedParentheses;
                                                }
                                                result = 0.0;
                                            }
                                            else
                                            {
                                                int argumentsEnd = reader.Position;
                                                reader.Position++;
                                                int argumentsLength = argumentsEnd - argumentsStart;
                                                // Argument text of 4096 or more characters is
                                                // rejected before splitting.
                                                if (argumentsLength >= 4096)
                                                {
                                                    if (!reader.SuppressErrors)
                                                    {
                                                        lastError = LogLevel.LimitExceeded;
                                                    }
                                                    result = 0.0;
                                                }
                                                else
                                                {
                                                    string argumentText = reader.Input.Substring(argumentsStart, argumentsLength);
                                                    List<string> arguments = SplitArgumentList(argumentText);
                                                    int argumentCount = arguments.Count;
                                                    // Empty parentheses mean zero arguments. Blank-only
                                                    // text such as "F( )" still counts as one argument,
                                                    // which EvaluateArgument then reports as a
                                                    // SyntaxError.
                                                    if (argumentsLength == 0)
                                                    {
                                                        argumentCount = 0;
                                                    }
                                                    // More than 16 top-level arguments is LimitExceeded
                                                    // and gives 0, without evaluating any of them.
                                                    if (argumentCount > 16)
                                                    {
                                                        if (!reader.SuppressErrors)
                                                        {
                                                            lastError = LogLevel.LimitExceeded;
                                                        }
                                                        result = 0.0;
                                                    }
                                                    else
                                                    {
                                                        // The three-argument selection function is handled
                                                        // here so that only the chosen branch can report
                                                        // errors. All three arguments are parsed, but the
                                                        // branch not chosen is parsed with suppression. With
                                                        // condition 0, arguments "0, 1/0, 2" give 2 with no
                                                        // DivisionByZero. The condition itself is never
                                                        // suppressed.
                                                        if (identifier == StringTable.StringEntry1065() && argumentCount == 3)
                                                        {
                                                            // Inside a suppressed operand, all three arguments
                                                            // are parsed with suppression, which records
                                                            // nothing, and the result is 0.
                                                            if (reader.SuppressErrors)
                                                            {
                                                                for (int i = 0; i < 3; i++)
                                                                {
                                                                    EvaluateArgument(arguments[i], true);
                                                                }
                                                                result = 0.0;
                                                            }
                                                            else
                                                            {
                                                                double condition = EvaluateArgument(arguments[0], false);
                                                                double whenTrue = EvaluateArgument(arguments[1], condition == 0.0);
                                                                double whenFalse = EvaluateArgument(arguments[2], condition != 0.0);
                                                                if (condition != 0.0)
                                                                {
                                                                    result = whenTrue;
                                                                }
                                                                else
                                                                {
                                                                    result = whenFalse;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Other calls evaluate every argument first, in
                                                            // order, each with the current suppression flag.
                                                            double[] values = new double[argumentCount];
                                                            for (int j = 0; j < argumentCount; j++)
                                                            {
                                                                values[j] = EvaluateArgument(arguments[j], reader.SuppressErrors);
                                                            }
                                                            // When suppressed, neither built-ins nor
                                                            // FunctionLookup run, so skipped operands cause no
                                                            // delegate calls.
                                                            if (reader.SuppressErrors)
                                                            {
                                                                result = 0.0;
                                                            }
                                                            else
                                                            {
                                                                double builtinValue;
                                                                // Built-ins take precedence over FunctionLookup. The
                                                                // delegate sees the upper-cased name and the raw
                                                                // argument text, not the values computed above, and
                                                                // a false result from it becomes UnknownFunction.
                                                                if (TryCallBuiltin(identifier, values, argumentCount, out builtinValue))
                                                                {
                                                                    result = builtinValue;
                                                                }
                                                                else
                                                                {
                                                                    if (FunctionLookup != null)
                                                                    {
                                                                        double customValue;
                                                                        if (FunctionLookup(identifier, argumentText, out customValue))
                                                                        {
                                                                            result = customValue;
                                                                        }
                                                                        else
                                                                        {
                                                                            lastError = LogLevel.UnknownFunction;
                                                                            result = 0.0;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        lastError = LogLevel.UnknownFunction;
                                                                        result = 0.0;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            double constantValue;
                                            // A name without '(' is a constant: built-ins first,
                                            // then ConstantLookup, and UnknownIdentifier with 0
                                            // when neither knows it. While suppressed, only the
                                            // built-in constants are consulted.
                                            if (TryGetConstant(identifier, out constantValue))
                                            {
                                                result = constantValue;
                                            }
                                            else
                                            {
                                                if (reader.SuppressErrors)
                                                {
                                                    result = 0.0;
                                                }
                                                else
                                                {
                                                    double lookupValue;
                                                    if (ConstantLookup != null && ConstantLookup(identifier, out lookupValue))
                                                    {
                                                        result = lookupValue;
                                                    }
                                                    else
                                                    {
                                                        lastError = LogLevel.UnknownIdentifier;
                                                        result = 0.0;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Handles prefix '-', '+', '!' and a keyword form of logical not, each applied to a
        /// recursively parsed operand, so they stack: "--3" is 3 and "!!5" is 1. Unary operators
        /// bind tighter than '^' because ParsePower calls this method for its base: "-2^2" is 4.
        /// </summary>
        private static double ParseUnary(ExpressionReader reader)
        {
            char ch = reader.PeekChar();
            double result;
            if (ch == '-')
            {
                reader.Position++;
                result = -ParseUnary(reader);
            }
            else
            {
                if (ch == '+')
                {
                    reader.Position++;
                    result = ParseUnary(reader);
                }
                else
                {
                    if (ch == '!')
                    {
                        reader.Position++;
                        result = LogicalNot(ParseUnary(reader));
                    }
                    else
                    {
                        // The keyword form of not is matched with a word boundary, so a name
                        // merely starting with those letters is left for ParsePrimary.
                        if (MatchKeyword(reader, StringTable.StringEntry1072()))
                        {
                            result = LogicalNot(ParseUnary(reader));
                        }
                        else
                        {
                            result = ParsePrimary(reader);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maps 0 and -0 to 1, and anything else to 0; NaN is not equal to 0, so it maps to 0.
        /// </summary>
        private static double LogicalNot(double value)
        {
            double result;
            if (value == 0.0)
            {
                result = 1.0;
            }
            else
            {
                result = 0.0;
            }
            return result;
        }

        /// <summary>
        /// Comparisons and logical operators produce 1 or 0 as doubles through this method.
        /// </summary>
        private static double ToDouble(bool value)
        {
            double result;
            if (value)
            {
                result = 1.0;
            }
            else
            {
                result = 0.0;
            }
            return result;
        }

        /// <summary>
        /// Right-associative exponent: the right side is parsed by calling this method again, so
        /// "2^3^2" is 2^9 = 512, and the exponent may carry its own sign, as in "2^-1" = 0.5.
        /// Math.Pow records no error, so "(-8)^(1/3)" yields NaN and succeeds.
        /// </summary>
        private static double ParsePower(ExpressionReader reader)
        {
            double value = ParseUnary(reader);
            double result;
            if (reader.PeekChar() == '^')
            {
                reader.Position++;
                double exponent = ParsePower(reader);
                result = Math.Pow(value, exponent);
            }
            else
            {
                result = value;
            }
            return result;
        }

        /// <summary>
        /// Left-associative '*' and '/': "8/2/2" is (8/2)/2 = 2. Each operand comes from
        /// ParsePower, so "2*3^2" is 18.
        /// </summary>
        private static double ParseMultiplicative(ExpressionReader reader)
        {
            double value = ParsePower(reader);
            for (; ;)
            {
                char op = reader.PeekChar();
                if (op == '*')
                {
                    reader.Position++;
                    value *= ParsePower(reader);
                }
                else
                {
                    if (op != '/')
                    {
                        break;
                    }
                    reader.Position++;
                    double divisor = ParsePower(reader);
                    // -0.0 also counts as zero. The value becomes 0 and any further '*' or '/' in
                    // this chain is still read, so the reader moves past the whole chain.
                    if (divisor == 0.0)
                    {
                        if (!reader.SuppressErrors)
                        {
                            lastError = LogLevel.DivisionByZero;
                        }
                        value = 0.0;
                        continue;
                    }
                    value /= divisor;
                }
            }
            return value;
        }

        /// <summary>
        /// Left-associative '+' and '-': "1-2-3" is -4. Because ParseUnary takes prefix signs,
        /// "1--2" parses as 1 minus -2, which is 3.
        /// </summary>
        private static double ParseAdditive(ExpressionReader reader)
        {
            double value = ParseMultiplicative(reader);
            for (; ;)
            {
                char op = reader.PeekChar();
                if (op == '+')
                {
                    reader.Position++;
                    value += ParseMultiplicative(reader);
                }
                else
                {
                    if (op != '-')
                    {
                        break;
                    }
                    reader.Position++;
                    value -= ParseMultiplicative(reader);
                }
            }
            return value;
        }

        /// <summary>
        /// '&lt;' and '&gt;' compare left to right and produce 1 or 0, so "3&gt;2&gt;1" is (1&gt;1)
        /// = 0. There is no two-character operator: in "1&lt;=2", the '=' after '&lt;' reaches
        /// ParsePrimary and is a SyntaxError.
        /// </summary>
        private static double ParseComparison(ExpressionReader reader)
        {
            double value = ParseAdditive(reader);
            for (; ;)
            {
                char op = reader.PeekChar();
                if (op == '<')
                {
                    reader.Position++;
                    value = ToDouble(value < ParseAdditive(reader));
                }
                else
                {
                    if (op != '>')
                    {
                        break;
                    }
                    reader.Position++;
                    value = ToDouble(value > ParseAdditive(reader));
                }
            }
            return value;
        }

        /// <summary>
        /// '=' tests equality and '#' inequality with exact double comparison, giving 1 or 0.
        /// "0.1+0.2=0.3" is 0 because the sum is not exactly 0.3. Equality binds looser than
        /// comparison, so "1&lt;2=1" is 1.
        /// </summary>
        private static double ParseEquality(ExpressionReader reader)
        {
            double value = ParseComparison(reader);
            for (; ;)
            {
                char op = reader.PeekChar();
                if (op == '=')
                {
                    reader.Position++;
                    value = ToDouble(value == ParseComparison(reader));
                }
                else
                {
                    if (op != '#')
                    {
                        break;
                    }
                    reader.Position++;
                    value = ToDouble(!(value == ParseComparison(reader)));
                }
            }
            return value;
        }

        /// <summary>
        /// '&amp;' is a bitwise AND of both operands truncated to int, and the right side is always
        /// evaluated: "6&amp;3" is 2 and "2.9&amp;3" is 2. The keyword form is a logical AND that
        /// gives 1 or 0 and short-circuits. The symbol is tested before the keyword on each pass of
        /// the loop.
        /// </summary>
        private static double ParseAnd(ExpressionReader reader)
        {
            double value = ParseEquality(reader);
            for (; ;)
            {
                if (reader.PeekChar() == '&')
                {
                    reader.Position++;
                    value = ((int)value & (int)ParseEquality(reader));
                }
                else
                {
                    if (!MatchKeyword(reader, StringTable.StringEntry1073()))
                    {
                        break;
                    }
                    // When the left side is 0, the right operand is parsed only to move the cursor
                    // past it, with errors and lookups suppressed. The saved flag is then
                    // restored, so an enclosing suppression stays in force. A zero left side
                    // followed by a division by zero on the right therefore records nothing.
                    if (value == 0.0)
                    {
                        bool suppress = reader.SuppressErrors;
                        reader.SuppressErrors = true;
                        ParseEquality(reader);
                        reader.SuppressErrors = suppress;
                        value = 0.0;
                    }
                    else
                    {
                        // When the left side is non-zero, the result is 1 if the right operand is
                        // non-zero, and 0 otherwise.
                        value = ToDouble(!(ParseEquality(reader) == 0.0));
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Loosest level. '|' is a bitwise OR of truncated ints, so "5|2" is 7. The keyword form is
        /// a logical OR that yields 1 or 0 and ignores the right operand's errors when the left is
        /// already non-zero.
        /// </summary>
        private static double ParseOr(ExpressionReader reader)
        {
            double value = ParseAnd(reader);
            for (; ;)
            {
                if (reader.PeekChar() == '|')
                {
                    reader.Position++;
                    value = ((int)value | (int)ParseAnd(reader));
                }
                else
                {
                    if (!MatchKeyword(reader, StringTable.StringEntry1074()))
                    {
                        break;
                    }
                    // A non-zero left side decides the result. The right operand is still parsed
                    // under suppression so the cursor moves past it, and then the caller's flag is
                    // restored.
                    if (value != 0.0)
                    {
                        bool suppress = reader.SuppressErrors;
                        reader.SuppressErrors = true;
                        ParseAnd(reader);
                        reader.SuppressErrors = suppress;
                        value = 1.0;
                    }
                    else
                    {
                        // When the left side is 0, the right operand decides the result,
                        // normalized to 1 or 0.
                        value = ToDouble(!(ParseAnd(reader) == 0.0));
                    }
                }
            }
            return value;
        }
    }
}

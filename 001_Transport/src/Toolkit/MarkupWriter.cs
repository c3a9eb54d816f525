/*
 * Builds XML text step by step into the public Output buffer, with indentation and line breaks
 * governed by the public settings. OpenElement writes a start tag but leaves it unfinished
 * (tagOpen), so WriteAttribute calls can still add to it. Content writes such as WriteElement,
 * WriteText or WriteComment first finish that tag with '>' and raise depth, which WriteIndent
 * uses. Closing the element straight away self-closes the tag instead. Element names are kept on a
 * stack so CloseElement emits end tags in reverse order of opening. The static EscapeText,
 * EscapeAttribute, Minify and Indent work on plain strings and share no state with an instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Security.Cryptography;
using Texts = App.Text.StringTable;

namespace Toolkit
{
    /// <summary>
    /// XML 文档编码器（XML 序列化工具，非 HTML 转换器）
    /// </summary>
    public class MarkupWriter
    {
        /// <summary>
        /// XML 内容缓冲区
        /// </summary>
        public StringBuilder Output = new StringBuilder();

        /// <summary>启用格式化输出（按嵌套深度缩进）</summary>
        public bool UseIndent = true;
        /// <summary>缩进字符串</summary>
        public string IndentString = Texts.GetString572();

        /// <summary>是否输出换行符</summary>
        public bool UseNewLines = true;
        /// <summary>换行符</summary>
        public string NewLineText = Texts.LookupString37();

        /// <summary>节点栈，用于管理嵌套结构，同名标签配对</summary>
        private readonly Stack<string> openElements = new Stack<string>();
        /// <summary>
        /// True from OpenElement until the next content write or close. While it is set, the start
        /// tag still lacks its closing character, and this is the only time WriteAttribute writes
        /// anything.
        /// </summary>
        private bool tagOpen;
        /// <summary>
        /// Count of elements whose start tag was finished with '&gt;' and whose end tag has not
        /// been written yet; WriteIndent repeats IndentString this many times. Elements closed as
        /// self-closing tags never change it.
        /// </summary>
        private int depth;
        /// <summary>Output length right after the last WriteText; -1 before any text.</summary>
        private int textEnd = -1;

        #region 属性与 ToString

        /// <summary>
        /// 返回当前构建的 XML 字符串
        /// </summary>
        public override string ToString()
        {
            return Output.ToString();
        }
        #endregion

        #region 简单标签生成

        /// <summary>
        /// 输出文档声明行
        /// </summary>
        public void WriteDeclaration()
        {
            // Neither this method nor WriteDoctype finishes a pending start tag or indents, so
            // both belong before the first OpenElement.
            Output.Append(Texts.StringEntry1261());
            WriteNewLine();
        }

        /// <summary>
        /// 输出文档类型声明
        /// </summary>
        public void WriteDoctype(string groupName, string value)
        {
            // A null groupName or value is replaced by a default from the string table rather than
            // being left out.
            Output.Append(Texts.StringEntry1262()).Append(groupName ?? Texts.GetCachedString859()).Append(Texts.StringEntry1263()).Append(value ?? Texts.StringEntry1264()).Append(Texts.StringEntry1265());
            WriteNewLine();
        }

        /// <summary>
        /// 输出实体声明（名称与值不编码）
        /// </summary>
        public void WriteEntity(string attriname, string value)
        {
            CloseStartTag();
            this.WriteIndent();
            // Name and value are appended as given, with one space between them and no escaping.
            Output.Append(Texts.StringEntry1266()).Append(attriname).Append(' ').Append(value).Append(Texts.StringEntry1267());
            WriteNewLine();
        }

        /// <summary>
        /// 不定节点：需由 CloseElement 闭合的节点
        /// </summary>
        public void OpenElement(string name)
        {
            CloseStartTag();
            this.WriteIndent();
            Output.Append('<').Append(name);
            // The name is pushed so the matching CloseElement can write it again; closes must
            // therefore mirror opens in reverse order.
            openElements.Push(name);
            tagOpen = true;
        }

        /// <summary>
        /// 闭合节点：对应 OpenElement 函数
        /// </summary>
        public void CloseElement()
        {
            // A CloseElement with nothing open is ignored instead of writing a stray end tag.
            if (openElements.Count == 0) return;
            string name = openElements.Pop();
            CloseTag(name);
        }

        /// <summary>
        /// 闭合节点：对应 OpenElement 函数，可指定闭合名称
        /// </summary>
        public void CloseElementAs(string name)
        {
            if (openElements.Count == 0) return;
            string debugName = openElements.Pop();
            // The stack top is always popped, so the stack stays balanced. The argument only
            // changes the text of the end tag, and a null argument falls back to the popped name.
            CloseTag(name ?? debugName);
        }

        /// <summary>
        /// 空白节点：标签对空，如 &lt;name /&gt;
        /// </summary>
        public void WriteEmptyElement(string name)
        {
            CloseStartTag();
            this.WriteIndent();
            // Written as a complete self-closing tag in one step, so depth and the name stack are
            // untouched.
            Output.Append('<').Append(name).Append(Texts.StringEntry1268());
            WriteNewLine();
        }

        /// <summary>
        /// 值节点：内容是直属 Text，如 &lt;name&gt;Text&lt;/name&gt;
        /// </summary>
        public void WriteElement(string name, string text)
        {
            CloseStartTag();
            this.WriteIndent();
            // The text goes through EscapeText but the name does not. The start tag, value and end
            // tag all land on one line, followed by one newline.
            Output.Append('<').Append(name).Append('>').Append(EscapeText(text)).Append(Texts.GetCachedString707()).Append(name).Append('>');
            WriteNewLine();
        }

        #endregion

        #region 数值/bool 辅助

        /// <summary>
        /// int → WriteElement(name, str)
        /// </summary>
        public void WriteIntElement(string name, int num)
        {
            // Invariant culture keeps the digits and minus sign independent of the thread's
            // current culture.
            WriteElement(name, num.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// double → WriteElement(name, str)
        /// </summary>
        public void WriteDoubleElement(string name, double num)
        {
            WriteElement(name, ValueConverter.DoubleToStringDot(num));
        }

        /// <summary>
        /// bool → WriteElement(name, str)
        /// </summary>
        public void WriteBoolElement(string name, bool num)
        {
            // The false text is the default and the true text overrides it; WriteBoolAttribute
            // uses the same pair of table strings.
            string strbool = Texts.StringEntry1088();
            if (num)
            {
                strbool = Texts.StringEntry1087();
            }
            WriteElement(name, strbool);
        }

        #endregion

        #region 属性添加

        /// <summary>
        /// 属性添加，会自动对属性值进行编码
        /// </summary>
        public void WriteAttribute(string name, string value)
        {
            // Attributes are accepted only while a start tag is still unfinished, that is,
            // directly after OpenElement or other attributes. After text, a child or a close, the
            // call is dropped without error.
            if (!tagOpen) return;
            // The value goes through EscapeAttribute, so quotes inside it cannot end the
            // double-quoted value; the name is written unescaped.
            Output.Append(' ').Append(name).Append(Texts.GetString597()).Append(EscapeAttribute(value)).Append('"');
        }

        public void WriteIntAttribute(string name, int value)
        {
            WriteAttribute(name, value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteDoubleAttribute(string name, double value)
        {
            WriteAttribute(name, ValueConverter.DoubleToStringDot(value));
        }

        public void WriteBoolAttribute(string name, bool value)
        {
            string strbool = Texts.StringEntry1088();
            if (value)
            {
                strbool = Texts.StringEntry1087();
            }
            WriteAttribute(name, strbool);
        }

        #endregion

        #region 输出与注释

        /// <summary>
        /// 追加文本（自动转义 XML 特殊字符）
        /// </summary>
        public void WriteText(string text)
        {
            // Example: OpenElement("a"), WriteText("x") and CloseElement() produce the start tag,
            // x and the end tag on a single line, because this inline close adds no newline after
            // '>'.
            CloseStartTagInline();
            Output.Append(EscapeText(text));
            textEnd = Output.Length;
        }

        /// <summary>
        /// 输出注释
        /// </summary>
        public void WriteComment(string note)
        {
            CloseStartTag();
            this.WriteIndent();
            // The note is written without escaping, and a null note is replaced by the
            // LookupString2 table value.
            Output.Append(Texts.StringEntry1269()).Append(note ?? Texts.LookupString2()).Append(Texts.StringEntry1270());
            WriteNewLine();
        }

        /// <summary>
        /// 输出原始无编码文字
        /// </summary>
        public void WriteCData(string note)
        {
            CloseStartTag();
            this.WriteIndent();
            // Before wrapping, every occurrence of the GetString593 table string in the note is
            // replaced by StringEntry1271; the rest is written unescaped.
            string eachRow = (note ?? Texts.LookupString2()).Replace(Texts.GetString593(), Texts.StringEntry1271());
            Output.Append(Texts.GetCachedString795()).Append(eachRow).Append(Texts.GetCachedString796());
            WriteNewLine();
        }

        #endregion

        #region 闭合处理

        /// <summary>
        /// 闭合：若上一个操作是 OpenElement，则直接闭合开始标签；否则输出结束标签
        /// </summary>
        private void CloseTag(string name)
        {
            if (tagOpen)
            {
                // An element that received no content gets the same self-closing ending
                // WriteEmptyElement appends, so OpenElement("a") followed by CloseElement() yields
                // one self-closing tag. Depth was never raised for it, so it is not lowered
                // either.
                Output.Append(Texts.StringEntry1268());
                tagOpen = false;
                WriteNewLine();
                return;
            }

            // Depth drops before indenting so the end tag lines up with its start tag. No indent
            // is written right after text, so the element's text value stays as written.
            depth--;
            if (Output.Length != textEnd) this.WriteIndent();
            Output.Append(Texts.GetCachedString707()).Append(name).Append('>');
            WriteNewLine();
        }

        /// <summary>
        /// 如有未封闭的 OpenElement 标签，则补上 ">"
        /// </summary>
        private void CloseStartTag()
        {
            if (!tagOpen) return;
            Output.Append('>');
            tagOpen = false;
            // Raising depth here rather than in OpenElement means only elements that actually
            // receive content indent what follows; CloseTag lowers it again.
            depth++;
            WriteNewLine();
        }

        /// <summary>
        /// 仅封闭当前开放标签的 ">"，不换行（用于 WriteText）
        /// </summary>
        private void CloseStartTagInline()
        {
            if (!tagOpen) return;
            Output.Append('>');
            tagOpen = false;
            depth++;
        }

        #endregion

        #region 缩进与换行

        /// <summary>
        /// 根据嵌套深度输出缩进
        /// </summary>
        private void WriteIndent()
        {
            // At depth 2, IndentString is written twice; at depth 0, nothing is written.
            if (!UseIndent) return;
            for (int i = 0; i < depth; i++)
            {
                Output.Append(IndentString);
            }
        }

        /// <summary>
        /// 换行
        /// </summary>
        private void WriteNewLine()
        {
            if (UseNewLines)
            {
                Output.Append(NewLineText);
            }
        }

        #endregion

        #region XML 编码/格式化

        /// <summary>
        /// XML 编码转换（转义特殊字符）
        /// </summary>
        public static string EscapeText(string value)
        {
            // Only &, < and > are escaped, since quotes need no escaping in element text. Each
            // character is handled once, so an existing entity such as &amp; has its leading '&'
            // escaped again.
            if (string.IsNullOrEmpty(value)) return Texts.LookupString2();
            StringBuilder sb = new StringBuilder(value.Length + 8);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                switch (c)
                {
                    case '&':
                        sb.Append(Texts.StringEntry1272());
                        break;
                    case '<':
                        sb.Append(Texts.StringEntry1273());
                        break;
                    case '>':
                        sb.Append(Texts.StringEntry1274());
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// XML 属性值编码转换
        /// </summary>
        public static string EscapeAttribute(string value)
        {
            if (string.IsNullOrEmpty(value)) return Texts.LookupString2();
            StringBuilder sb = new StringBuilder(value.Length + 8);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                switch (c)
                {
                    case '&':
                        sb.Append(Texts.StringEntry1272());
                        break;
                    case '<':
                        sb.Append(Texts.StringEntry1273());
                        break;
                    case '>':
                        sb.Append(Texts.StringEntry1274());
                        break;
                    // Both quote characters are replaced as well as &, < and >, so the result can
                    // sit inside either kind of quoted value. Null or empty input returns the
                    // LookupString2 value.
                    case '"':
                        sb.Append(Texts.StringEntry1275());
                        break;
                    case '\'':
                        sb.Append(Texts.StringEntry1276());
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 压缩 XML 文本：移除标签之间的纯空白内容
        /// 处理规则：
        ///   - 标签内部（含引号内）的字符原样保留
        ///   - 标签之间仅含空白的内容被丢弃
        /// </summary>
        public static string Minify(string xxx)
        {
            // Null or empty input returns the LookupString2 value. Otherwise the scan is a small
            // state machine: inTag means a '<' has been seen without its matching '>', and inQuote
            // means the scan is inside a quoted attribute value.
            if (string.IsNullOrEmpty(xxx)) return Texts.LookupString2();
            StringBuilder sb = new StringBuilder(xxx.Length);
            bool inTag = false;
            bool inQuote = false;
            char quoteChar = '"';
            StringBuilder spaceBuffer = new StringBuilder();
            for (int i = 0; i < xxx.Length; i++)
            {
                char c = xxx[i];
                if (inTag)
                {
                    // 在标签内部，直接复制所有字符（保留标签内的换行、空格等）
                    sb.Append(c);
                    if (inQuote)
                    {
                        // A quoted value ends only at the quote character that opened it. So an
                        // apostrophe inside a double-quoted value, or a '>' inside any quoted
                        // value, does not change state.
                        if (c == quoteChar)
                        {
                            inQuote = false;
                        }
                    }
                    else
                    {
                        if (c == '"' || c == '\'')
                        {
                            inQuote = true;
                            quoteChar = c;
                        }
                        else if (c == '>')
                        {
                            inTag = false;
                            // 标签闭合，清除空格缓冲
                            spaceBuffer.Length = 0;
                        }
                    }
                }
                else
                {
                    // 不在标签内，检查是否遇到新标签
                    if (c == '<')
                    {
                        // 先处理空格缓冲（输出非全空白内容）
                        string spaceContent = spaceBuffer.ToString();
                        // Between two tags, a run of only spaces and newlines vanishes, but a run
                        // such as " x " is kept whole, spaces included, because it holds a
                        // non-whitespace character.
                        if (!IsAllWhiteSpace(spaceContent))
                        {
                            sb.Append(spaceContent);
                        }
                        spaceBuffer.Length = 0;

                        sb.Append(c);
                        inTag = true;
                    }
                    else
                    {
                        spaceBuffer.Append(c);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 检查字符串是否全为空白字符（空格、制表符、换行符等）
        /// </summary>
        private static bool IsAllWhiteSpace(string text)
        {
            // An empty string has no non-whitespace character, so it counts as all whitespace.
            for (int i = 0; i < text.Length; i++)
            {
                if (!char.IsWhiteSpace(text[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 按指定的用户自定义缩进字符格式化XML文本
        /// </summary>
        public static string Indent(string xxx, string levelstr)
        {
            if (string.IsNullOrEmpty(xxx)) return Texts.LookupString2();
            // A null levelstr falls back to the same table string IndentString starts with.
            if (levelstr == null) levelstr = Texts.GetString572();

            // Reindenting starts from minified text, so the input's own line breaks and
            // indentation between tags are discarded before new ones are added.
            string cleaned = Minify(xxx);
            StringBuilder stringBuilder = new StringBuilder(cleaned.Length + 64);
            int icount = 0;
            int i = 0;

            while (i < cleaned.Length)
            {
                // 找到下一个 < 标签开头
                if (cleaned[i] == '<')
                {
                    // 找到标签的结束 >
                    int tagEnd = cleaned.IndexOf('>', i);
                    // An unterminated tag ends the loop, and the rest of the text is copied
                    // unchanged.
                    if (tagEnd < 0)
                    {
                        // 没有闭合标签，输出剩余内容
                        stringBuilder.Append(cleaned.Substring(i));
                        break;
                    }

                    string tag = cleaned.Substring(i, tagEnd - i + 1);
                    bool isNote = tag.StartsWith(Texts.StringEntry1266());
                    bool isOrigin = tag.StartsWith(Texts.StringEntry1277());
                    bool isCode = tag.StartsWith(Texts.StringEntry1269());
                    bool isClose = tag.StartsWith(Texts.GetCachedString707());
                    // Tags starting with the prefixes WriteEntity or WriteComment emit, tags
                    // starting with StringEntry1277, and tags ending with the self-closing text of
                    // WriteEmptyElement are printed at the current level but open no new level.
                    bool isEmpty = tag.EndsWith(Texts.StringEntry1268());

                    // 闭合标签：缩进减少
                    if (isClose)
                    {
                        // A closing tag moves out one level before it is printed. icount never
                        // goes below zero, so surplus closing tags stay at the left margin.
                        icount = Math.Max(0, icount - 1);
                    }

                    // 输出缩进 + 标签
                    for (int i0 = 0; i0 < icount; i0++)
                    {
                        stringBuilder.Append(levelstr);
                    }
                    stringBuilder.Append(tag);
                    stringBuilder.Append(Texts.LookupString37());

                    // 开放标签（非注释/元标签）：缩进增加
                    if (!isClose && !isNote && !isOrigin && !isCode && !isEmpty)
                    {
                        // Example: for nested opening tags a then b, a is printed with no indent
                        // and b with one copy of levelstr, after which icount is 2.
                        icount++;
                    }

                    // 处理标签后的文本内容（打开标签后可能紧跟文本）
                    // 查找下一个 < 前的文本
                    int nextTag = cleaned.IndexOf('<', tagEnd + 1);
                    // Text right after a tag is examined only when at least one character
                    // separates the tag from the next '<'.
                    if (nextTag > tagEnd + 1)
                    {
                        string text = cleaned.Substring(tagEnd + 1, nextTag - tagEnd - 1);
                        if (!IsAllWhiteSpace(text))
                        {
                            // 移除前面已追加的换行符（因为文本是标签的一部分，不需要额外换行）
                            if (stringBuilder.Length >= 2 && stringBuilder[stringBuilder.Length - 2] == '\r' && stringBuilder[stringBuilder.Length - 1] == '\n')
                            {
                                // The newline just written is removed only when the buffer ends in
                                // a CR LF pair, so the text continues on the same line as its
                                // start tag.
                                stringBuilder.Length -= 2;
                            }
                            stringBuilder.Append(text);

                            // 检查文本后是否有闭合标签
                            int closeTag = cleaned.IndexOf('>', nextTag);
                            // The tag after the text is appended on the same line, and if it
                            // starts with the end-tag prefix the level drops by one. This puts a
                            // simple element with a value on a single line.
                            if (closeTag > 0)
                            {
                                string closing = cleaned.Substring(nextTag, closeTag - nextTag + 1);
                                stringBuilder.Append(closing).Append(Texts.LookupString37());
                                // 文本后紧跟的若是闭合标签，缩进减少
                                if (closing.StartsWith(Texts.GetCachedString707()))
                                {
                                    icount = Math.Max(0, icount - 1);
                                }
                                // Scanning resumes after that tag so it is not processed a second
                                // time.
                                i = closeTag + 1;
                                continue;
                            }
                        }
                    }

                    i = tagEnd + 1;
                }
                else
                {
                    // 非标签内容（文本），找到下一个 < 或字符串末尾
                    int nextTag = cleaned.IndexOf('<', i);
                    if (nextTag < 0)
                    {
                        stringBuilder.Append(cleaned.Substring(i));
                        break;
                    }

                    string text = cleaned.Substring(i, nextTag - i);
                    // Whitespace-only text outside tags is dropped; other text is copied as is.
                    if (!IsAllWhiteSpace(text))
                    {
                        stringBuilder.Append(text);
                    }
                    i = nextTag;
                }
            }
            return stringBuilder.ToString();
        }

        #endregion
    }
}

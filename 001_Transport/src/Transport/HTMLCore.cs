/*
 * Builds HTML markup and CSS text into StringBuilders, with every tag name and fixed markup
 * fragment taken from StringTable. HtmlWriter holds one pending tag whose attributes, class list
 * and style pairs build up until a later call flushes it. A flush writes the opening tag and then
 * either self-closes a void name or pushes the name onto a stack for a later close. Most writer
 * methods return the writer for chaining, and text is HTML-encoded except in the methods that
 * append raw strings. CssBlock groups CssRule objects that render a selector with its
 * declarations, and AddStyleSheet inserts a sheet's ToString result into the writer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using App.Text;

namespace Transport
{
    /// <summary>
    /// A group of CssRule children belonging to a TemplateBuilder. Rules are kept and rendered in
    /// the order they were added.
    /// </summary>
    public class CssBlock
    {
        /// <summary>
        /// Written as given between the table prefix and the opening brace, without escaping or
        /// validation.
        /// </summary>
        private string _root;
        /// <summary>
        /// Returned by GetSheet so a fluent chain can step back from a block to its sheet.
        /// </summary>
        private TemplateBuilder _parent;
        private List<CssRule> _children = new List<CssRule>();

        /// <summary>
        /// Internal, so only code in this assembly can create a block and give it its owning
        /// builder.
        /// </summary>
        internal CssBlock(string root, TemplateBuilder parent)
        {
            _root = root;
            _parent = parent;
        }

        /// <summary>
        /// Every call creates a new rule, even when the name repeats, and both rules then render.
        /// The rule is returned rather than the block so declarations can be chained onto it. Its
        /// owner is this block, so AsBlock works on it and AsSheet throws.
        /// </summary>
        public CssRule AddRule(string name)
        {
            var sel = new CssRule(name, this);
            _children.Add(sel);
            return sel;
        }

        /// <summary>
        /// Returns the builder passed to the constructor, which ends a chain that started at the
        /// sheet.
        /// </summary>
        public TemplateBuilder GetSheet()
        {
            return _parent;
        }

        /// <summary>
        /// Skips the whole block when it has no rules, so an empty group leaves no prefix or braces
        /// behind. Otherwise it writes the table prefix, the root, '{', each rule with the table
        /// indent string, and '}'. A rule with no declarations writes nothing, so a block whose
        /// rules are all empty still writes its wrapper.
        /// </summary>
        internal void Render(StringBuilder sb)
        {
            if (_children.Count == 0) return;
            
            sb.Append(StringTable.GetString701());
            sb.Append(_root);
            sb.Append('{');
            for (int i = 0; i < _children.Count; i++)
                _children[i].Render(sb, StringTable.LookupString2());
            sb.Append('}');
        }
    }

    /// <summary>
    /// One selector with an ordered list of declarations. The owner is typed object because AsSheet
    /// and AsBlock cast it to either a TemplateBuilder or a CssBlock.
    /// </summary>
    public class CssRule
    {
        private string _selector;
        /// <summary>
        /// A list rather than a dictionary, so declarations render in the order each key was first
        /// set. SetDeclaration keeps the keys unique.
        /// </summary>
        private List<KeyValuePair<string, string>> _properties = new List<KeyValuePair<string, string>>();
        private object _parent;

        /// <summary>
        /// Internal accessor for the selector text given at construction.
        /// </summary>
        internal string GetName() { return _selector; }

        internal CssRule(string selector, object parent)
        {
            _selector = selector;
            _parent = parent;
        }

        /// <summary>
        /// Replaces the value of an existing key in place, so that key keeps its original position.
        /// For example, setting color=red, then margin=0, then color=blue renders color:blue; then
        /// margin:0;. Keys are compared with ordinal ==, so keys that differ only in case are
        /// stored as separate declarations.
        /// </summary>
        public CssRule SetDeclaration(string key, string value)
        {
            for (int i = 0; i < _properties.Count; i++)
            {
                if (_properties[i].Key == key)
                {
                    _properties[i] = new KeyValuePair<string, string>(key, value);
                    return this;
                }
            }
            _properties.Add(new KeyValuePair<string, string>(key, value));
            return this;
        }

        /// <summary>
        /// Removes the first declaration with this key and stops. Because SetDeclaration never
        /// stores a key twice, that is the only one. An absent key leaves the rule unchanged and
        /// still returns it for chaining.
        /// </summary>
        public CssRule RemoveDeclaration(string key)
        {
            for (int i = 0; i < _properties.Count; i++)
            {
                if (_properties[i].Key == key)
                {
                    _properties.RemoveAt(i);
                    break;
                }
            }
            return this;
        }

        /// <summary>
        /// Returns the owner untyped, for callers that check its type before choosing AsSheet or
        /// AsBlock.
        /// </summary>
        public object GetOwner()
        {
            return _parent;
        }

        /// <summary>
        /// Direct cast, so it throws InvalidCastException when the owner is a CssBlock, as it is
        /// for every rule made by CssBlock.AddRule.
        /// </summary>
        public TemplateBuilder AsSheet()
        {
            return (TemplateBuilder)_parent;
        }

        /// <summary>
        /// Direct cast, so it throws InvalidCastException when the owner is not a CssBlock.
        /// </summary>
        public CssBlock AsBlock()
        {
            return (CssBlock)_parent;
        }

        /// <summary>
        /// A rule with no declarations writes nothing, not even its selector. Otherwise it writes
        /// the indent, the selector, a table fragment that opens the declaration list, key:value;
        /// for each pair, and '}'. For example, selector s with color=red writes the indent, s, the
        /// fragment, color:red; and }. Keys and values are written as stored, without escaping.
        /// </summary>
        internal void Render(StringBuilder sb, string indent)
        {
            if (_properties.Count == 0) return;
            
            sb.Append(indent);
            sb.Append(_selector);
            sb.Append(StringTable.GetString702());
            
            for (int i = 0; i < _properties.Count; i++)
            {
                sb.Append(_properties[i].Key);
                sb.Append(':');
                sb.Append(_properties[i].Value);
                sb.Append(';');
            }
            sb.Append('}');
        }
    }

    public class HtmlWriter
    {
        /// <summary>
        /// Public, so callers can append to it directly. Such appends skip FlushTag, though, and
        /// land ahead of any pending tag's markup. ToString flushes before it reads.
        /// </summary>
        public StringBuilder Output = new StringBuilder();
        /// <summary>
        /// Attributes of the pending tag. Setting a key a second time overwrites its earlier value.
        /// </summary>
        private Dictionary<string, string> _attrs = new Dictionary<string, string>();
        /// <summary>
        /// Filled by AddStyle and rendered as key:value; pairs inside a single quoted attribute.
        /// Neither keys nor values go through Encode.
        /// </summary>
        private Dictionary<string, string> _classes = new Dictionary<string, string>();
        /// <summary>
        /// Filled by AddClass and joined with a table separator into one quoted attribute.
        /// Duplicates are kept and the names are not encoded.
        /// </summary>
        private List<string> _copyAttrs = new List<string>();
        /// <summary>
        /// Names of non-void tags whose opening has been written. TagEnd pops one entry without
        /// comparing it to the name it closes.
        /// </summary>
        private Stack<string> _stack = new Stack<string>();
        /// <summary>
        /// The tag that has been started but not yet written. Null means nothing is pending, and
        /// FlushTag then returns immediately.
        /// </summary>
        private string _currentTag;

        /// <summary>
        /// Tag names that FlushTag self-closes instead of pushing onto the stack. The comparer
        /// makes the lookup case-insensitive, so any casing of a listed name counts as void.
        /// </summary>
        private static readonly HashSet<string> _voidElements = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            StringTable.GetCachedString797(), StringTable.GetCachedString798(), StringTable.GetCachedString799(), StringTable.GetCachedString772(), StringTable.GetCachedString800(), StringTable.GetCachedString801(), StringTable.GetString506(), StringTable.GetCachedString778(), StringTable.GetCachedString802(), StringTable.GetCachedString803(), StringTable.GetCachedString804(), StringTable.GetCachedString794(), StringTable.GetCachedString805(), StringTable.GetCachedString806()
        };

        /// <summary>
        /// Flushes a pending tag first so its attributes are not lost, but leaves tags on the stack
        /// unclosed. A second call is harmless, because the flush then finds nothing pending.
        /// </summary>
        public override string ToString()
        {
            FlushTag();
            return Output.ToString();
        }

        /// <summary>
        /// Null becomes a table string instead of reaching HtmlEncode. Every other input is escaped
        /// by WebUtility.HtmlEncode, which rewrites characters such as &lt;, &gt;, &amp; and double
        /// quotes.
        /// </summary>
        public static string Encode(string input)
        {
            if (input == null) return StringTable.LookupString2();
            return WebUtility.HtmlEncode(input);
        }

        /// <summary>
        /// Set by TagStart from the void list and cleared by FlushTag, so it matches the tag
        /// currently pending.
        /// </summary>
        private bool _isVoid;

        /// <summary>
        /// Writes the pending tag's opening in a fixed order: the name, the class list, the
        /// attributes, then the style pairs. It ends with the table self-closing fragment for void
        /// tags, or with '&gt;' and a push onto the stack for the rest. All per-tag state is then
        /// reset. Most methods call this first, so attributes set since TagStart are written onto
        /// the tag they were set for.
        /// </summary>
        private void FlushTag()
        {
            if (_currentTag == null) return;

            Output.Append('<');
            Output.Append(_currentTag);

            // Class names come before all other attributes, after a table prefix and closed by a
            // double quote.
            if (_copyAttrs.Count > 0)
            {
                Output.Append(StringTable.GetString703());
                Output.Append(string.Join(StringTable.LookupString15(), _copyAttrs.ToArray()));
                Output.Append('"');
            }

            foreach (var kvp in _attrs)
            {
                Output.Append(' ');
                Output.Append(kvp.Key);
                // A null value writes only the attribute name. Any other value is encoded and then
                // quoted.
                if (kvp.Value != null)
                {
                    Output.Append(StringTable.GetString597());
                    Output.Append(Encode(kvp.Value));
                    Output.Append('"');
                }
            }

            // The pairs go into one attribute opened by a table fragment, each pair ending in ';'.
            if (_classes.Count > 0)
            {
                Output.Append(StringTable.GetCachedString704());
                foreach (var kvp in _classes)
                {
                    Output.Append(kvp.Key);
                    Output.Append(':');
                    Output.Append(kvp.Value);
                    Output.Append(';');
                }
                Output.Append('"');
            }

            // Void tags get no stack entry, so no TagEnd call is needed for them.
            if (_isVoid)
            {
                Output.Append(StringTable.GetCachedString705());
            }
            else
            {
                Output.Append('>');
                _stack.Push(_currentTag);
            }

            // Clearing here lets the same collections be reused for the next tag.
            _currentTag = null;
            _isVoid = false;
            _attrs.Clear();
            _classes.Clear();
            _copyAttrs.Clear();
        }

        /// <summary>
        /// Flushing first writes the previous tag with only the attributes set before this call.
        /// Anything added afterwards belongs to the new tag.
        /// </summary>
        private void TagStart(string tag)
        {
            FlushTag();
            _currentTag = tag;
            _isVoid = _voidElements.Contains(tag);
        }

        /// <summary>
        /// Applies to the pending tag. With no tag pending, the value stays in the dictionary and
        /// is written on the next tag to be started, because FlushTag returns early without
        /// clearing.
        /// </summary>
        public HtmlWriter AddAttribute(string key, string val)
        {
            _attrs[key] = val;
            return this;
        }

        /// <summary>
        /// Overwrites an earlier value for the same key. As with AddAttribute, a pair set while no
        /// tag is pending is carried over to the next tag.
        /// </summary>
        public HtmlWriter AddStyle(string key, string val)
        {
            _classes[key] = val;
            return this;
        }

        /// <summary>
        /// Null and empty names are dropped, so an element that has no real class names gets no
        /// class attribute.
        /// </summary>
        public HtmlWriter AddClass(string cls)
        {
            if (!string.IsNullOrEmpty(cls))
                _copyAttrs.Add(cls);
            return this;
        }

        /// <summary>
        /// Shortcut over AddAttribute with a fixed key from the table. A null id produces a bare
        /// attribute name.
        /// </summary>
        public HtmlWriter SetId(string id)
        {
            return AddAttribute(StringTable.GetCachedString706(), id);
        }

        /// <summary>
        /// Starts an arbitrary tag by name. It is void-checked the same way as the named openers.
        /// </summary>
        public HtmlWriter SetTag(string tag)
        {
            this.TagStart(tag);
            return this;
        }

        /// <summary>
        /// Flushes first, so a tag that is still pending is opened before it is closed. For
        /// example, SetTag(t) followed by CloseTagWithName(t) gives an empty element. The stack is
        /// popped only when it is not empty, with no name check, and the closing text uses the name
        /// passed in. A pending void tag is self-closed here and then still pops an earlier stack
        /// entry.
        /// </summary>
        private HtmlWriter TagEnd(string tag)
        {
            FlushTag();
            if (_stack.Count > 0) _stack.Pop();
            Output.Append(StringTable.GetCachedString707());
            Output.Append(tag);
            Output.Append('>');
            return this;
        }
        
        public HtmlWriter CloseTagWithName(string tag)
        {
            return TagEnd(tag);
        }

        /// <summary>
        /// Each CloseTag method closes the tag name held at one table entry. The OpenTag or
        /// AddClassTag method that uses the same entry opens it; for example, OpenTagQ and
        /// CloseTagB both use entry 708.
        /// </summary>
        public HtmlWriter CloseTagA() { return TagEnd(StringTable.GetString420()); }
        public HtmlWriter CloseTagB() { return TagEnd(StringTable.GetCachedString708()); }
        public HtmlWriter CloseTagC() { return TagEnd(StringTable.GetString651()); }
        public HtmlWriter CloseTagD() { return TagEnd(StringTable.GetCachedString709()); }
        public HtmlWriter CloseTagE() { return TagEnd(StringTable.GetCachedString710()); }
        public HtmlWriter CloseTagF() { return TagEnd(StringTable.GetCachedString711()); }
        public HtmlWriter CloseTagG() { return TagEnd(StringTable.GetCachedString712()); }
        public HtmlWriter CloseTagH() { return TagEnd(StringTable.GetCachedString713()); }
        public HtmlWriter CloseTagI() { return TagEnd(StringTable.GetCachedString714()); }
        public HtmlWriter CloseTagJ() { return TagEnd(StringTable.GetCachedString715()); }
        public HtmlWriter CloseTagK() { return TagEnd(StringTable.GetCachedString716()); }
        public HtmlWriter CloseTagL() { return TagEnd(StringTable.GetCachedString717()); }
        public HtmlWriter CloseTagM() { return TagEnd(StringTable.GetCachedString718()); }
        public HtmlWriter CloseTagN() { return TagEnd(StringTable.GetCachedString719()); }
        public HtmlWriter CloseTagO() { return TagEnd(StringTable.GetCachedString720()); }
        public HtmlWriter CloseTagP() { return TagEnd(StringTable.GetCachedString721()); }
        public HtmlWriter CloseTagQ() { return TagEnd(StringTable.GetCachedString722()); }
        public HtmlWriter CloseTagR() { return TagEnd(StringTable.GetCachedString723()); }
        public HtmlWriter CloseTagS() { return TagEnd(StringTable.GetCachedString724()); }
        public HtmlWriter CloseTagT() { return TagEnd(StringTable.GetCachedString725()); }
        public HtmlWriter CloseTagU() { return TagEnd(StringTable.GetCachedString726()); }
        public HtmlWriter CloseTagV() { return TagEnd(StringTable.GetString664()); }
        public HtmlWriter CloseTagW() { return TagEnd(StringTable.GetCachedString727()); }
        public HtmlWriter CloseTagX() { return TagEnd(StringTable.GetCachedString728()); }
        public HtmlWriter CloseTagY() { return TagEnd(StringTable.GetCachedString729()); }
        public HtmlWriter CloseTagZ() { return TagEnd(StringTable.GetCachedString730()); }
        public HtmlWriter CloseTagAA() { return TagEnd(StringTable.GetCachedString731()); }
        public HtmlWriter CloseTagAB() { return TagEnd(StringTable.GetCachedString732()); }
        public HtmlWriter CloseTagAC() { return TagEnd(StringTable.GetCachedString733()); }
        public HtmlWriter CloseTagAD() { return TagEnd(StringTable.GetCachedString734()); }
        public HtmlWriter CloseTagAE() { return TagEnd(StringTable.GetCachedString735()); }
        public HtmlWriter CloseTagAF() { return TagEnd(StringTable.GetCachedString736()); }
        public HtmlWriter CloseTagAG() { return TagEnd(StringTable.GetCachedString737()); }
        public HtmlWriter CloseTagAH() { return TagEnd(StringTable.GetCachedString738()); }
        public HtmlWriter CloseTagAI() { return TagEnd(StringTable.GetCachedString739()); }
        public HtmlWriter CloseTagAJ() { return TagEnd(StringTable.GetCachedString740()); }
        public HtmlWriter CloseTagAK() { return TagEnd(StringTable.GetCachedString741()); }
        public HtmlWriter CloseTagAL() { return TagEnd(StringTable.GetCachedString742()); }
        public HtmlWriter CloseTagAM() { return TagEnd(StringTable.GetCachedString743()); }
        public HtmlWriter CloseTagAN() { return TagEnd(StringTable.GetCachedString744()); }
        public HtmlWriter CloseTagAO() { return TagEnd(StringTable.GetCachedString745()); }
        public HtmlWriter CloseTagAP() { return TagEnd(StringTable.GetCachedString746()); }

        /// <summary>
        /// Writes a complete element: it opens the tag with any attributes already added, writes
        /// the encoded content, and appends the closing text. The closing text is appended directly
        /// rather than through TagEnd, so the name pushed by the flush stays on the stack.
        /// </summary>
        public HtmlWriter AddTextElement(string tag, string content)
        {
            TagStart(tag);
            // For a void tag the content is ignored and the tag stays pending, so attribute calls
            // made afterwards still apply to it.
            if (!_voidElements.Contains(tag))
            {
                FlushTag();
                // Null or empty content writes nothing between the opening and the close, rather
                // than the table replacement that Encode would return for null.
                if (!string.IsNullOrEmpty(content))
                    Output.Append(Encode(content));
                Output.Append(StringTable.GetCachedString707());
                Output.Append(tag);
                Output.Append('>');
            }
            return this;
        }

        /// <summary>
        /// Chooses the separator placed before a suffix by whether the base already contains '?'.
        /// For example, "page?x=1" gets entry 747 and "page" gets entry 121. Throws on a null base.
        /// </summary>
        private static string AttrSep(string attrs)
        {
            return attrs.IndexOf('?') >= 0 ? StringTable.GetCachedString747() : StringTable.LookupString121();
        }

        /// <summary>
        /// Flushes first, so the encoded text lands inside the pending element rather than in its
        /// attribute area.
        /// </summary>
        public HtmlWriter AppendEncodedText(string content)
        {
            FlushTag();
            Output.Append(Encode(content));
            return this;
        }

        /// <summary>Appends raw HTML without escaping. Use for pre-rendered HTML content only.</summary>
        public HtmlWriter AppendRawText(string raw)
        {
            FlushTag();
            Output.Append(raw);
            return this;
        }

        /// <summary>
        /// Flushes first, so the newline follows the pending tag's opening.
        /// </summary>
        public HtmlWriter AppendNewLine()
        {
            FlushTag();
            Output.Append('\n');
            return this;
        }

        /// <summary>
        /// Appends straight to Output without flushing. It belongs before any tag is started, or
        /// its text will precede a pending tag's markup.
        /// </summary>
        public HtmlWriter AppendDoctype()
        {
            Output.Append(StringTable.GetCachedString748());
            return this;
        }

        /// <summary>
        /// Starts the tag at entry 420 and sets one attribute to href. A null or empty href leaves
        /// the tag without that attribute, which OpenLinkTagEmpty relies on. The value is encoded
        /// when the tag is flushed.
        /// </summary>
        public HtmlWriter OpenLinkTag(string href)
        {
            this.TagStart(StringTable.GetString420());
            if (!string.IsNullOrEmpty(href))
            {
                _attrs[StringTable.GetCachedString749()] = href;
            }
            return this;
        }

        public HtmlWriter OpenLinkTagEmpty()
        {
            return OpenLinkTag(null);
        }

        public HtmlWriter OpenTagQ()
        {
            this.TagStart(StringTable.GetCachedString708());
            return this;
        }

        public HtmlWriter OpenTagR()
        {
            this.TagStart(StringTable.GetString651());
            return this;
        }

        /// <summary>
        /// The comment text is encoded between two table fragments, so any markup characters in it
        /// appear escaped.
        /// </summary>
        public HtmlWriter AppendComment(string text)
        {
            FlushTag();
            Output.Append(StringTable.GetCachedString750());
            Output.Append(Encode(text));
            Output.Append(StringTable.GetCachedString751());
            return this;
        }

        /// <summary>
        /// Writes a whole element at once, outside the pending-tag state. Each non-empty argument
        /// becomes an encoded, quoted attribute. The table self-closing fragment ends the element,
        /// so nothing is pushed onto the stack.
        /// </summary>
        public HtmlWriter AppendScriptTag(string first, string second)
        {
            FlushTag();
            Output.Append(StringTable.GetCachedString752());
            if (!string.IsNullOrEmpty(first))
            {
                Output.Append(StringTable.GetCachedString753());
                Output.Append(Encode(first));
                Output.Append('"');
            }
            if (!string.IsNullOrEmpty(second))
            {
                Output.Append(StringTable.GetCachedString754());
                Output.Append(Encode(second));
                Output.Append('"');
            }
            Output.Append(StringTable.GetCachedString705());
            return this;
        }

        /// <summary>
        /// Like AppendHeading and AppendBlockquote, writes a fixed open fragment, the encoded text
        /// and a fixed close fragment directly, leaving the stack untouched.
        /// </summary>
        public HtmlWriter AppendTitle(string text)
        {
            FlushTag();
            Output.Append(StringTable.GetCachedString755());
            Output.Append(Encode(text));
            Output.Append(StringTable.GetCachedString756());
            return this;
        }

        public HtmlWriter AppendHeading(string text)
        {
            FlushTag();
            Output.Append(StringTable.GetCachedString757());
            Output.Append(Encode(text));
            Output.Append(StringTable.GetCachedString756());
            return this;
        }

        public HtmlWriter AppendBlockquote(string text)
        {
            FlushTag();
            Output.Append(StringTable.GetCachedString758());
            Output.Append(Encode(text));
            Output.Append(StringTable.GetCachedString759());
            return this;
        }

        /// <summary>
        /// The argument is appended without encoding between two table fragments. AddStyleSheet
        /// routes a sheet's output through here.
        /// </summary>
        public HtmlWriter AppendCode(string raw)
        {
            FlushTag();
            Output.Append(StringTable.GetCachedString760());
            Output.Append(raw);
            Output.Append(StringTable.GetCachedString761());
            return this;
        }

        /// <summary>
        /// Like AppendCode, the text is inserted raw between fixed fragments, not encoded.
        /// </summary>
        public HtmlWriter AppendPre(string raw)
        {
            FlushTag();
            Output.Append(StringTable.GetCachedString762());
            Output.Append(raw);
            Output.Append(StringTable.GetCachedString763());
            return this;
        }

        public HtmlWriter OpenTagS()
        {
            this.TagStart(StringTable.GetCachedString709());
            return this;
        }

        public HtmlWriter OpenTagT()
        {
            this.TagStart(StringTable.GetCachedString710());
            return this;
        }

        public HtmlWriter OpenTagU()
        {
            this.TagStart(StringTable.GetCachedString711());
            return this;
        }

        public HtmlWriter OpenTagV()
        {
            this.TagStart(StringTable.GetCachedString712());
            return this;
        }

        public HtmlWriter OpenTagW()
        {
            this.TagStart(StringTable.GetCachedString713());
            return this;
        }

        public HtmlWriter OpenTagX()
        {
            this.TagStart(StringTable.GetCachedString714());
            return this;
        }

        public HtmlWriter AddClassTagN(string content)
        {
            return this.AddTextElement(StringTable.GetCachedString709(), content);
        }

        public HtmlWriter AddClassTagO(string content)
        {
            return this.AddTextElement(StringTable.GetCachedString710(), content);
        }

        public HtmlWriter AddClassTagP(string content)
        {
            return this.AddTextElement(StringTable.GetCachedString711(), content);
        }

        public HtmlWriter AddClassTagQ(string content)
        {
            return this.AddTextElement(StringTable.GetCachedString712(), content);
        }

        public HtmlWriter AddClassTagR(string content)
        {
            return this.AddTextElement(StringTable.GetCachedString713(), content);
        }

        public HtmlWriter AddClassTagS(string content)
        {
            return this.AddTextElement(StringTable.GetCachedString714(), content);
        }

        public HtmlWriter OpenTagY()
        {
            this.TagStart(StringTable.GetCachedString715());
            return this;
        }

        public HtmlWriter OpenTagZ()
        {
            this.TagStart(StringTable.GetCachedString716());
            return this;
        }

        public HtmlWriter OpenTagAA()
        {
            this.TagStart(StringTable.GetCachedString717());
            return this;
        }

        public HtmlWriter OpenTagAB()
        {
            this.TagStart(StringTable.GetCachedString718());
            return this;
        }

        public HtmlWriter OpenTagAC()
        {
            this.TagStart(StringTable.GetCachedString719());
            return this;
        }

        public HtmlWriter OpenTagAD()
        {
            this.TagStart(StringTable.GetCachedString720());
            return this;
        }

        public HtmlWriter OpenTagAE()
        {
            this.TagStart(StringTable.GetCachedString721());
            return this;
        }

        public HtmlWriter OpenTagAF()
        {
            this.TagStart(StringTable.GetCachedString722());
            return this;
        }

        public HtmlWriter OpenTagAG()
        {
            this.TagStart(StringTable.GetCachedString723());
            return this;
        }

        public HtmlWriter OpenTagAH()
        {
            this.TagStart(StringTable.GetCachedString724());
            return this;
        }

        public HtmlWriter OpenTagAI()
        {
            this.TagStart(StringTable.GetCachedString725());
            return this;
        }

        public HtmlWriter OpenTagAJ()
        {
            this.TagStart(StringTable.GetCachedString726());
            return this;
        }

        public HtmlWriter AddClassTagT(string content)
        {
            return this.AddTextElement(StringTable.GetCachedString715(), content);
        }

        public HtmlWriter AddClassTagU(string content)
        {
            return this.AddTextElement(StringTable.GetCachedString716(), content);
        }

        /// <summary>
        /// Writes a fixed table fragment after flushing. WriteOpenMarker and WriteCloseMarker write
        /// the same fragments into any builder.
        /// </summary>
        public HtmlWriter AppendOpenMarker()
        {
            FlushTag();
            Output.Append(StringTable.GetCachedString764());
            return this;
        }

        public HtmlWriter AppendCloseMarker()
        {
            FlushTag();
            Output.Append(StringTable.GetCachedString765());
            return this;
        }

        /// <summary>
        /// Starts the tag at entry 664 and sets one attribute to target unconditionally. A null
        /// target produces a bare attribute name.
        /// </summary>
        public HtmlWriter SetLinkTarget(string target)
        {
            this.TagStart(StringTable.GetString664());
            _attrs[StringTable.GetCachedString766()] = target;
            return this;
        }

        /// <summary>
        /// Joins id and suffix with AttrSep when the suffix is non-empty. For example, id "p?x=1"
        /// with suffix "y=2" becomes "p?x=1", the entry 747 separator, then "y=2". A null or empty
        /// suffix passes id through unchanged.
        /// </summary>
        public HtmlWriter AddTextWithSuffix(string id, string suffix)
        {
            string href = id;
            if (!string.IsNullOrEmpty(suffix))
                href = href + AttrSep(id) + suffix;
            return SetLinkTarget(href);
        }

        /// <summary>
        /// Writes three fixed fragments around two encoded values in one pass, with no pending tag
        /// and no stack entry.
        /// </summary>
        public HtmlWriter AppendLabeledPair(string first, string second)
        {
            FlushTag();
            Output.Append(StringTable.GetCachedString767());
            Output.Append(Encode(first));
            Output.Append(StringTable.GetCachedString768());
            Output.Append(Encode(second));
            Output.Append(StringTable.GetCachedString769());
            return this;
        }

        /// <summary>
        /// Builds the first value the same way AddTextWithSuffix builds its href, calling AttrSep
        /// on first, then hands both values to AppendLabeledPair.
        /// </summary>
        public HtmlWriter AddAttributeWithSuffix(string first, string second, string suffix)
        {
            string value = first;
            if (!string.IsNullOrEmpty(suffix))
                value = value + AttrSep(first) + suffix;
            return AppendLabeledPair(value, second);
        }

        /// <summary>
        /// Starts the void-listed tag at entry 506. A null second value is replaced with a table
        /// string, while a null first value produces a bare attribute name.
        /// </summary>
        public HtmlWriter AddMetaTag(string first, string second)
        {
            this.TagStart(StringTable.GetString506());
            _attrs[StringTable.GetCachedString770()] = first;
            _attrs[StringTable.GetCachedString771()] = second ?? StringTable.LookupString2();
            return this;
        }

        public HtmlWriter OpenTagAK()
        {
            this.TagStart(StringTable.GetCachedString743());
            return this;
        }

        public HtmlWriter OpenTagAL()
        {
            this.TagStart(StringTable.GetCachedString744());
            return this;
        }

        public HtmlWriter OpenTagAM()
        {
            this.TagStart(StringTable.GetCachedString727());
            return this;
        }

        public HtmlWriter OpenTagAN()
        {
            this.TagStart(StringTable.GetCachedString728());
            return this;
        }

        public HtmlWriter OpenTagAO()
        {
            this.TagStart(StringTable.GetCachedString729());
            return this;
        }

        public HtmlWriter AddClassTagW(string content)
        {
            return this.AddTextElement(StringTable.GetCachedString729(), content);
        }

        public HtmlWriter OpenTagAP()
        {
            this.TagStart(StringTable.GetCachedString730());
            return this;
        }

        public HtmlWriter OpenTagAQ()
        {
            this.TagStart(StringTable.GetCachedString731());
            return this;
        }

        public HtmlWriter OpenTagAR()
        {
            this.TagStart(StringTable.GetCachedString732());
            return this;
        }

        public HtmlWriter OpenTagAS()
        {
            this.TagStart(StringTable.GetCachedString733());
            return this;
        }

        public HtmlWriter OpenTagAT()
        {
            this.TagStart(StringTable.GetCachedString734());
            return this;
        }

        public HtmlWriter OpenTagAU()
        {
            this.TagStart(StringTable.GetCachedString735());
            return this;
        }

        public HtmlWriter OpenTagAV()
        {
            this.TagStart(StringTable.GetCachedString736());
            return this;
        }

        public HtmlWriter OpenTagAW()
        {
            this.TagStart(StringTable.GetCachedString737());
            return this;
        }

        public HtmlWriter AddClassTagX(string content)
        {
            return this.AddTextElement(StringTable.GetCachedString735(), content);
        }

        public HtmlWriter AddClassTagY(string content)
        {
            return this.AddTextElement(StringTable.GetCachedString736(), content);
        }

        /// <summary>
        /// Starts the tag at entry 772 and, when class_ is non-empty, sets an attribute to a table
        /// prefix followed directly by class_. For example, "x" becomes the prefix followed by x.
        /// An empty class_ leaves the attribute off.
        /// </summary>
        public HtmlWriter SetTitleAttribute(string class_)
        {
            this.TagStart(StringTable.GetCachedString772());
            if (!string.IsNullOrEmpty(class_))
            {
                _attrs[StringTable.GetCachedString773()] = StringTable.GetCachedString774() + class_;
            }
            return this;
        }

        /// <summary>
        /// A non-empty method is stored as given. A non-empty action is upper-cased with the
        /// culture-sensitive ToUpper, so "post" becomes "POST".
        /// </summary>
        public HtmlWriter AddInputTag(string method, string action)
        {
            this.TagStart(StringTable.GetCachedString738());
            if (!string.IsNullOrEmpty(method))
            {
                _attrs[StringTable.GetCachedString775()] = method;
            }
            // Default used when action is null or empty. Unlike a supplied action, it is not
            // upper-cased.
            string actionStr = StringTable.GetCachedString776();
            if (!string.IsNullOrEmpty(action))
            {
                actionStr = action.ToUpper();
            }
            _attrs[StringTable.GetCachedString777()] = actionStr;
            return this;
        }

        /// <summary>
        /// Each null argument is replaced by a table default, so all three attributes are always
        /// written with values.
        /// </summary>
        public HtmlWriter AddFormTag(string name, string id, string value)
        {
            this.TagStart(StringTable.GetCachedString778());
            _attrs[StringTable.GetCachedString779()] = name ?? StringTable.GetCachedString780();
            _attrs[StringTable.GetString595()] = id ?? StringTable.LookupString2();
            _attrs[StringTable.GetCachedString781()] = value ?? StringTable.LookupString2();
            return this;
        }

        /// <summary>
        /// Passes a fixed table string as AddFormTag's first argument. The caller's name fills the
        /// attribute that AddFormTag takes from its id parameter.
        /// </summary>
        public HtmlWriter AddButtonTag(string name, string value)
        {
            return this.AddFormTag(StringTable.GetCachedString782(), name, value);
        }

        /// <summary>
        /// Sets the single attribute only when idc is non-empty.
        /// </summary>
        public HtmlWriter AddCheckbox(string idc)
        {
            this.TagStart(StringTable.GetCachedString739());
            if (!string.IsNullOrEmpty(idc))
            {
                _attrs[StringTable.GetCachedString783()] = idc;
            }
            return this;
        }

        /// <summary>
        /// Writes the whole element at once. The label becomes an encoded attribute only when it is
        /// non-empty, and the content is always encoded.
        /// </summary>
        public HtmlWriter AppendLabelledElement(string label, string content)
        {
            FlushTag();
            Output.Append(StringTable.GetCachedString784());
            if (!string.IsNullOrEmpty(label))
            {
                Output.Append(StringTable.GetCachedString785());
                Output.Append(Encode(label));
                Output.Append('"');
            }
            Output.Append('>');
            Output.Append(Encode(content));
            Output.Append(StringTable.GetCachedString786());
            return this;
        }

        /// <summary>
        /// Starts the tag at entry 740 and sets the id-keyed attribute only when an id is supplied.
        /// </summary>
        public HtmlWriter AddHiddenInput(string id)
        {
            this.TagStart(StringTable.GetCachedString740());
            if (!string.IsNullOrEmpty(id))
            {
                _attrs[StringTable.GetString595()] = id;
            }
            return this;
        }

        /// <summary>
        /// Writes the whole element directly, with the value and the text both encoded. When
        /// selected is true, a table fragment is inserted before the '&gt;'.
        /// </summary>
        public HtmlWriter AppendOptionalAttribute(string value, string text, bool selected)
        {
            FlushTag();
            Output.Append(StringTable.GetCachedString787());
            Output.Append(Encode(value));
            Output.Append('"');
            if (selected)
                Output.Append(StringTable.GetCachedString788());
            Output.Append('>');
            Output.Append(Encode(text));
            Output.Append(StringTable.GetCachedString789());
            return this;
        }

        public HtmlWriter AddOptionTag(string value, string text)
        {
            return this.AppendOptionalAttribute(value, text, false);
        }

        /// <summary>
        /// Width and height are written only when positive, so zero or negative values are left
        /// out. For example, (id, 300, 0) sets only the width, as "300".
        /// </summary>
        public HtmlWriter AddSizedTag(string id, int width, int height)
        {
            this.TagStart(StringTable.GetCachedString741());
            if (!string.IsNullOrEmpty(id))
            {
                _attrs[StringTable.GetString595()] = id;
            }
            if (width > 0)
            {
                _attrs[StringTable.GetCachedString790()] = width.ToString();
            }
            if (height > 0)
            {
                _attrs[StringTable.GetCachedString791()] = height.ToString();
            }
            return this;
        }

        /// <summary>
        /// The name attribute falls back to the tag's own table string when id is null or empty, so
        /// it is always present.
        /// </summary>
        public HtmlWriter AddTypedInput(string id)
        {
            this.TagStart(StringTable.GetCachedString742());
            string name = StringTable.GetCachedString742();
            if (!string.IsNullOrEmpty(id))
            {
                name = id;
            }
            _attrs[StringTable.GetCachedString779()] = name;
            return this;
        }

        /// <summary>
        /// Encodes the value between two fixed table fragments after flushing.
        /// </summary>
        public HtmlWriter AppendQuoted(string value)
        {
            FlushTag();
            Output.Append(StringTable.GetCachedString792());
            Output.Append(Encode(value));
            Output.Append(StringTable.GetCachedString793());
            return this;
        }

        public HtmlWriter OpenTagAX()
        {
            this.TagStart(StringTable.GetCachedString745());
            return this;
        }

        public HtmlWriter OpenTagAY()
        {
            this.TagStart(StringTable.GetCachedString746());
            return this;
        }

        /// <summary>
        /// Starts the tag at entry 794 and stores both values unconditionally. Null values produce
        /// bare attribute names.
        /// </summary>
        public HtmlWriter AddNamedMeta(string first, string name)
        {
            this.TagStart(StringTable.GetCachedString794());
            _attrs[StringTable.GetCachedString770()] = first;
            _attrs[StringTable.GetCachedString779()] = name;
            return this;
        }

        /// <summary>
        /// Raw text between fixed fragments, not encoded.
        /// </summary>
        public HtmlWriter AppendRawInline(string raw)
        {
            FlushTag();
            Output.Append(StringTable.GetCachedString795());
            Output.Append(raw);
            Output.Append(StringTable.GetCachedString796());
            return this;
        }

        /// <summary>
        /// These static writers work on any StringBuilder and ignore writer state: they neither
        /// flush a pending tag nor touch the stack. Tag names are written without escaping.
        /// </summary>
        public static void WriteOpenTag(StringBuilder sb, string tag)
        {
            sb.Append('<');
            sb.Append(tag);
            sb.Append('>');
        }

        public static void WriteCloseTag(StringBuilder sb, string tag)
        {
            sb.Append(StringTable.GetCachedString707());
            sb.Append(tag);
            sb.Append('>');
        }

        /// <summary>
        /// Same escaping as Encode, so null text appends the table replacement.
        /// </summary>
        public static void WriteEncoded(StringBuilder sb, string text)
        {
            sb.Append(Encode(text));
        }

        /// <summary>
        /// Appends the text unchanged.
        /// </summary>
        public static void WriteRaw(StringBuilder sb, string raw)
        {
            sb.Append(raw);
        }

        public static void WriteOpenMarker(StringBuilder sb)
        {
            sb.Append(StringTable.GetCachedString764());
        }

        public static void WriteCloseMarker(StringBuilder sb)
        {
            sb.Append(StringTable.GetCachedString765());
        }

        /// <summary>
        /// Writes a complete element in one pass with encoded text. Null text is written as
        /// Encode's table replacement.
        /// </summary>
        public static void WriteElement(StringBuilder sb, string tag, string text)
        {
            sb.Append('<');
            sb.Append(tag);
            sb.Append('>');
            sb.Append(Encode(text));
            sb.Append(StringTable.GetCachedString707());
            sb.Append(tag);
            sb.Append('>');
        }

        /// <summary>
        /// The sheet's ToString result is inserted raw through AppendCode, after any pending tag is
        /// flushed.
        /// </summary>
        public HtmlWriter AddStyleSheet(TemplateBuilder sheet)
        {
            return AppendCode(sheet.ToString());
        }
    }

    public class EmptyMarkup
    {
    }
}

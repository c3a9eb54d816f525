using System.Collections.Generic;
using System.Text;
using App.Text;

namespace Transport
{
    /// <summary>
    /// Ordered list of rules, blocks and raw text; ToString joins them in insertion order.
    /// </summary>
    public class TemplateBuilder
    {
        public static TemplateBuilder CreateDefault() {
            // AddBlock returns an existing rule of the same name, so repeating a name in this list
            // adds declarations to the first rule rather than making a new one.
            TemplateBuilder eqa = new TemplateBuilder();
            eqa.AddBlock(StringTable.LookupString75()).SetDeclaration(StringTable.GetString647(), StringTable.GetString648())
                .SetDeclaration(StringTable.GetString649(), StringTable.LookupString56()).SetDeclaration(StringTable.GetString650(), StringTable.LookupString56()).GetOwner();
            eqa.AddBlock(StringTable.GetString651()).SetDeclaration(StringTable.GetString652(), StringTable.GetString653()).SetDeclaration(StringTable.GetString654(), StringTable.GetString655())
                .SetDeclaration(StringTable.GetString656(), StringTable.GetString657()).SetDeclaration(StringTable.GetString658(), StringTable.GetString659()).GetOwner();
            eqa.AddBlock(StringTable.GetString660()).SetDeclaration(StringTable.GetString656(), StringTable.GetString661()).SetDeclaration(StringTable.GetString662(), StringTable.GetString663()).GetOwner();
            eqa.AddBlock(StringTable.GetString664()).SetDeclaration(StringTable.GetString656(), StringTable.GetString665()).SetDeclaration(StringTable.GetString666(), StringTable.GetString667()).GetOwner();
            eqa.AddBlock(StringTable.GetString668()).SetDeclaration(StringTable.GetString666(), StringTable.GetString669()).GetOwner();
            eqa.AddBlock(StringTable.GetString670()).SetDeclaration(StringTable.GetString654(), StringTable.GetString671()).SetDeclaration(StringTable.GetString672(), StringTable.GetString663())
                .SetDeclaration(StringTable.GetString650(), StringTable.GetString673()).SetDeclaration(StringTable.GetString662(), StringTable.GetString674()).GetOwner();
            eqa.AddBlock(StringTable.GetString675()).SetDeclaration(StringTable.GetString676(), StringTable.GetString677()).SetDeclaration(StringTable.GetString650(), StringTable.GetString678())
                .SetDeclaration(StringTable.GetString654(), StringTable.GetString665()).SetDeclaration(StringTable.GetString656(), StringTable.GetString655()).SetDeclaration(StringTable.GetString679(), StringTable.GetString667())
                .SetDeclaration(StringTable.GetString672(), StringTable.GetString680()).SetDeclaration(StringTable.GetString681(), StringTable.GetString682()).SetDeclaration(StringTable.GetString683(), StringTable.GetString684()).GetOwner();
            eqa.AddBlock(StringTable.GetString685()).SetDeclaration(StringTable.GetString654(), StringTable.GetString686()).GetOwner();
            eqa.AddBlock(StringTable.GetString687()).SetDeclaration(StringTable.GetString654(), StringTable.GetString688()).SetDeclaration(StringTable.GetString679(), StringTable.GetString667())
                .SetDeclaration(StringTable.GetString656(), StringTable.GetString657()).SetDeclaration(StringTable.GetString650(), StringTable.GetString663()).SetDeclaration(StringTable.GetString672(), StringTable.GetString680())
                .SetDeclaration(StringTable.GetString689(), StringTable.GetString690()).GetOwner();
            return eqa;
        }

        public static TemplateBuilder CreateAlternate() {
            // Same rule names and order as CreateDefault with some different values and one extra
            // declaration; editing one factory does not change the other.
            TemplateBuilder eqa = new TemplateBuilder();
            eqa.AddBlock(StringTable.LookupString75()).SetDeclaration(StringTable.GetString647(), StringTable.GetString648())
                .SetDeclaration(StringTable.GetString649(), StringTable.LookupString56()).SetDeclaration(StringTable.GetString650(), StringTable.LookupString56()).GetOwner();
            eqa.AddBlock(StringTable.GetString651()).SetDeclaration(StringTable.GetString652(), StringTable.GetString653()).SetDeclaration(StringTable.GetString654(), StringTable.GetString691())
                .SetDeclaration(StringTable.GetString656(), StringTable.GetString692()).SetDeclaration(StringTable.GetString658(), StringTable.GetString659()).GetOwner();
            eqa.AddBlock(StringTable.GetString660()).SetDeclaration(StringTable.GetString656(), StringTable.GetString693()).SetDeclaration(StringTable.GetString662(), StringTable.GetString663()).GetOwner();
            eqa.AddBlock(StringTable.GetString664()).SetDeclaration(StringTable.GetString656(), StringTable.GetString694()).SetDeclaration(StringTable.GetString666(), StringTable.GetString667()).GetOwner();
            eqa.AddBlock(StringTable.GetString668()).SetDeclaration(StringTable.GetString666(), StringTable.GetString669()).GetOwner();
            eqa.AddBlock(StringTable.GetString670()).SetDeclaration(StringTable.GetString654(), StringTable.GetString695()).SetDeclaration(StringTable.GetString672(), StringTable.GetString663())
                .SetDeclaration(StringTable.GetString650(), StringTable.GetString673()).SetDeclaration(StringTable.GetString662(), StringTable.GetString674()).SetDeclaration(StringTable.GetString696(), StringTable.GetString697()).GetOwner();
            eqa.AddBlock(StringTable.GetString675()).SetDeclaration(StringTable.GetString676(), StringTable.GetString677()).SetDeclaration(StringTable.GetString650(), StringTable.GetString678())
                .SetDeclaration(StringTable.GetString654(), StringTable.GetString694()).SetDeclaration(StringTable.GetString656(), StringTable.GetString695()).SetDeclaration(StringTable.GetString679(), StringTable.GetString667())
                .SetDeclaration(StringTable.GetString672(), StringTable.GetString680()).SetDeclaration(StringTable.GetString681(), StringTable.GetString682()).SetDeclaration(StringTable.GetString683(), StringTable.GetString684()).GetOwner();
            eqa.AddBlock(StringTable.GetString685()).SetDeclaration(StringTable.GetString654(), StringTable.GetString698()).GetOwner();
            eqa.AddBlock(StringTable.GetString687()).SetDeclaration(StringTable.GetString654(), StringTable.GetString699()).SetDeclaration(StringTable.GetString679(), StringTable.GetString700())
                .SetDeclaration(StringTable.GetString656(), StringTable.GetString692()).SetDeclaration(StringTable.GetString650(), StringTable.GetString663()).SetDeclaration(StringTable.GetString672(), StringTable.GetString680())
                .SetDeclaration(StringTable.GetString689(), StringTable.GetString690()).GetOwner();
            return eqa;
        }

        // Assemblaggio finale: regole, blocchi e testo nell'ordine di inserimento.
        public override string ToString()
        {
            // Rules render with an empty second argument; items of other types, including null
            // text, are skipped.
            StringBuilder qz = new StringBuilder();
            for (int qa = 0; qa < items.Count; qa++) {
                CssRule r = items[qa] as CssRule;
                CssBlock s = items[qa] as CssBlock;
                string t = items[qa] as string;
                if (r != null) {
                    r.Render(qz, StringTable.LookupString2());
                } else if (s != null) {
                    s.Render(qz);
                } else if (t != null) {
                    qz.Append(t);
                }
            }
            return qz.ToString();
        }

        private readonly List<object> items = new List<object>();

        /// <summary>
        /// Always appends a new block, unlike AddBlock, which reuses rules by name.
        /// </summary>
        public CssBlock AddValue(string origine)
        {
            CssBlock s = new CssBlock(origine, this);
            items.Add(s);
            return s;
        }

        public CssRule AddBlock(string nomeOverride)
        {
            // Linear scan that checks only rules, not blocks; a reused rule keeps its first
            // position in the output.
            for (int qa = 0; qa < items.Count; qa++) {
                CssRule r = items[qa] as CssRule;
                if (r != null && r.GetName() == nomeOverride) return r;
            }
            CssRule s = new CssRule(nomeOverride, this);
            items.Add(s);
            return s;
        }

        public CssRule AddDefaultBlock()
        {
            return AddBlock(StringTable.GetString646());
        }

        /// <summary>
        /// Text is emitted as given, with no escaping or separator.
        /// </summary>
        public TemplateBuilder AddText(string rigaRaw) {
            items.Add(rigaRaw);
            return this;
        }

        /// <summary>
        /// Copies references, so later changes to a shared rule show in both builders. Same-named
        /// rules are not merged and render twice.
        /// </summary>
        public TemplateBuilder Append(TemplateBuilder qa) {
            if (qa == null) return this;
            for (int qz = 0; qz < qa.items.Count; qz++) {
                items.Add(qa.items[qz]);
            }
            return this;
        }
    }
}

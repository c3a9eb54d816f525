/*
 * Parses a tagged text file in one pass and tells registered handlers about each start tag and end
 * tag it meets. Parse drives everything: flags track whether it is reading a tag name, element
 * text or a block that ends with a marker. Before each event it fills the public Name, Text and
 * attribute lists, which handlers read from the sender because the event arguments are null.
 * Handlers must be added before Parse and run synchronously during it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using App.Text;

namespace Toolkit
{
    // Reads a tagged text file character by character and reports the start and the end of every element
    public class TagParser
    {
        private EventHandler elementStarted;
        private EventHandler elementEnded;
        // Reading a tag name
        private bool inTag;
        // Reading the text of an element
        private bool inElement;
        // Reading a block that ends with a special marker
        private bool inBlock;

        /// <summary>
        /// Name, Text and the attribute lists hold meaningful values only during a handler call;
        /// Parse keeps overwriting them.
        /// </summary>
        public string Name = StringTable.LookupString2();
        public string Text = StringTable.LookupString2();
        public string FilePath = StringTable.LookupString2();
        public List<string> attributeNames = new List<string>();
        public List<string> attributeValues = new List<string>();

        public TagParser(string filePath)
        {
            FilePath = filePath;
        }

        public void AddElementStarted(EventHandler handler)
        {
            UpdateHandler(ref elementStarted, handler, true);
        }

        public void RemoveElementStarted(EventHandler handler)
        {
            UpdateHandler(ref elementStarted, handler, false);
        }

        public void AddElementEnded(EventHandler handler)
        {
            UpdateHandler(ref elementEnded, handler, true);
        }

        public void RemoveElementEnded(EventHandler handler)
        {
            UpdateHandler(ref elementEnded, handler, false);
        }

        // Adds or removes a handler without losing concurrent changes
        private static void UpdateHandler(ref EventHandler target, EventHandler handler, bool add)
        {
            // A lock-free loop: if another thread changed the delegate between the read and
            // CompareExchange, the exchange fails, returns the newer value, and the combine or
            // remove is retried on that value.
            EventHandler current = target;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler updated = add
                    ? (EventHandler)Delegate.Combine(previous, handler)
                    : (EventHandler)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref target, updated, previous);
            }
            while (current != previous);
        }

        public void Parse()
        {
            string path = FilePath;
            if (File.Exists(path))
            {
                // Any exception while reading ends the parse without a message; events already
                // raised are not undone.
                try
                {
                    StreamReader reader = new StreamReader(path);
                    int character;
                    while ((character = reader.Read()) > -1)
                    {
                        if (!inBlock)
                        {
                            if (character == '<')
                            {
                                Name = StringTable.LookupString2();
                                inTag = true;
                                // Setting the character to 0 marks it as consumed so the append
                                // step below skips it; characters with code 0 in the file are
                                // skipped the same way.
                                character = 0;
                            }
                            if (character == '>' && inTag)
                            {
                                Name = Unescape(Name);
                                character = 0;
                                inTag = false;
                                if (Name.StartsWith(StringTable.GetString564()))
                                {
                                    Name = Name.Substring(1, Name.Length - 1);
                                    Text = Unescape(Text);
                                    RaiseElementEnded();
                                    // Text is cleared after each end tag and inElement becomes
                                    // false, so text after a child's end is never collected. For
                                    // start a, text x, start b, text y, end b, text z, end a: b
                                    // ends with Text y, but a ends with empty Text, because x was
                                    // cleared at b's start and z was not collected.
                                    Text = StringTable.LookupString2();
                                    inElement = false;
                                }
                                else if (Name.StartsWith(StringTable.LookupString121()))
                                {
                                    // Tags starting with this prefix raise no event and only clear
                                    // the collected text.
                                    Text = StringTable.LookupString2();
                                }
                                else
                                {
                                    Text = StringTable.LookupString2();
                                    // Splitting on single spaces keeps only parts with exactly one
                                    // '=': for a tag text "item k=1 flag", Name becomes "item", k
                                    // gets "1" with any quotes it was written with, and "flag" is
                                    // dropped. A value that contains a space is cut at that space.
                                    string[] parts = Name.Split(' ', StringSplitOptions.None);
                                    Name = parts[0];
                                    attributeNames.Clear();
                                    attributeValues.Clear();
                                    for (int index = 1; index < parts.Length; index++)
                                    {
                                        string[] pair = parts[index].Split('=', StringSplitOptions.None);
                                        if (pair.Length == 2)
                                        {
                                            attributeNames.Add(pair[0]);
                                            attributeValues.Add(pair[1]);
                                        }
                                    }
                                    RaiseElementStarted();
                                    inElement = true;
                                }
                            }
                            if (character > 0)
                            {
                                if (inTag)
                                {
                                    Name += (char)character;
                                    if (Name.StartsWith(StringTable.StringEntry1321()))
                                    {
                                        // Once the name read so far starts with the block marker,
                                        // everything up to the end marker goes into Text instead
                                        // of Name.
                                        inBlock = true;
                                        Text = StringTable.LookupString2();
                                        Name = StringTable.LookupString2();
                                    }
                                }
                                else if (inElement)
                                {
                                    // Text is collected only while inElement is set, that is, from
                                    // a start tag until the next end tag.
                                    Text += (char)character;
                                }
                            }
                        }
                        else if (character == '>' && Text.EndsWith(StringTable.StringEntry1322()))
                        {
                            // Drops the last two characters before '>'. Block characters are always
                            // collected so the end marker can be seen, and inside an element they
                            // are reported with the enclosing element's end tag.
                            Text = Text.Substring(0, Text.Length - 2);
                            Text = Unescape(Text);
                            inBlock = false;
                        }
                        else
                        {
                            Text += (char)character;
                        }
                    }
                    reader.Close();
                }
                catch
                {
                }
            }
            else
            {
                // A missing file raises no events and only writes the path to the console.
                Console.WriteLine(StringTable.GetCachedString1034() + path);
            }
        }

        private void RaiseElementStarted()
        {
            elementStarted?.Invoke(this, null);
        }

        private void RaiseElementEnded()
        {
            elementEnded?.Invoke(this, null);
        }

        // Turns escaped characters back into plain ones
        private string Unescape(string text)
        {
            // The first five pairs reverse the five replacements in IndentedFileWriter.Escape, and
            // the rest are extra. Each Replace runs on the result of the one before, so the order
            // matters whenever one replacement's output can match a later pattern.
            text = text.Replace(StringTable.StringEntry1272(), StringTable.GetCachedString747());
            text = text.Replace(StringTable.StringEntry1273(), StringTable.StringEntry1323());
            text = text.Replace(StringTable.StringEntry1274(), StringTable.StringEntry1324());
            text = text.Replace(StringTable.StringEntry1275(), StringTable.GetString592());
            text = text.Replace(StringTable.StringEntry1276(), StringTable.GetString395());
            text = text.Replace(StringTable.StringEntry1325(), StringTable.StringEntry1326());
            text = text.Replace(StringTable.StringEntry1327(), StringTable.StringEntry1328());
            text = text.Replace(StringTable.StringEntry1329(), StringTable.StringEntry1330());
            text = text.Replace(StringTable.StringEntry1331(), StringTable.StringEntry1332());
            text = text.Replace(StringTable.StringEntry1333(), StringTable.StringEntry1334());
            return text;
        }

        // Removes everything between '<' and '>' from the text
        public static string StripTags(string text)
        {
            // Counts nesting depth so nested brackets are removed as a whole: "a<b<c>d>e" gives
            // "ae", since d is still at depth 1. A '>' is never copied and never lowers depth
            // below 0, and characters with code 0 are dropped too.
            string result = StringTable.LookupString2();
            int depth = 0;
            foreach (char original in text)
            {
                char current = original;
                if (current == '<')
                {
                    depth++;
                }
                if (current == '>')
                {
                    current = '\0';
                    if (depth > 0)
                    {
                        depth--;
                    }
                }
                if (depth == 0 && current > '\0')
                {
                    result += current;
                }
            }
            return result;
        }
    }
}

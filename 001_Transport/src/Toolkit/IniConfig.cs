/*
 * Keeps an INI-style file as an ordered list of comment, blank and key entries, each key tagged
 * with the section it was read under. Load parses a file into that list, and SaveAs writes the
 * whole list back. The GetOrAdd and Set families add a missing key to memory and, when FilePath is
 * set, append it to the file straight away. Set on an existing key changes only memory until Save.
 * Static methods work on one lazily created shared instance. Comment characters preceded by
 * whitespace inside a value are backslash-escaped on write and unescaped on read.
 */
using System;
using System.IO;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using App.Text;

namespace Toolkit
{
 public class IniConfig
 {
  /// <summary>
  /// Values of IniEntry.Kind, which SaveAs and PrintAll switch on; the code elsewhere uses the
  /// literal numbers 0, 1 and 2.
  /// </summary>
  private const int KindComment = 0;
  private const int KindBlank = 1;
  private const int KindKey = 2;
  /// <summary>
  /// One line of the file: a key with its value, any inline comment and its section, or a whole
  /// comment line kept in Value, or a blank line.
  /// </summary>
  private class IniEntry
  {
   public string Key = StringTable.LookupString2();
   public string Value = StringTable.LookupString2();
   public string Section = StringTable.LookupString2();
   public string Comment = StringTable.LookupString2();
   /// <summary>
   /// A new entry counts as a blank line until Kind is set.
   /// </summary>
   public int Kind = 1;
  }
  /// <summary>
  /// Held as a field so the catch block in Load can close it after a failure mid-read.
  /// </summary>
  private StreamReader reader;
  /// <summary>
  /// When false, no new key entries are created and AddComment/AddBlankLine stop appending to the
  /// file. Lookups of existing keys and changes to their values still work.
  /// </summary>
  public bool CanAddKeys = true;
  private List<IniEntry> entries = new List<IniEntry>();
  /// <summary>
  /// Shared instance, created on the first Initialize/InitializeFromList call or by GetInstance.
  /// </summary>
  private static IniConfig instance;
  /// <summary>
  /// Path used by Save, Reload and the immediate appends; the appends happen only when it has a
  /// non-zero length.
  /// </summary>
  public string FilePath = StringTable.LookupString2();
  public static string BasePath = StringTable.LookupString2();
  public static string FileName = StringTable.GetCachedString1037();
  /// <summary>
  /// The name of the program the settings belong to, as the program sets it at start.
  /// </summary>
  public static string AppName;
  public IniConfig()
  {
  }
  /// <summary>
  /// Loads at once; a path to a missing file is created by Load.
  /// </summary>
  public IniConfig(string filePath)
  {
   FilePath = filePath;
   Load(filePath);
  }
  public static bool Initialize(string filePath)
  {
   // Passes LookupString2 as the stored file name; only filePath decides what is loaded.
   return InitializeWithFile(StringTable.LookupString2(), filePath);
  }
  public static bool InitializeFromCandidates(string[] candidates)
  {
   return InitializeFromList(StringTable.LookupString2(), candidates);
  }
  /// <summary>
  /// Call order matters: only the first call that creates the instance loads a file. If GetInstance
  /// or any static accessor ran first, this returns true without loading filePath.
  /// </summary>
  public static bool InitializeWithFile(string fileName, string filePath)
  {
   FileName = fileName;
   BasePath = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar;
   if (instance == null)
   {
    instance = new IniConfig();
    instance.FilePath = filePath;
   }
   else
   {
    // FileName and BasePath have already been overwritten, but FilePath and the entries stay as
    // they were.
    return true;
   }
   return instance.Load(instance.FilePath);
  }
  /// <summary>
  /// Loads the first candidate that exists. If none exists, the instance is left with no entries
  /// and the method still returns true.
  /// </summary>
  public static bool InitializeFromList(string fileName, string[] candidates)
  {
   FileName = fileName;
   BasePath = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar;
   if (instance == null)
   {
    instance = new IniConfig();
    int i = 0;
    while (i < candidates.Length)
    {
     if (File.Exists(candidates[i]))
     {
      instance.FilePath = candidates[i];
      return instance.Load(instance.FilePath);
     }
     i++;
    }
   }
   return true;
  }
  public static string GetBasePath()
  {
   return BasePath;
  }
  public static string GetFileName()
  {
   return FileName;
  }
  /// <summary>
  /// Creates the instance on demand using the default FilePath, and ignores whether that load
  /// succeeded.
  /// </summary>
  public static IniConfig GetInstance()
  {
   if (instance == null)
   {
    instance = new IniConfig();
    instance.Load(instance.FilePath);
   }
   return instance;
  }
  public static SortedList<string, string> GetEntriesWithPrefix(string prefix)
  {
   return GetInstance().GetEntries(prefix);
  }
  /// <summary>
  /// The static accessors forward to the shared instance, so they look keys up by name across all
  /// sections and may add missing ones.
  /// </summary>
  public static string Get(string key, string defaultValue)
  {
   return GetInstance().GetOrAdd(key, defaultValue);
  }
  public static bool GetBool(string key, bool defaultValue)
  {
   return GetInstance().GetOrAddBool(key, defaultValue);
  }
  public static int GetInt(string key, int defaultValue)
  {
   return GetInstance().GetOrAddInt(key, defaultValue);
  }
  public static double GetDouble(string key, double defaultValue)
  {
   return GetInstance().GetOrAddDouble(key, defaultValue);
  }
  public static void Set(string key, string value)
  {
   GetInstance().SetValue(key, value);
  }
  public static bool HasKey(string key)
  {
   return GetInstance().ContainsKey(key);
  }
  /// <summary>
  /// '#' and ';' are the comment characters.
  /// </summary>
  private static bool IsCommentChar(char c)
  {
   if (c != '#')
   {
    return c == ';';
   }
   return true;
  }
  /// <summary>
  /// Returns the index of the first comment character that is at position 0 or follows whitespace,
  /// or -1. Backslash-escaped ones are skipped. For "a=1 ;x" it returns 4; for "a=x;y" and "a=1
  /// \;x" it returns -1.
  /// </summary>
  private static int FindCommentStart(string text)
  {
   if (text == null)
   {
    return -1;
   }
   int i = 0;
   while (i < text.Length)
   {
    char c = text[i];
    // Skips both the backslash and the comment character after it.
    if (c == '\\' && i + 1 < text.Length && IsCommentChar(text[i + 1]))
    {
     i++;
    }
    else if (IsCommentChar(c))
    {
     if (i == 0)
     {
      return 0;
     }
     // A comment character glued to preceding text, as in "x;y", is data, not a comment.
     if (char.IsWhiteSpace(text[i - 1]))
     {
      return i;
     }
    }
    i++;
   }
   return -1;
  }
  /// <summary>
  /// Removes only backslashes directly before '#' or ';', so "a \;b" becomes "a ;b"; other
  /// backslashes are kept.
  /// </summary>
  private static string Unescape(string text)
  {
   if (text == null)
   {
    return StringTable.LookupString2();
   }
   if (text.IndexOf('\\') < 0)
   {
    return text;
   }
   StringBuilder stringBuilder = new StringBuilder(text.Length);
   int i = 0;
   while (i < text.Length)
   {
    if (text[i] != '\\' || i + 1 >= text.Length || !IsCommentChar(text[i + 1]))
    {
     stringBuilder.Append(text[i]);
    }
    i++;
   }
   return stringBuilder.ToString();
  }
  /// <summary>
  /// Inverse of Unescape for values written to the file: "x ;y" becomes "x \;y", so Load does not
  /// cut the value off as a comment.
  /// </summary>
  private static string Escape(string text)
  {
   if (text == null)
   {
    return StringTable.LookupString2();
   }
   // A value with no comment character that Load would treat as a comment is returned unchanged.
   if (FindCommentStart(text) < 0)
   {
    return text;
   }
   StringBuilder stringBuilder = new StringBuilder(text.Length + 4);
   int i = 0;
   while (i < text.Length)
   {
    char c = text[i];
    // A comment character at position 0 is not escaped, because Load trims the value after '=' and
    // checks for comments on the whole line.
    if (IsCommentChar(c) && i > 0 && char.IsWhiteSpace(text[i - 1]))
    {
     stringBuilder.Append('\\');
    }
    stringBuilder.Append(c);
    i++;
   }
   return stringBuilder.ToString();
  }
  /// <summary>
  /// Clears memory and FilePath only; the file on disk is left as it is.
  /// </summary>
  public void Reset()
  {
   entries = new List<IniEntry>();
   FilePath = StringTable.LookupString2();
  }
  /// <summary>
  /// Acts on the shared instance, whichever instance it is called on.
  /// </summary>
  public void ResetAll()
  {
   GetInstance().Reset();
  }
  /// <summary>
  /// Matches by key name in any section and on any entry kind.
  /// </summary>
  public bool ContainsKey(string key)
  {
   int i = 0;
   while (i < entries.Count)
   {
    if (entries[i].Key == key)
    {
     return true;
    }
    i++;
   }
   return false;
  }
  /// <summary>
  /// SortedList.Add throws ArgumentException if a key occurs twice in the same section.
  /// </summary>
  public SortedList<string, string> GetSection(string section)
  {
   SortedList<string, string> sortedList = new SortedList<string, string>();
   int i = 0;
   while (i < entries.Count)
   {
    if (entries[i].Kind == KindKey && entries[i].Section == section)
    {
     sortedList.Add(entries[i].Key, entries[i].Value);
    }
    i++;
   }
   return sortedList;
  }
  /// <summary>
  /// Groups keys of sections whose name starts with the prefix into one list per section. A group
  /// is collected over consecutive matching entries and closed when another matching section
  /// begins.
  /// </summary>
  public SortedList<string, SortedList<string, string>> GetSectionsWithPrefix(string prefix)
  {
   SortedList<string, SortedList<string, string>> sortedList = new SortedList<string, SortedList<string, string>>();
   SortedList<string, string> sortedList2 = new SortedList<string, string>();
   string text = StringTable.LookupString2();
   int i = 0;
   while (i < entries.Count)
   {
    if (entries[i].Kind == KindKey && entries[i].Section.StartsWith(prefix))
    {
     // Entries of non-matching sections are skipped without closing the current group, so a
     // section split only by other sections stays one group.
     if (entries[i].Section != text)
     {
      if (sortedList2.Count > 0)
      {
       // If a matching section reappears after a different matching section, this Add throws
       // ArgumentException for the repeated section name.
       sortedList.Add(text, sortedList2);
       sortedList2 = new SortedList<string, string>();
      }
      text = entries[i].Section;
     }
     sortedList2.Add(entries[i].Key, entries[i].Value);
    }
    i++;
   }
   if (sortedList2.Count > 0)
   {
    sortedList.Add(text, sortedList2);
   }
   return sortedList;
  }
  /// <summary>
  /// Linear scan that returns the first match or -1.
  /// </summary>
  private int IndexOfSectionKey(string section, string key)
  {
   int i = 0;
   while (i < entries.Count)
   {
    if (entries[i].Key == key && entries[i].Section == section)
    {
     return i;
    }
    i++;
   }
   return -1;
  }
  /// <summary>
  /// Ignores the section, so a key in an earlier section hides a same-named key in a later one.
  /// </summary>
  private int IndexOfKey(string key)
  {
   int i = 0;
   while (i < entries.Count)
   {
    if (entries[i].Key == key)
    {
     return i;
    }
    i++;
   }
   return -1;
  }
  /// <summary>
  /// Collects keys that start with the prefix from all sections. It returns null, after logging, if
  /// anything throws; a null prefix, for example, makes StartsWith throw.
  /// </summary>
  public SortedList<string, string> GetEntries(string prefix)
  {
   try
   {
    SortedList<string, string> sortedList = new SortedList<string, string>();
    int i = 0;
    while (i < entries.Count)
    {
     if (entries[i].Key.StartsWith(prefix))
     {
      // A duplicate name is logged and the later entry wins: "a" under [x] with 1 and under [y]
      // with 2 gives a=2.
      if (sortedList.ContainsKey(entries[i].Key))
      {
       Logger.LogMessage(StringTable.GetCachedString1027() + entries[i].Key + StringTable.GetCachedString1012() + entries[i].Value);
       sortedList[entries[i].Key] = entries[i].Value;
      }
      else
      {
       sortedList.Add(entries[i].Key, entries[i].Value);
      }
     }
     i++;
    }
    return sortedList;
   }
   catch (Exception ex)
   {
    Logger.LogExceptionDetails(StringTable.GetCachedString1028() + prefix, ex);
   }
   return null;
  }
  /// <summary>
  /// Returns the stored text of the first key with this name in any section. Otherwise it returns
  /// defaultValue, after recording it when CanAddKeys is true.
  /// </summary>
  public string GetOrAdd(string key, string defaultValue)
  {
   int index = this.IndexOfKey(key);
   if (index > -1)
   {
    return entries[index].Value;
   }
   // With CanAddKeys false, nothing is stored and the default is simply returned.
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = defaultValue;
    entry.Kind = 2;
    entry.Section = StringTable.LookupString2();
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     // The file line is escaped, while the in-memory value stays unescaped, just as Load would
     // read it back.
     File.AppendAllText(FilePath, StringTable.LookupString37() + key + StringTable.GetCachedString878() + Escape(defaultValue) + StringTable.LookupString37());
    }
   }
   return defaultValue;
  }
  /// <summary>
  /// Same as GetOrAdd, but the lookup needs both section and key to match, and the appended line
  /// carries the section text.
  /// </summary>
  public string GetOrAddInSection(string section, string key, string defaultValue)
  {
   int index = this.IndexOfSectionKey(section, key);
   if (index > -1)
   {
    return entries[index].Value;
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = defaultValue;
    entry.Kind = 2;
    entry.Section = section;
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     File.AppendAllText(FilePath, StringTable.GetCachedString1029() + section + StringTable.GetCachedString1030() + key + StringTable.GetCachedString878() + Escape(defaultValue) + StringTable.LookupString37());
    }
   }
   return defaultValue;
  }
  /// <summary>
  /// Stored text is parsed with ParseFlexibleBool. A new entry is stored as Convert.ToString's
  /// "True"/"False".
  /// </summary>
  public bool GetOrAddBool(string key, bool defaultValue)
  {
   int index = this.IndexOfKey(key);
   if (index > -1)
   {
    return ValueConverter.ParseFlexibleBool(entries[index].Value);
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = Convert.ToString(defaultValue);
    entry.Kind = 2;
    entry.Section = StringTable.LookupString2();
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     // No Escape is needed here: bool, int and double text contains no '#' or ';'.
     File.AppendAllText(FilePath, StringTable.LookupString37() + key + StringTable.GetCachedString878() + defaultValue + StringTable.LookupString37());
    }
   }
   return defaultValue;
  }
  public bool GetOrAddBoolInSection(string section, string key, bool defaultValue)
  {
   int index = this.IndexOfSectionKey(section, key);
   if (index > -1)
   {
    return ValueConverter.ParseFlexibleBool(entries[index].Value);
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = Convert.ToString(defaultValue);
    entry.Kind = 2;
    entry.Section = section;
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     File.AppendAllText(FilePath, StringTable.GetCachedString1029() + section + StringTable.GetCachedString1030() + key + StringTable.GetCachedString878() + defaultValue + StringTable.LookupString37());
    }
   }
   return defaultValue;
  }
  /// <summary>
  /// Stored text is parsed with ParseInt. The default is written back as plain integer text.
  /// </summary>
  public int GetOrAddInt(string key, int defaultValue)
  {
   int index = this.IndexOfKey(key);
   if (index > -1)
   {
    return ValueConverter.ParseInt(entries[index].Value);
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = defaultValue.ToString();
    entry.Kind = 2;
    entry.Section = StringTable.LookupString2();
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     File.AppendAllText(FilePath, StringTable.LookupString37() + key + StringTable.GetCachedString878() + defaultValue + StringTable.LookupString37());
    }
   }
   return defaultValue;
  }
  public int GetOrAddIntInSection(string section, string key, int defaultValue)
  {
   int index = this.IndexOfSectionKey(section, key);
   if (index > -1)
   {
    return ValueConverter.ParseInt(entries[index].Value);
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = Convert.ToString(defaultValue);
    entry.Kind = 2;
    entry.Section = section;
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     File.AppendAllText(FilePath, StringTable.GetCachedString1029() + section + StringTable.GetCachedString1030() + key + StringTable.GetCachedString878() + defaultValue + StringTable.LookupString37());
    }
   }
   return defaultValue;
  }
  /// <summary>
  /// The default is formatted with DoubleToStringFormatDot in both memory and the file, while
  /// SetDouble uses DoubleToStringDot.
  /// </summary>
  public double GetOrAddDouble(string key, double defaultValue)
  {
   int index = this.IndexOfKey(key);
   if (index > -1)
   {
    return ValueConverter.ParseDouble(entries[index].Value);
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = ValueConverter.DoubleToStringFormatDot(defaultValue);
    entry.Kind = 2;
    entry.Section = StringTable.LookupString2();
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     File.AppendAllText(FilePath, StringTable.LookupString37() + key + StringTable.GetCachedString878() + ValueConverter.DoubleToStringFormatDot(defaultValue) + StringTable.LookupString37());
    }
   }
   return defaultValue;
  }
  public double GetOrAddDoubleInSection(string section, string key, double defaultValue)
  {
   int index = this.IndexOfSectionKey(section, key);
   if (index > -1)
   {
    return ValueConverter.ParseDouble(entries[index].Value);
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = ValueConverter.DoubleToStringFormatDot(defaultValue);
    entry.Kind = 2;
    entry.Section = section;
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     File.AppendAllText(FilePath, StringTable.GetCachedString1029() + section + StringTable.GetCachedString1030() + key + StringTable.GetCachedString878() + ValueConverter.DoubleToStringFormatDot(defaultValue) + StringTable.LookupString37());
    }
   }
   return defaultValue;
  }
  /// <summary>
  /// The comment is always added to memory, prefixed with GetCachedString1031. SaveAs writes Value
  /// verbatim for Kind 0.
  /// </summary>
  public void AddComment(string text)
  {
   IniEntry entry = new IniEntry();
   entry.Key = StringTable.LookupString2();
   entry.Value = StringTable.GetCachedString1031() + text;
   entry.Kind = 0;
   entry.Section = StringTable.LookupString2();
   entries.Add(entry);
   // The file append is gated by CanAddKeys even though the memory entry is not.
   if (CanAddKeys && FilePath.Length > 0)
   {
    File.AppendAllText(FilePath, StringTable.GetCachedString1031() + text + StringTable.LookupString37());
   }
  }
  public void AddBlankLine()
  {
   IniEntry entry = new IniEntry();
   entry.Key = StringTable.LookupString2();
   entry.Value = StringTable.LookupString2();
   entry.Kind = 1;
   entry.Section = StringTable.LookupString2();
   entries.Add(entry);
   if (CanAddKeys && FilePath.Length > 0)
   {
    File.AppendAllText(FilePath, StringTable.LookupString37());
   }
  }
  /// <summary>
  /// An existing key (first match in any section) changes only in memory, and the file keeps its
  /// old value until Save or SaveAs. A missing key is handled like GetOrAdd.
  /// </summary>
  public void SetValue(string key, string value)
  {
   int index = this.IndexOfKey(key);
   if (index > -1)
   {
    entries[index].Value = value;
    return;
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = value;
    entry.Kind = 2;
    entry.Section = StringTable.LookupString2();
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     File.AppendAllText(FilePath, StringTable.LookupString37() + key + StringTable.GetCachedString878() + Escape(value) + StringTable.LookupString37());
    }
   }
  }
  /// <summary>
  /// Same as SetValue, but matches and adds within the given section.
  /// </summary>
  public void SetValueInSection(string section, string key, string value)
  {
   int index = this.IndexOfSectionKey(section, key);
   if (index > -1)
   {
    entries[index].Value = value;
    return;
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = value;
    entry.Kind = 2;
    entry.Section = section;
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     File.AppendAllText(FilePath, StringTable.GetCachedString1029() + section + StringTable.GetCachedString1030() + key + StringTable.GetCachedString878() + Escape(value) + StringTable.LookupString37());
    }
   }
  }
  /// <summary>
  /// Same update/append rule as SetValue, with the integer stored as text.
  /// </summary>
  public void SetInt(string key, int value)
  {
   int index = this.IndexOfKey(key);
   if (index > -1)
   {
    entries[index].Value = Convert.ToString(value);
    return;
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = Convert.ToString(value);
    entry.Kind = 2;
    entry.Section = StringTable.LookupString2();
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     File.AppendAllText(FilePath, StringTable.LookupString37() + key + StringTable.GetCachedString878() + value + StringTable.LookupString37());
    }
   }
  }
  public void SetIntInSection(string section, string key, int value)
  {
   int index = this.IndexOfSectionKey(section, key);
   if (index > -1)
   {
    entries[index].Value = Convert.ToString(value);
    return;
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = Convert.ToString(value);
    entry.Kind = 2;
    entry.Section = section;
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     File.AppendAllText(FilePath, StringTable.GetCachedString1029() + section + StringTable.GetCachedString1030() + key + StringTable.GetCachedString878() + value + StringTable.LookupString37());
    }
   }
  }
  /// <summary>
  /// Same update/append rule as SetValue, with the bool stored as "True"/"False".
  /// </summary>
  public void SetBool(string key, bool value)
  {
   int index = this.IndexOfKey(key);
   if (index > -1)
   {
    entries[index].Value = Convert.ToString(value);
    return;
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = Convert.ToString(value);
    entry.Kind = 2;
    entry.Section = StringTable.LookupString2();
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     File.AppendAllText(FilePath, StringTable.LookupString37() + key + StringTable.GetCachedString878() + value + StringTable.LookupString37());
    }
   }
  }
  public void SetBoolInSection(string section, string key, bool value)
  {
   int index = this.IndexOfSectionKey(section, key);
   if (index > -1)
   {
    entries[index].Value = Convert.ToString(value);
    return;
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = Convert.ToString(value);
    entry.Kind = 2;
    entry.Section = section;
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     File.AppendAllText(FilePath, StringTable.GetCachedString1029() + section + StringTable.GetCachedString1030() + key + StringTable.GetCachedString878() + value + StringTable.LookupString37());
    }
   }
  }
  public void SetDouble(string key, double value)
  {
   int index = this.IndexOfKey(key);
   if (index > -1)
   {
    // Uses DoubleToStringDot, unlike the DoubleToStringFormatDot used by GetOrAddDouble.
    entries[index].Value = ValueConverter.DoubleToStringDot(value);
    return;
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = ValueConverter.DoubleToStringDot(value);
    entry.Kind = 2;
    entry.Section = StringTable.LookupString2();
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     File.AppendAllText(FilePath, StringTable.LookupString37() + key + StringTable.GetCachedString878() + ValueConverter.DoubleToStringDot(value) + StringTable.LookupString37());
    }
   }
  }
  public void SetDoubleInSection(string section, string key, double value)
  {
   int index = this.IndexOfSectionKey(section, key);
   if (index > -1)
   {
    entries[index].Value = ValueConverter.DoubleToStringDot(value);
    return;
   }
   if (CanAddKeys)
   {
    IniEntry entry = new IniEntry();
    entry.Key = key;
    entry.Value = ValueConverter.DoubleToStringDot(value);
    entry.Kind = 2;
    entry.Section = section;
    entries.Add(entry);
    if (FilePath.Length > 0)
    {
     File.AppendAllText(FilePath, StringTable.GetCachedString1029() + section + StringTable.GetCachedString1030() + key + StringTable.GetCachedString878() + ValueConverter.DoubleToStringDot(value) + StringTable.LookupString37());
    }
   }
  }
  /// <summary>
  /// Replaces the whole file at path with the current entries, so memory-only changes become
  /// permanent and file lines Load could not parse are gone.
  /// </summary>
  public void SaveAs(string path)
  {
   string lastSection = StringTable.LookupString2();
   StreamWriter streamWriter = new StreamWriter(path);
   int i = 0;
   while (i < entries.Count)
   {
    switch (entries[i].Kind)
    {
    case 0:
     streamWriter.WriteLine(entries[i].Value);
     break;
    case 1:
     streamWriter.WriteLine();
     break;
    case 2:
    {
     string section = entries[i].Section;
     // A header is written each time a key's section differs from the previous key's. A section
     // split into separate runs therefore gets a second header, and comment or blank entries never
     // trigger one.
     if (section != lastSection)
     {
      streamWriter.WriteLine(StringTable.LookupString233() + section + StringTable.LookupString273());
      lastSection = section;
     }
     string indent = StringTable.LookupString2();
     // Keys inside a named section are written with the GetString572 indent.
     if (section.Length > 0)
     {
      indent = StringTable.GetString572();
     }
     // The stored comment still starts with its '#' or ';', as Load cut it from the line.
     string comment = entries[i].Comment;
     if (comment.Length > 0)
     {
      comment = StringTable.LookupString43() + comment;
     }
     // Values are escaped so that a later Load reads the same text back.
     streamWriter.WriteLine(indent + entries[i].Key + StringTable.GetCachedString878() + Escape(entries[i].Value) + comment);
     break;
    }
    }
    i++;
   }
   streamWriter.Close();
  }
  /// <summary>
  /// Writes to FilePath.
  /// </summary>
  public void Save()
  {
   SaveAs(FilePath);
  }
  public static void SaveInstance()
  {
   GetInstance().Save();
  }
  /// <summary>
  /// Re-reads FilePath and discards unsaved in-memory changes.
  /// </summary>
  public bool Reload()
  {
   return Load(FilePath);
  }
  public static bool ReloadInstance()
  {
   return GetInstance().Reload();
  }
  /// <summary>
  /// Reads the file line by line into entries, tracking the current section from '[...]' headers. A
  /// missing file is created instead. Returns false only for an empty path or a read/parse
  /// exception.
  /// </summary>
  public bool Load(string path)
  {
   bool result;
   string line = StringTable.LookupString2();
   if (File.Exists(path))
   {
    try
    {
     string key = StringTable.LookupString2();
     int num = 0;
     string section = StringTable.LookupString2();
     // The reader is opened before the list is cleared, so if opening fails the old entries
     // survive.
     reader = new StreamReader(path);
     entries.Clear();
     while ((line = reader.ReadLine()) != null)
     {
      line = line.Trim();
      string comment = StringTable.LookupString2();
      int commentStart = FindCommentStart(line);
      // Trimming first means a line starting with '#' or ';' after spaces is kept whole as a
      // comment entry.
      if (commentStart == 0)
      {
       IniEntry entry = new IniEntry();
       entry.Key = StringTable.LookupString2();
       entry.Value = line;
       entry.Kind = 0;
       entry.Section = StringTable.LookupString2();
       entries.Add(entry);
      }
      else
      {
       // Example: "port = 80 ; main" has its comment at 10, so comment is "; main" and the line is
       // cut to "port = 80".
       if (commentStart > 0)
       {
        comment = line.Substring(commentStart).Trim();
        line = line.Substring(0, commentStart).Trim();
       }
       // Only a line that is empty after trimming and comment removal becomes a blank entry.
       if (line.Length == 0)
       {
        IniEntry entry2 = new IniEntry();
        entry2.Key = StringTable.LookupString2();
        entry2.Value = StringTable.LookupString2();
        entry2.Kind = 1;
        entry2.Section = StringTable.LookupString2();
        entries.Add(entry2);
       }
       else if (line[0] == '[')
       {
        // A header without ']' is ignored, so later keys stay in the previous section; "[]"
        // selects a section named by the empty text between the brackets.
        int end = line.IndexOf(']');
        if (end > 0)
        {
         // Headers create no entry of their own; each key only records the section name.
         section = line.Substring(1, end - 1);
        }
       }
       else
       {
        // Splits at the first '=', so later '=' characters belong to the value: "a=b=c" gives key
        // "a" and value "b=c".
        num = line.IndexOf('=');
        // Lines with no '=' or with '=' at position 0 are dropped without notice.
        if (num > 0)
        {
         key = line.Substring(0, num).Trim();
         string value = line.Substring(num + 1, line.Length - 1 - num).Trim();
         value = Unescape(value);
         IniEntry entry3 = new IniEntry();
         entry3.Key = key;
         entry3.Value = value;
         entry3.Comment = comment;
         entry3.Kind = 2;
         entry3.Section = section;
         entries.Add(entry3);
        }
       }
      }
     }
     reader.Close();
     Logger.LogErrorTagged(StringTable.GetCachedString1032() + path);
     result = true;
    }
    catch (Exception)
    {
     // After a failure the entries list keeps whatever was parsed before the exception.
     if (reader != null)
     {
      reader.Close();
     }
     // Logs the last line read to point at where parsing stopped.
     Logger.LogMessage(StringTable.GetCachedString1033() + path + StringTable.LookupString183() + line);
     result = false;
    }
   }
   else
   {
    // The existing entries are not cleared when the file is missing.
    Logger.LogMessage(StringTable.GetCachedString1034() + path);
    Logger.LogMessage(StringTable.GetCachedString1035() + path);
    if (path.Length <= 0)
    {
     result = false;
    }
    else
    {
     string directoryName = Path.GetDirectoryName(path);
     if (directoryName.Length > 0 && !Directory.Exists(directoryName))
     {
      Directory.CreateDirectory(directoryName);
     }
     // Appending GetCachedString1036 creates the file, and FilePath is pointed at it so later
     // appends and Save go there.
     File.AppendAllText(path, StringTable.GetCachedString1036());
     FilePath = path;
     result = true;
    }
   }
   return result;
  }
  /// <summary>
  /// Same layout as SaveAs, but written to the console and without escaping values.
  /// </summary>
  public void PrintAll()
  {
   string lastSection = StringTable.LookupString2();
   int i = 0;
   while (i < entries.Count)
   {
    switch (entries[i].Kind)
    {
    case 0:
     Console.WriteLine(entries[i].Value);
     break;
    case 1:
     Console.WriteLine();
     break;
    case 2:
    {
     string section = entries[i].Section;
     if (section != lastSection)
     {
      Console.WriteLine(StringTable.LookupString233() + section + StringTable.LookupString273());
      lastSection = section;
     }
     string indent = StringTable.LookupString2();
     if (section.Length > 0)
     {
      indent = StringTable.GetString572();
     }
     string comment = entries[i].Comment;
     if (comment.Length > 0)
     {
      comment = StringTable.LookupString43() + comment;
     }
     Console.WriteLine(indent + entries[i].Key + StringTable.GetCachedString878() + entries[i].Value + comment);
     break;
    }
    }
    i++;
   }
  }
 }
}

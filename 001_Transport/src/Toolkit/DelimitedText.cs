/*
 * Static helpers for rows of '|'-separated fields. They sort or filter rows by a zero-based column
 * index, and split a single line into fields. A line is split directly on '|' when it contains the
 * LookupString27 marker past its first character; otherwise it is parsed as comma-separated text
 * with double quotes. The split fields then get marker substitutions, which RestoreSeparators
 * later maps back.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using App.Text;

namespace Toolkit
{
 public class DelimitedText
 {
  /// <summary>
  /// Sorts through keys built from the column value plus the original row index, and then maps each
  /// key back to its row. Equal column values are ordered by the index as text, so row 10 sorts
  /// before row 2. A row with too few fields throws IndexOutOfRangeException.
  /// </summary>
  public static string[] SortRowsByColumn(string[] rows, int column)
  {
   List<string> list = new List<string>();
   int i = 0;
   while (i < rows.Length)
   {
    string[] array = rows[i].Split('|', StringSplitOptions.None);
    list.Add(array[column] + StringTable.LookupString27() + Convert.ToString(i));
    i++;
   }
   list.Sort();
   string[] array2 = new string[rows.Length];
   int j = 0;
   while (j < rows.Length)
   {
    // The column value came from a '|' split and so holds no '|', which lets field 1 of the sorted
    // key be read back as the row index.
    string[] array = list[j].Split('|', StringSplitOptions.None);
    int num = ValueConverter.ParseInt(array[1]);
    array2[j] = rows[num];
    j++;
   }
   return array2;
  }
  /// <summary>
  /// Keeps, in their original order, the rows whose field at the column exactly equals the value
  /// (ordinal ==). Returns an empty array when none match.
  /// </summary>
  public static string[] FilterRowsByColumn(string[] rows, int column, string value)
  {
   List<string> list = new List<string>();
   int i = 0;
   while (i < rows.Length)
   {
    string[] array = rows[i].Split('|', StringSplitOptions.None);
    if (array[column] == value)
    {
     list.Add(rows[i]);
    }
    i++;
   }
   return list.ToArray();
  }
  public static string[] SplitCsvLine(string line)
  {
   string[] array = new string[0];
   // The check is > 0, so a marker at position 0 does not select the '|' split and the line goes
   // through the comma parser.
   if (line.IndexOf(StringTable.LookupString27()) > 0)
   {
    array = line.Split('|', StringSplitOptions.None);
   }
   else
   {
    bool inQuotes = false;
    string text = StringTable.LookupString2();
    List<string> list = new List<string>();
    int i = 0;
    while (i < line.Length)
    {
     char c = line[i];
     // Inside quotes, commas are kept as text and only the next double quote ends quoting; the
     // quote characters themselves are never added to a field.
     if (inQuotes)
     {
      if (c == '"')
      {
       inQuotes = false;
      }
      else
      {
       text += c;
      }
     }
     else if (c == '"')
     {
      // An opening quote restarts the field text, so any characters before it in the same field
      // are dropped.
      inQuotes = true;
      text = StringTable.LookupString2();
     }
     else if (c == ',')
     {
      list.Add(text);
      text = StringTable.LookupString2();
     }
     else
     {
      text += c;
     }
     i++;
    }
    // The last field is added only when its text is non-empty, so a trailing empty field does not
    // appear in the result.
    if (text.Length > 0)
    {
     list.Add(text);
    }
    array = list.ToArray();
   }
   // Both branches end here, so every field gets the same two substitutions; the second one
   // produces the GetString395 marker that RestoreSeparators replaces.
   int j = 0;
   while (j < array.Length)
   {
    array[j] = array[j].Replace(StringTable.GetCachedString1038(), StringTable.GetCachedString1039());
    array[j] = array[j].Replace(StringTable.GetCachedString1040(), StringTable.GetString395());
    j++;
   }
   return array;
  }
  public static string RestoreSeparators(string text)
  {
   text = text.Replace(StringTable.GetString395(), StringTable.GetCachedString1041());
   return text;
  }
 }
}

/*
 * Maps words to replacement words for each named vocabulary type. Each vocabulary is a Hashtable
 * in the shared static Tables list, mirrored in a text file whose path is built from the type
 * name. LoadFile fills a table from lines split at '='. Translate and TranslateDefault look a word
 * up and, when AutoAppend is set, record an unknown word as mapping to itself, both in memory and
 * as a line appended to the file. A word with no entry is returned unchanged, and TranslateDefault
 * acts as Translate with DefaultFile as the type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Texts = App.Text.StringTable;

namespace Toolkit
{
    /// <summary>
    /// 词典类（输出UTF-8格式文本）
    /// </summary>
    public class VocabularyTable
    {
        /// <summary>
        /// 词典集合
        /// </summary>
        public static SortedList<string, Hashtable> Tables = new SortedList<string, Hashtable>();

        /// <summary>
        /// 是否记录新词
        /// </summary>
        public static bool AutoAppend = true;

        /// <summary>
        /// 默认词典类型
        /// </summary>
        public static string DefaultFile = Texts.LookupString2();


        /// <summary>
        /// 加载词典，如果词典存在，则进行加载，可能会覆盖内存中已经加载的相同类型的词典
        /// </summary>
        /// <param name="vocabularyType">词典类型</param>
        public static void LoadFile(string vocabularyType)
        {
            // The file path is the vocabulary type placed between two table strings; Translate
            // builds the same path, so both read and write one file per type.
            string vocabularyPath = Texts.StringEntry1218() + vocabularyType + Texts.StringEntry1219();
            Logger.LogMessage(Texts.StringEntry1220() + vocabularyPath);
            if (File.Exists(vocabularyPath))
            {
                if (!Tables.ContainsKey(vocabularyType))
                {
                    Tables.Add(vocabularyType, new Hashtable(100));
                }
                else
                {
                    // A table that is already loaded is cleared and refilled in place, so the same
                    // Hashtable object is kept and only its entries change.
                    Tables[vocabularyType].Clear();
                }
                StreamReader reader = new StreamReader(vocabularyPath);
                string lineStr;
                string key, value;
                int slashIndex = 0;
                while ((lineStr = reader.ReadLine()) != null)
                {
                    // Lines are split at the first '=', and both sides are trimmed; lines without
                    // '=' are skipped. For example, " a = b=c " gives key "a" and value "b=c".
                    slashIndex = lineStr.IndexOf('=');
                    if (slashIndex > -1)
                    {
                        key = lineStr.Substring(0, slashIndex).Trim();
                        value = lineStr.Substring(slashIndex + 1, lineStr.Length - 1 - slashIndex).Trim();
                        // When a key repeats in the file, the first line wins and later ones are
                        // ignored.
                        if (!Tables[vocabularyType].ContainsKey(key))
                        {
                            Tables[vocabularyType].Add(key, value);
                        }
                    }
                }
                reader.Close();
                Logger.LogMessage(Texts.StringEntry1221() + vocabularyType + Texts.StringEntry1222());
            }
            else
            {
                Logger.LogMessage(Texts.StringEntry1223() + vocabularyPath);
                // Without the file, a table is registered only when AutoAppend is set, after the
                // file is created with its initial text. Otherwise nothing is registered, and a
                // later Translate creates both.
                if (AutoAppend)
                {
                    Logger.LogMessage(Texts.GetCachedString1035() + vocabularyPath);
                    File.AppendAllText(vocabularyPath, Texts.StringEntry1224());
                    Tables.Add(vocabularyType, new Hashtable(100));
                }
            }
        }

        /// <summary>
        /// 替换当前领域中的词汇
        /// </summary>
        /// <param name="node">要替换的词汇</param>
        /// <returns>替换后的词汇</returns>
        public static string TranslateDefault(string node)
        {
            if (node == null)
                return Texts.LookupString2();
            // 如果是空的，则还是返回空字符
            if (node.Length == 0)
                return Texts.LookupString2();

            // 如果领域是空的，则创建创建当前领域（用于保存未标准化的值）
            if (!Tables.ContainsKey(DefaultFile))
            {
                // As in Translate, the table for DefaultFile is created empty, without reading
                // entries already in its file.
                string vocabularyPath = Texts.StringEntry1218() + DefaultFile + Texts.StringEntry1219();
                Logger.LogMessage(Texts.GetCachedString1035() + vocabularyPath);
                File.AppendAllText(vocabularyPath, Texts.StringEntry1224());

                // 如果没有加载该领域，则创建该领域
                Tables.Add(DefaultFile, new Hashtable(100));
            }

            // 如果有直接用进行替换
            if (Tables[DefaultFile].ContainsKey(node))
            {
                return (string)Tables[DefaultFile][node];
            }
            else
            {
                // 如果记录新词
                if (AutoAppend)
                {
                    // 新词加入内存
                    Tables[DefaultFile].Add(node, node);

                    // 新词保存到词典
                    string vocabularyPath = Texts.StringEntry1218() + DefaultFile + Texts.StringEntry1219();
                    Logger.LogMessage(Texts.StringEntry1225() + vocabularyPath + Texts.GetString386() + node);
                    File.AppendAllText(vocabularyPath, node + Texts.StringEntry1226() + node + Texts.LookupString37());
                }
            }
            return node;
        }

        /// <summary>
        /// 替换词汇
        /// </summary>
        /// <param name="vocabularyType">词典类型</param>
        /// <param name="node">要替换的词汇</param>
        /// <returns>替换后的词汇</returns>
        public static string Translate(string vocabularyType, string node)
        {
            if (node == null)
                return Texts.LookupString2();
            // 如果是空的，则还是返回空字符
            if (node.Length == 0)
                return Texts.LookupString2();

            // 如果词典不存在，则创建（用于保存未标准化的值）
            if (!Tables.ContainsKey(vocabularyType))
            {
                // A table not loaded yet is created empty and its file is appended to, without
                // reading entries already in that file; those entries are used only after LoadFile
                // has run for the type.
                string vocabularyPath = Texts.StringEntry1218() + vocabularyType + Texts.StringEntry1219();
                Logger.LogMessage(Texts.GetCachedString1035() + vocabularyPath);
                File.AppendAllText(vocabularyPath, Texts.StringEntry1224());

                // 如果没有加载该领域，则创建该领域
                Tables.Add(vocabularyType, new Hashtable(100));
            }

            // 如果有直接用进行替换
            if (Tables[vocabularyType].ContainsKey(node))
            {
                return (string)Tables[vocabularyType][node];
            }
            else
            {
                // 如果记录新词
                if (AutoAppend)
                {
                    // 新词加入内存
                    Tables[vocabularyType].Add(node, node);

                    // 新词保存到词典
                    string vocabulary = Texts.StringEntry1218() + vocabularyType + Texts.StringEntry1219();
                    Logger.LogMessage(Texts.StringEntry1225() + vocabulary + Texts.GetString386() + node);
                    // The new word is appended as one line pairing it with itself around the
                    // StringEntry1226 table string, followed by a newline.
                    File.AppendAllText(vocabulary, node + Texts.StringEntry1226() + node + Texts.LookupString37());
                }
            }
            // An unknown word comes back unchanged whether or not it was recorded.
            return node;
        }
    }
}

/*
 * Checks conditions at run time. Each method either throws a plain Exception, or on success writes
 * a line through Logger.LogMessage. The failure message is built from StringTable pieces plus the
 * label and the values. The equality checks compare the string forms that FormatValue produces,
 * not the objects themselves. All methods are static and keep no state, so they can be called in
 * any order.
 */
using System;

using App.Text;

namespace Toolkit
{
	public static class Assert
	{
		/// <summary>
		/// Gives the text form that both equality checks use, for comparing and for messages; a
		/// null value is replaced by a fixed StringTable string, so ToString is never called on it.
		/// </summary>
		private static string FormatValue(object? valore)
		{
			if (valore == null)
			{
				return StringTable.GetCachedString1005();
			}
			return valore.ToString();
		}

		/// <summary>
		/// 条件値がfalseならば例外、trueならログに記録
		/// </summary>
		/// <param name="msg">例外時のメッセージ</param>
		/// <param name="b">条件式</param>
		/// <exception cref="Exception">指定された条件不成立の場合</exception>
		public static void AssertTrue(string msg, bool b)
		{
			if (!b)
			{
				// On failure msg sits between two StringTable pieces; on success only msg is
				// logged, so the log line names the checked condition.
				throw new Exception(StringTable.GetCachedString1006() + msg + StringTable.GetCachedString1007());
			}
			Logger.LogMessage(StringTable.GetCachedString1008() + msg);
		}
		
		/// <summary>
		/// 条件値がtrueならば例外、falseならログに記録
		/// </summary>
		/// <param name="msg">例外時のメッセージ</param>
		/// <param name="b">条件式</param>
		/// <exception cref="Exception">指定された条件成立の場合</exception>
		public static void AssertFalse(string msg, bool b)
		{
			if (b)
			{
				throw new Exception(StringTable.GetCachedString1006() + msg + StringTable.GetCachedString1009());
			}
			Logger.LogMessage(StringTable.GetCachedString1008() + msg);
		}

		/// <summary>
		/// 一致しない場合に例外
		/// </summary>
		/// <param name="label">検査名</param>
		/// <param name="expected">期待値</param>
		/// <param name="actual">実際値</param>
		/// <exception cref="Exception">指定された条件不成立の場合</exception>
		public static void AssertEqual(string label, object? expected, object? actual)
		{
			string exp = FormatValue(expected);
			string act = FormatValue(actual);
			// Values are compared by their string forms with an ordinal, case-sensitive test, so
			// the int 1 and the string "1" count as equal because both format to "1".
			if (!string.Equals(exp, act, StringComparison.Ordinal))
			{
				throw new Exception(StringTable.GetCachedString1006() + label + StringTable.GetCachedString1010() + exp + StringTable.GetCachedString1011() + act + StringTable.GetString395());
			}
			Logger.LogMessage(StringTable.GetCachedString1008() + label + StringTable.GetCachedString1012() + act);
		}

		/// <summary>
		/// 一致する場合に例外
		/// </summary>
		/// <param name="label">検査名</param>
		/// <param name="expected">期待値</param>
		/// <param name="actual">実際値</param>
		/// <exception cref="Exception">指定された条件成立の場合</exception>
		public static void AssertNotEqual(string label, object? expected, object? actual)
		{
			string exp = FormatValue(expected);
			string act = FormatValue(actual);
			// Throws only when the string forms match exactly; "A" against "a" differ ordinally,
			// so that pair passes.
			if (string.Equals(exp, act, StringComparison.Ordinal))
			{
				throw new Exception(StringTable.GetCachedString1006() + label + StringTable.GetCachedString1013() + act + StringTable.GetCachedString1014());
			}
			Logger.LogMessage(StringTable.GetCachedString1008() + label + StringTable.GetCachedString1015() + exp + StringTable.GetCachedString1014());
		}

		/// <summary>
		/// null 以外の時に例外
		/// </summary>
		/// <param name="label">Label.</param>
		/// <param name="obj">Actual.</param>
		public static void AssertNull(string label, object? obj)
		{
			// Tests the object itself, not its FormatValue text; on failure the value's own
			// ToString appears in the message.
			if (obj != null)
			{
				throw new Exception(StringTable.GetCachedString1006() + label + StringTable.GetCachedString1016() + obj.ToString() + StringTable.GetString395());
			}
			Logger.LogMessage(StringTable.GetCachedString1008() + label + StringTable.GetCachedString1017());
		}
		/// <summary>
		/// null である時に例外
		/// </summary>
		/// <param name="label">Label.</param>
		/// <param name="obj">Actual.</param>
		public static void AssertNotNull(string label, object? obj)
		{
			if (obj == null)
			{
				throw new Exception(StringTable.GetCachedString1006() + label + StringTable.GetCachedString1018());
			}
			Logger.LogMessage(StringTable.GetCachedString1008() + label + StringTable.GetCachedString1019());
		}

		/// <summary>
		/// 指定値(over)より大きくない場合に例外
		/// </summary>
		/// <param name="label">検査名</param>
		/// <param name="actual">実際値</param>
		/// <param name="over">下限（この値より大きければOK）</param>
		/// <exception cref="Exception">指定された条件不成立の場合</exception>
		public static void AssertGreater(string label, IComparable actual, IComparable over)
		{
			// Strict test: CompareTo returning 0 fails, so 5 against 5 throws. Both values must be
			// of comparable types; an int against a long makes Int32.CompareTo throw
			// ArgumentException before any assertion message is built.
			if (actual.CompareTo(over) <= 0)
			{
				throw new Exception(StringTable.GetCachedString1006() + label + StringTable.GetCachedString1020() + actual + StringTable.GetCachedString1021() + over);
			}
			Logger.LogMessage(StringTable.GetCachedString1008() + label + StringTable.GetCachedString1022() + actual + StringTable.GetCachedString1021() + over + StringTable.LookupString209());
		}
		/// <summary>
		/// 指定値(under)より小さくない場合に例外
		/// </summary>
		/// <param name="label">検査名</param>
		/// <param name="actual">実際値</param>
		/// <param name="under">上限（この値より小さければOK）</param>
		/// <exception cref="Exception">指定された条件不成立の場合</exception>
		public static void AssertLess(string label, IComparable actual, IComparable under)
		{
			// Also strict: 3 against 3 throws, while 2 against 3 passes and logs both values.
			if (actual.CompareTo(under) >= 0)
			{
				throw new Exception(StringTable.GetCachedString1006() + label + StringTable.GetCachedString1020() + actual + StringTable.GetCachedString1023() + under);
			}
			Logger.LogMessage(StringTable.GetCachedString1008() + label + StringTable.GetCachedString1022() + actual + StringTable.GetCachedString1023() + under + StringTable.LookupString209());
		}

		/// <summary>
		/// text：text には by が含まれていなければ例外。
		/// </summary>
		/// <param name="label"></param>
		/// <param name="text"></param>
		/// <param name="by"></param>
		/// <exception cref="Exception"></exception>
		public static void AssertContains(string label, string? text, string by)
		{
			// A null text fails with the assertion message instead of a NullReferenceException;
			// Contains is ordinal and case-sensitive, and an empty by matches any non-null text.
			if (text == null || !text.Contains(by))
			{
				throw new Exception(StringTable.GetCachedString1006() + label + StringTable.GetCachedString1024() + text + StringTable.GetCachedString1025() + by + StringTable.GetString395());
			}
			Logger.LogMessage(StringTable.GetCachedString1008() + label + StringTable.GetCachedString1026() + by + StringTable.GetString395());
		}
	}

}

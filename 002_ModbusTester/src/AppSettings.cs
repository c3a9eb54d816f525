using System;
using System.IO;
using System.IO.Ports;
using Toolkit;
using ModbusTester.Views;
using LORRIMEX;

namespace ModbusTester;

/// <summary>Application settings persisted as INI-style text under the user's application-data folder.</summary>
public sealed class AppSettings
{
	/// <summary>Interface language currently selected ("it" / "en").</summary>
	public string Language { get; set; } = LanguageSettings.DetectLanguage();

	/// <summary>UI color theme (light or dark).</summary>
	public ThemeMode Theme { get; set; }

	/// <summary>Whether debug frames are shown by default in the serial logs (master & slave).</summary>
	public bool DebugHex { get; set; } = true;

	/// <summary>Last open page ("master", "slave", "log", or "settings").</summary>
	public string Page { get; set; } = "master";

	/// <summary>Main window bounds <c>{ x, y, width, height }</c> or <c>null</c> if not yet saved.</summary>
	public int[]? Bounds { get; set; }

	/// <summary>Max lines kept in each serial log (default 5000, clamped to 500..100000 on load).</summary>
	public int LogMaxLines { get; set; } = 5000;

	/// <summary>Mirror each serial log to a file (default off).</summary>
	public bool RLogToFile { get; set; } = false;

	/// <summary>Master transport settings.</summary>
	public LinkSettings MasterLink { get; set; } = new LinkSettings();

	/// <summary>Master response timeout.</summary>
	public int MasterTimeout { get; set; } = 1000;

	/// <summary>Master retry count.</summary>
	public int MasterRetries { get; set; } = 0;

	/// <summary>Master RS-485 half-duplex echo cancellation.</summary>
	public bool MasterEcho { get; set; } = false;

	/// <summary>Master unit id.</summary>
	public int MasterUnit { get; set; } = 1;

	/// <summary>Master last used function (combo index).</summary>
	public int MasterFunction { get; set; } = 3;

	/// <summary>Master last used start address.</summary>
	public int MasterAddress { get; set; } = 0;

	/// <summary>Master last used register count / coil count.</summary>
	public int MasterCount { get; set; } = 10;

	/// <summary>Master polling interval in ms.</summary>
	public int MasterPollMs { get; set; } = 1000;

	/// <summary>Master write function.</summary>
	public int MasterWriteFunction { get; set; } = 6;

	/// <summary>Master write start address.</summary>
	public int MasterWriteAddress { get; set; } = 0;

	/// <summary>Master write values (space/comma separated).</summary>
	public string MasterWriteValues { get; set; } = "0";

	/// <summary>Master word interpretation format.</summary>
	public ValueFormat MasterFormat { get; set; }

	/// <summary>Master word order for multi-word formats.</summary>
	public WordOrder MasterOrder { get; set; }

	/// <summary>Slave transport settings.</summary>
	public LinkSettings SlaveLink { get; set; } = new LinkSettings();

	/// <summary>Slave own unit id.</summary>
	public int SlaveUnit { get; set; } = 1;

	/// <summary>Slave answers any unit id.</summary>
	public bool SlaveAnyUnit { get; set; } = true;

	/// <summary>Slave response delay in ms.</summary>
	public int SlaveResponseDelay { get; set; } = 0;

	/// <summary>Slave watch area (default Holding Registers).</summary>
	public RModbusArea SlaveArea { get; set; } = RModbusArea.Holding;

	/// <summary>Slave watch start address.</summary>
	public int SlaveAddress { get; set; } = 0;

	/// <summary>Slave number of rows in the watch grid.</summary>
	public int SlaveRows { get; set; } = 100;

	/// <summary>Slave word interpretation format.</summary>
	public ValueFormat SlaveFormat { get; set; }

	/// <summary>Slave word order for multi-word formats.</summary>
	public WordOrder SlaveOrder { get; set; }

	/// <summary>Slave runs its self-simulating image.</summary>
	public bool SlaveSimulate { get; set; }

	/// <summary>The fixed settings folder under the user's application-data folder.</summary>
	public static string Folder => Path.Combine(Environment.GetFolderPath(
		Environment.SpecialFolder.ApplicationData), "ExampleVendor", "ModbusTesterCs");

	/// <summary>The single-file settings path inside <see cref="Folder"/>.</summary>
	public static string FilePath => Path.Combine(Folder, "settings.ini");

	/// <summary>File-sink log file path inside <see cref="Folder"/>.</summary>
	public static string RLogFile => Path.Combine(Folder, "log-modbus-tester.txt");

	/// <summary>Reads the settings file; returns defaults when missing, corrupt or containing unknown/invalid values.</summary>
	public static AppSettings Load()
	{
		AppSettings s = new AppSettings();
		if (!File.Exists(FilePath))
			return s;
		// Any exception keeps the values already assigned and the defaults for the rest, so a
		// partly read file yields a mixed result instead of failing.
		try
		{
			IniConfig ini = new IniConfig();
			// Nothing is written back while reading, so loading never modifies the file.
			ini.CanAddKeys = false;
			// A file that fails to load yields pure defaults, with nothing partially applied.
			if (!ini.Load(FilePath))
				return s;

			IniReader r = new IniReader(ini);
			// Any stored value other than "it" is forced to "en", even when the detected default
			// was something else.
			s.Language = r.GetString("Common", "Language", s.Language) == "it" ? "it" : "en";
			s.Theme = r.GetEnum("Common", "Theme", s.Theme);
			s.DebugHex = r.GetBool("Common", "DebugHex", s.DebugHex);
			// Page is taken as stored, with no check against the known page names.
			s.Page = r.GetString("Common", "Page", s.Page);
			// An out-of-range value is pulled into range rather than rejected. For example 100
			// becomes 500 and 250000 becomes 100000. A non-numeric value gives 5000, which is
			// already in range.
			s.LogMaxLines = Math.Clamp(r.GetInt("Common", "LogMaxLines", s.LogMaxLines), 500, 100000);
			s.RLogToFile = r.GetBool("Common", "LogToFile", s.RLogToFile);
			// The default "0" splits into a single entry, so a missing key fails the length check
			// and Bounds stays null. Four integers such as "10, 20, 800, 600" are needed, and
			// spaces are trimmed.
			string[] b4 = r.GetString("Common", "Bounds", "0").Split(',', StringSplitOptions.RemoveEmptyEntries);
			if (b4.Length == 4 && Array.TrueForAll(b4, v => int.TryParse(v, out _)))
				s.Bounds = Array.ConvertAll(b4, int.Parse);
			// A link section built from per-key defaults replaces the whole object, so a missing
			// key takes the LinkSettings default and not a value set earlier.
			s.MasterLink = ReadLink(r, "Master");
			s.MasterTimeout = r.GetInt("Master", "Timeout", s.MasterTimeout);
			s.MasterRetries = r.GetInt("Master", "Retries", s.MasterRetries);
			s.MasterEcho = r.GetBool("Master", "Echo", s.MasterEcho);
			s.MasterUnit = r.GetInt("Master", "Unit", s.MasterUnit);
			s.MasterFunction = r.GetInt("Master", "Function", s.MasterFunction);
			s.MasterAddress = r.GetInt("Master", "Address", s.MasterAddress);
			s.MasterCount = r.GetInt("Master", "Count", s.MasterCount);
			s.MasterPollMs = r.GetInt("Master", "PollMs", s.MasterPollMs);
			s.MasterWriteFunction = r.GetInt("Master", "WriteFunction", s.MasterWriteFunction);
			s.MasterWriteAddress = r.GetInt("Master", "WriteAddress", s.MasterWriteAddress);
			s.MasterWriteValues = r.GetString("Master", "WriteValues", s.MasterWriteValues);
			s.MasterFormat = r.GetEnum("Master", "Format", s.MasterFormat);
			s.MasterOrder = r.GetEnum("Master", "Order", s.MasterOrder);
			s.SlaveLink = ReadLink(r, "Slave");
			s.SlaveUnit = r.GetInt("Slave", "Unit", s.SlaveUnit);
			s.SlaveAnyUnit = r.GetBool("Slave", "AnyUnit", s.SlaveAnyUnit);
			s.SlaveResponseDelay = r.GetInt("Slave", "ResponseDelay", s.SlaveResponseDelay);
			s.SlaveArea = r.GetEnum("Slave", "Area", s.SlaveArea);
			s.SlaveAddress = r.GetInt("Slave", "Address", s.SlaveAddress);
			s.SlaveRows = r.GetInt("Slave", "Rows", s.SlaveRows);
			s.SlaveFormat = r.GetEnum("Slave", "Format", s.SlaveFormat);
			s.SlaveOrder = r.GetEnum("Slave", "Order", s.SlaveOrder);
			s.SlaveSimulate = r.GetBool("Slave", "Simulate", s.SlaveSimulate);
		}
		catch (Exception ex)
		{
			Logger.QLogVerbose("Reading " + FilePath + " failed: " + ex.Message);
		}
		return s;
	}

	/// <summary>
	/// Each key falls back to a fresh LinkSettings default, so a partial section keeps working
	/// values for the keys it lacks.
	/// </summary>
	private static LinkSettings ReadLink(IniReader ini, string block)
	{
		LinkSettings l = new LinkSettings();
		return new LinkSettings
		{
			Kind = ini.GetEnum(block, "Kind", l.Kind),
			Host = ini.GetString(block, "Host", l.Host),
			Port = ini.GetInt(block, "Port", l.Port),
			Com = ini.GetString(block, "Com", l.Com),
			Baud = ini.GetInt(block, "Baud", l.Baud),
			Parity = ini.GetEnum(block, "Parity", l.Parity),
			DataBits = ini.GetInt(block, "DataBits", l.DataBits),
			StopBits = ini.GetEnum(block, "StopBits", l.StopBits),
		};
	}

	/// <summary>Writes all sections and saves the file in one shot.</summary>
	public void Save()
	{
		try
		{
			Directory.CreateDirectory(Folder);
			IniConfig ini = new IniConfig();
			// CanAddKeys lets the Set calls add new keys; with no FilePath they stay in memory, and
			// the final SaveAs writes the complete file.
			ini.CanAddKeys = true;
			// The header comments and blank line go first so they sit above every section.
			ini.AddComment("ModbusTester settings");
			ini.AddComment("Written automatically by the program");
			ini.AddBlankLine();
			ini.SetValueInSection("Common", "Language", Language);
			// Enums are stored by name, which GetEnum parses back case-insensitively. Renaming a
			// member turns the old stored name back into the default.
			ini.SetValueInSection("Common", "Theme", Theme.ToString());
			ini.SetBoolInSection("Common", "DebugHex", DebugHex);
			ini.SetValueInSection("Common", "Page", Page);
			ini.SetIntInSection("Common", "LogMaxLines", LogMaxLines);
			ini.SetBoolInSection("Common", "LogToFile", RLogToFile);
			// Bounds is skipped unless it holds exactly four values, which matches the four-value
			// check in Load. When it is skipped, the next Load leaves Bounds null.
			if (Bounds is { Length: 4 })
				ini.SetValueInSection("Common", "Bounds", string.Join(",", Bounds));
			WriteLink(ini, "Master", MasterLink);
			ini.SetIntInSection("Master", "Timeout", MasterTimeout);
			ini.SetIntInSection("Master", "Retries", MasterRetries);
			ini.SetBoolInSection("Master", "Echo", MasterEcho);
			ini.SetIntInSection("Master", "Unit", MasterUnit);
			ini.SetIntInSection("Master", "Function", MasterFunction);
			ini.SetIntInSection("Master", "Address", MasterAddress);
			ini.SetIntInSection("Master", "Count", MasterCount);
			ini.SetIntInSection("Master", "PollMs", MasterPollMs);
			ini.SetIntInSection("Master", "WriteFunction", MasterWriteFunction);
			ini.SetIntInSection("Master", "WriteAddress", MasterWriteAddress);
			ini.SetValueInSection("Master", "WriteValues", MasterWriteValues);
			ini.SetValueInSection("Master", "Format", MasterFormat.ToString());
			ini.SetValueInSection("Master", "Order", MasterOrder.ToString());
			WriteLink(ini, "Slave", SlaveLink);
			ini.SetIntInSection("Slave", "Unit", SlaveUnit);
			ini.SetBoolInSection("Slave", "AnyUnit", SlaveAnyUnit);
			ini.SetIntInSection("Slave", "ResponseDelay", SlaveResponseDelay);
			ini.SetValueInSection("Slave", "Area", SlaveArea.ToString());
			ini.SetIntInSection("Slave", "Address", SlaveAddress);
			ini.SetIntInSection("Slave", "Rows", SlaveRows);
			ini.SetValueInSection("Slave", "Format", SlaveFormat.ToString());
			ini.SetValueInSection("Slave", "Order", SlaveOrder.ToString());
			ini.SetBoolInSection("Slave", "Simulate", SlaveSimulate);
			ini.SaveAs(FilePath);
		}
		catch (Exception ex)
		{
			Logger.QLogVerbose("Writing " + FilePath + " failed: " + ex.Message);
		}
	}

	private static void WriteLink(IniConfig ini, string block, LinkSettings l)
	{
		ini.SetValueInSection(block, "Kind", l.Kind.ToString());
		ini.SetValueInSection(block, "Host", l.Host);
		ini.SetIntInSection(block, "Port", l.Port);
		ini.SetValueInSection(block, "Com", l.Com);
		ini.SetIntInSection(block, "Baud", l.Baud);
		ini.SetValueInSection(block, "Parity", l.Parity.ToString());
		ini.SetIntInSection(block, "DataBits", l.DataBits);
		ini.SetValueInSection(block, "StopBits", l.StopBits.ToString());
	}

	/// <summary>Typed reads from an INI file, falling back to the given default on missing or invalid values.</summary>
	private sealed class IniReader
	{
		private readonly IniConfig _ini;

		public IniReader(IniConfig ini)
		{
			_ini = ini;
		}

		public string GetString(string block, string key, string fallback) => _ini.GetOrAddInSection(block, key, fallback);

		public int GetInt(string block, string key, int fallback) =>
			int.TryParse(_ini.GetOrAddInSection(block, key, fallback.ToString()), out int v) ? v : fallback;

		public bool GetBool(string block, string key, bool fallback)
		{
			// The fallback is passed as "True"/"False", so it still maps correctly after
			// lowercasing.
			string v = _ini.GetOrAddInSection(block, key, fallback.ToString()).Trim().ToLowerInvariant();
			// Recognised true words win, recognised false words give false, and any other text
			// keeps the fallback. For example "On" gives true, "no" gives false, and "maybe" gives
			// whatever fallback was passed in.
			return v == "1" || v == "true" || v == "yes" || v == "on" || !(v == "0" || v == "false" || v == "no") && fallback;
		}

		public T GetEnum<T>(string block, string key, T fallback) where T : struct, Enum =>
			Enum.TryParse(_ini.GetOrAddInSection(block, key, fallback.ToString()), true, out T v) && Enum.IsDefined(v) ? v : fallback;
	}
}

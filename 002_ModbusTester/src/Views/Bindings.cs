/*
 * Builds Windows Forms editors for a link configuration and supplies themed control factories and
 * Modbus address text. LinkEditor fills its lists, refreshes serial port names, adds every field
 * to a FormSection, and only then subscribes to kind changes. Field visibility is not set in the
 * constructor. It is applied when LoadSettings runs or when the kind selection changes.
 * LoadSettings and ReadSettings use the same fixed index mappings to convert between the controls
 * and a LinkSettings value. ControlFactory creates the combo boxes and numeric boxes the editor
 * uses, and helpers that turn an RModbusArea and a zero-based offset into display text.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using App;
using LORRIMEX;

namespace ModbusTester.Views;

/// <summary>Gruppo di controlli Windows Forms per selezionare e rappresentare un collegamento ModbusTester.LinkSettings completo.</summary>
public sealed class LinkEditor {

	private readonly FormSection section;
	private readonly bool clientMode;
	/// <summary>
	/// Holds the panel with the COM combo and the refresh button, so that visibility and enabling
	/// act on the whole row.
	/// </summary>
	private readonly Panel portRow;

	/// <summary>
	/// SelectedKind casts the item index straight to LinkKind, so item order must match the enum's
	/// numeric values.
	/// </summary>
	public readonly ComboBox kindCombo = ControlFactory.CreateComboBox(editable: false);

	public readonly TextBox hostTextBox = new TextBox();

	public readonly NumericUpDown portUpDown = ControlFactory.CreateNumericUpDown(min: 1, max: 65535);

	/// <summary>
	/// Editable so that a port not currently detected can still be typed or loaded.
	/// </summary>
	public readonly ComboBox portCombo = ControlFactory.CreateComboBox(editable: true);

	/// <summary>
	/// Editable so that any rate can be typed; ReadSettings parses and checks the text.
	/// </summary>
	public readonly ComboBox baudCombo = ControlFactory.CreateComboBox(editable: true);

	/// <summary>
	/// Index 0 is None, 1 is Even, 2 is Odd, matching LoadSettings and ReadSettings.
	/// </summary>
	public readonly ComboBox parityCombo = ControlFactory.CreateComboBox(editable: false);

	public readonly ComboBox dataBitsCombo = ControlFactory.CreateComboBox(editable: false);

	public readonly ComboBox stopBitsCombo = ControlFactory.CreateComboBox(editable: false);

	/// <summary>
	/// Raised only from OnKind, so edits to the other fields do not fire it.
	/// </summary>
	public event Action? Changed;

	public LinkEditor(FormSection host, bool useClient) {
		section = host;
		clientMode = useClient;
		// Only the first item differs between client and non-client mode; the other two are the
		// same.
		kindCombo.Items.AddRange(useClient
			? new object[] { StringCache.CachedText515(), LanguageSettings.Localize(StringCache.CachedText511(), StringCache.CachedText512()), LanguageSettings.Localize(StringCache.CachedText513(), StringCache.CachedText514()) }
			: new object[] { StringCache.CachedText510(), LanguageSettings.Localize(StringCache.CachedText511(), StringCache.CachedText512()), LanguageSettings.Localize(StringCache.CachedText513(), StringCache.CachedText514()) });

		baudCombo.Items.AddRange(new object[] { StringCache.CachedText516(), StringCache.CachedText517(), StringCache.CachedText518(), StringCache.CachedText519(), StringCache.CachedText520(), StringCache.CachedText521(), StringCache.CachedText522(), StringCache.CachedText523() });
		parityCombo.Items.AddRange(new object[] { LanguageSettings.Localize(StringCache.CachedText524(), StringCache.CachedText525()), LanguageSettings.Localize(StringCache.CachedText526(), StringCache.CachedText527()), LanguageSettings.Localize(StringCache.CachedText528(), StringCache.CachedText529()) });
		dataBitsCombo.Items.AddRange(new object[] { StringCache.CachedText530(), StringCache.CachedText531() });
		stopBitsCombo.Items.AddRange(new object[] { StringCache.CachedText460(), StringCache.CachedText461() });

		// Runs before the row is built, so the port combo already has its list and a default text.
		RefreshPorts();
		host.AddLabeledField(LanguageSettings.Localize(StringCache.CachedText532(), StringCache.CachedText533()), kindCombo);
		host.AddLabeledField(LanguageSettings.Localize(StringCache.CachedText534(), StringCache.CachedText535()), hostTextBox);
		host.AddLabeledField(LanguageSettings.Localize(StringCache.CachedText536(), StringCache.CachedText537()), portUpDown);
		var comRow = new Panel { Height = portCombo.Height, Margin = Padding.Empty };
		var btn = new PrimaryButton(StringCache.CachedText538(), StopBits2.Secondary) {
			Width = 30,
			Height = portCombo.Height,
			Dock = DockStyle.Right,
			Margin = Padding.Empty
		};
		btn.Click += OnRefresh;
		portCombo.Dock = DockStyle.Fill;
		// Added first so that, docked last, the combo fills the width left by the 30 px button and
		// the 6 px spacer.
		comRow.Controls.Add(portCombo);
		comRow.Controls.Add(new Panel { Width = 6, Dock = DockStyle.Right });
		comRow.Controls.Add(btn);
		host.AddLabeledField(LanguageSettings.Localize(StringCache.CachedText539(), StringCache.CachedText540()), comRow);
		portRow = comRow;
		host.AddLabeledField(StringCache.CachedText541(), baudCombo);
		host.AddLabeledField(LanguageSettings.Localize(StringCache.CachedText542(), StringCache.CachedText543()), parityCombo);
		host.AddLabeledField(LanguageSettings.Localize(StringCache.CachedText544(), StringCache.CachedText545()), dataBitsCombo);
		host.AddLabeledField(LanguageSettings.Localize(StringCache.CachedText546(), StringCache.CachedText547()), stopBitsCombo);
		// Attached last; a later SelectedIndex change, including one made by LoadSettings, runs
		// ApplyEnablement and raises Changed.
		kindCombo.SelectedIndexChanged += OnKind;
	}

	/// <summary>
	/// With nothing selected the index is -1, and Math.Max turns it into kind 0.
	/// </summary>
	public LinkKind SelectedKind => (LinkKind)Math.Max(0, kindCombo.SelectedIndex);

	public void RefreshPorts() {
		// Kept before Clear so that a typed or loaded port survives the refresh even if it is no
		// longer listed.
		string chosen = portCombo.Text;
		portCombo.Items.Clear();
		string[] names;
		try { names = SerialPort.GetPortNames() ?? []; }
		catch { names = SerialPort.GetPortNames(); }
		// Sorts by number, not by text: COM2 comes before COM10, where an ordinal string sort
		// would put COM10 first.
		Array.Sort(names, static (left, right) => TailNumber(left).CompareTo(TailNumber(right)));
		portCombo.Items.AddRange(names);
		// Falls back to the first detected port, then to a cached default when no ports exist.
		portCombo.Text = chosen.Length > 0 ? chosen : (names.FirstOrDefault() ?? StringCache.CachedText465());
	}

	/// <summary>
	/// Joins every digit in the name, not just the trailing ones. A name with no digits, or with
	/// digits beyond int range, sorts as 0.
	/// </summary>
	private static int TailNumber(string port) => int.TryParse(new string(port.Where(char.IsDigit).ToArray()), out int n) ? n : 0;

	/// <summary>
	/// Only the fields for the selected kind are shown. Serial shows the COM row and line settings.
	/// The other kinds show the port, and they show the host unless this is client mode with
	/// Tcp selected (the TCP server listens). In that case the port label is replaced.
	/// </summary>
	public void ApplyEnablement() {
		LinkKind kind = SelectedKind;
		bool serial = kind == LinkKind.RtuSerial;
		section.SetVisible(hostTextBox, !serial && !(clientMode && kind == LinkKind.Tcp));
		section.SetVisible(portUpDown, !serial);
		// The else branch restores the label text the constructor used.
		section.SetLabelText(portUpDown, clientMode && kind == LinkKind.Tcp ? LanguageSettings.Localize(StringCache.CachedText548(), StringCache.CachedText549()) : LanguageSettings.Localize(StringCache.CachedText536(), StringCache.CachedText537()));
		section.SetVisible(portRow, serial);
		section.SetVisible(baudCombo, serial);
		section.SetVisible(parityCombo, serial);
		section.SetVisible(dataBitsCombo, serial);
		section.SetVisible(stopBitsCombo, serial);
	}

	public void SetEnabled(bool enabled) {
		// Disabling portRow also greys out its refresh button, because WinForms child controls
		// follow their parent's Enabled state.
		foreach (Control c in new Control[] { kindCombo, hostTextBox, portUpDown, portRow, baudCombo, parityCombo, dataBitsCombo, stopBitsCombo })
			c.Enabled = enabled;
	}

	public void LoadSettings(LinkSettings link) {
		// link.Kind must be a valid item index; a value outside the list makes the assignment
		// throw.
		kindCombo.SelectedIndex = (int)link.Kind;
		hostTextBox.Text = link.Host;
		// NumericUpDown rejects values outside Minimum and Maximum, so 0 becomes 1 and 70000
		// becomes 65535.
		portUpDown.Value = Math.Clamp(link.Port, 1, 65535);
		// An empty Com keeps the text that RefreshPorts chose.
		if (link.Com.Length > 0) portCombo.Text = link.Com;
		baudCombo.Text = link.Baud.ToString();
		// Any parity other than Even or Odd is shown as None.
		parityCombo.SelectedIndex = link.Parity switch { Parity.Even => 1, Parity.Odd => 2, _ => 0 };
		dataBitsCombo.SelectedIndex = link.DataBits == 7 ? 1 : 0;
		stopBitsCombo.SelectedIndex = link.StopBits == StopBits.Two ? 1 : 0;
		// Called directly because SelectedIndexChanged does not fire when the loaded kind equals
		// the current one.
		ApplyEnablement();
	}

	public LinkSettings ReadSettings() {
		// Checked for every kind, not just serial. "9600 " is trimmed and passes, while "abc" or
		// 110 throws FormatException with the typed text.
		if (!int.TryParse(baudCombo.Text.Trim(), out int baud) || baud < 300)
			throw new FormatException(LanguageSettings.Localize(StringCache.CachedText550(), StringCache.CachedText551()) + baudCombo.Text + StringCache.CachedText552());
		// Every field is read whatever the kind, so the hidden values are kept through a load and
		// read round trip.
		return new LinkSettings {
			Kind = SelectedKind,
			Host = hostTextBox.Text.Trim(),
			Port = (int)portUpDown.Value,
			Com = portCombo.Text.Trim(),
			Baud = baud,
			Parity = parityCombo.SelectedIndex switch { 1 => Parity.Even, 2 => Parity.Odd, _ => Parity.None },
			DataBits = dataBitsCombo.SelectedIndex == 1 ? 7 : 8,
			StopBits = stopBitsCombo.SelectedIndex == 1 ? StopBits.Two : StopBits.One
		};
	}

	private void OnRefresh(object? _, EventArgs __) => RefreshPorts();

	private void OnKind(object? _, EventArgs __) { ApplyEnablement(); Changed?.Invoke(); }
}

/// <summary>Crea i controlli con lo stile comune del tema.</summary>
public static class ControlFactory {

	/// <summary>
	/// DropDown allows free text, while DropDownList restricts the choice to the items.
	/// IntegralHeight false stops the list height from snapping to whole rows.
	/// </summary>
	public static ComboBox CreateComboBox(bool editable = false) => new() {
		DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList,
		FlatStyle = FlatStyle.Flat,
		Font = ThemeManager.CaptionFont,
		IntegralHeight = false,
		MaxDropDownItems = 14
	};

	/// <summary>
	/// Value is assigned after the bounds and clamped, so the default 0 with min 1 becomes 1, as
	/// for the port box.
	/// </summary>
	public static NumericUpDown CreateNumericUpDown(decimal min, decimal max, decimal value = 0) => new TypedNumericUpDown() {
		Minimum = min, Maximum = max, Value = Math.Clamp(value, min, max),
		Font = ThemeManager.CaptionFont,
		TextAlign = HorizontalAlignment.Left,
		BorderStyle = BorderStyle.FixedSingle
	};

	/// <summary>
	/// Mono leaves ChangingText set when UpdateEditText writes the text the box already shows (no
	/// TextChanged comes), so the next typed change was not taken as a user edit and never reached
	/// Value. It is cleared once the text is written.
	/// </summary>
	private sealed class TypedNumericUpDown : NumericUpDown {
		protected override void UpdateEditText() { base.UpdateEditText(); ChangingText = false; }
	}

	public static FlowLayoutPanel CreateButtonRow(params Control[] buttons) {
		// WrapContents false keeps every button on one line.
		var flow = new FlowLayoutPanel {
			AutoSize = true,
			AutoSizeMode = AutoSizeMode.GrowAndShrink,
			WrapContents = false,
			Margin = new Padding(0, 8, 0, 0),
			Padding = Padding.Empty
		};
		flow.Controls.AddRange(buttons);
		return flow;
	}

	/// <summary>
	/// MaximumSize with height 0 makes the AutoSize label wrap at panelWidth - 30 and grow
	/// downward; the default gives 288 px.
	/// </summary>
	public static Label CreateLabel(string text, int panelWidth = 318) => new() {
		Text = text, AutoSize = true,
		MaximumSize = new System.Drawing.Size(panelWidth - 30, 0),
		Tag = StringCache.CachedText333(),
		Font = ThemeManager.CaptionFont,
		Margin = new Padding(0, 6, 0, 2)
	};

	/// <summary>Abilita il doppio buffer del controllo tramite una proprietà non pubblica di WinForms.</summary>
	public static void EnableDoubleBuffering(Control c) {
		// The property is declared on Control itself, so it can be set on any subclass.
		var p = typeof(Control).GetProperty(StringCache.CachedText553(), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		p!.SetValue(c, true);
	}

	public static string FormatAddress(RModbusArea area, int offset) {
		// Any area other than the three named ones gets '4'.
		char head = area switch { RModbusArea.Coils => '0', RModbusArea.Discrete => '1', RModbusArea.Input => '3', _ => '4' };
		// Offsets are zero-based and the shown address is one-based: offset 0 becomes 1.
		int n = offset + 1;
		// Picks between two cached formats depending on whether n fits in four digits; offset 9998
		// gives 9999 and the first format, offset 9999 gives 10000 and the second.
		return head + (n <= 9999 ? n.ToString(StringCache.CachedText555()) : n.ToString(StringCache.CachedText554()));
	}

	public static string AreaLabel(RModbusArea area) => area switch {
		RModbusArea.Coils => StringCache.CachedText556(),
		RModbusArea.Discrete => StringCache.CachedText557(),
		RModbusArea.Input => StringCache.CachedText558(),
		_ => StringCache.CachedText559()
	};

	/// <summary>
	/// Coils and discrete inputs hold bits; the other areas hold registers.
	/// </summary>
	public static bool IsBitArea(RModbusArea area) => area == RModbusArea.Coils || area == RModbusArea.Discrete;

	/// <summary>
	/// Any mode other than Chiaro or Scuro gets the third label.
	/// </summary>
	public static string ThemeLabel(ThemeMode mode) => mode switch {
		ThemeMode.Chiaro => LanguageSettings.Localize(StringCache.CachedText560(), StringCache.CachedText561()),
		ThemeMode.Scuro => LanguageSettings.Localize(StringCache.CachedText562(), StringCache.CachedText563()),
		_ => LanguageSettings.Localize(StringCache.CachedText564(), StringCache.CachedText565())
	};
}

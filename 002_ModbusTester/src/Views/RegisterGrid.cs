/*
 * Shows one block of Modbus data in a virtual-mode grid with four columns: two address columns, a
 * hex or ON/OFF column, and an editable value column. LoadWords or LoadBits stores the start
 * address and one array, clearing the other. UpdateRows then sizes the rows, and cell text is
 * produced only when the grid asks for it in OnCellValueNeeded. In word space one value may span
 * several registers according to ValueFormat, so only the first row of each group shows and edits
 * it. Edits are reported through ValueEdited and bit double-clicks through RowActivated, both
 * gated by CanEdit.
 */
using System;
using System.ComponentModel;
using LORRIMEX;
using System.Windows.Forms;
using ModbusTester;

namespace ModbusTester.Views;

/// <summary>
/// データグリッド。行数ぶんのセルは全部を持たず、必要になった行のセルだけ文字列にして
/// 仮想モードで返す。値の列を編集したときは結果をイベントで知らせる。
/// </summary>
public sealed class RegisterGrid : DataGridView, IPacketSink
{
    public RModbusArea Area { get => area; private set => area = value; }
    public int BaseAddress { get => baseAddress; private set => baseAddress = value; }
    public ValueFormat ValueFormat { get => valueFormat; set => valueFormat = value; }
    public WordOrder WordOrder { get => wordOrder; set => wordOrder = value; }
    /// <summary>
    /// Asked on every edit attempt and every bit double-click; when it is null, both are refused.
    /// </summary>
    public Func<bool>? CanEdit { get => canEdit; set => canEdit = value; }
    /// <summary>
    /// Takes an absolute address and returns a write time in Stopwatch milliseconds, or null;
    /// OnCellFormatting fades a highlight from it.
    /// </summary>
    public Func<int, long?>? WriteTicks { get => writeTicks; set => writeTicks = value; }

    public event Action<int, string>? ValueEdited;
    public event Action<int>? RowActivated;

    /// <summary>
    /// Zero after ClearData, and RowCount follows this value.
    /// </summary>
    public int ItemCount => words?.Length ?? bits?.Length ?? 0;
    public ushort[]? Words() => words;
    public bool[]? Bits() => bits;

    private ushort[]? words;
    private bool[]? bits;
    private int baseAddress;
    private RModbusArea area = RModbusArea.HoldingRegister;
    private ValueFormat valueFormat;
    private WordOrder wordOrder;
    private Func<bool>? canEdit;
    private Func<int, long?>? writeTicks;

    public RegisterGrid()
    {
        // In virtual mode the grid stores no cell values: RowCount decides the rows and every cell
        // is fetched through CellValueNeeded.
        VirtualMode = true;
        AllowUserToAddRows = false;
        AllowUserToDeleteRows = false;
        AllowUserToResizeRows = false;
        AllowUserToOrderColumns = false;
        SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        MultiSelect = true;
        AutoGenerateColumns = false;
        RowTemplate.Height = 26;
        ColumnHeadersHeight = 32;
        ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        Dock = DockStyle.Fill;
        EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
        ControlFactory.EnableDoubleBuffering(this);

        Columns.Add(CreateColumn(LanguageSettings.Localize("", ""), 90, true));
        Columns.Add(CreateColumn(LanguageSettings.Localize("", ""), 90, true));
        Columns.Add(CreateColumn("Hex", 120, true));
        var valueColumn = CreateColumn(LanguageSettings.Localize("", ""), 220, false);
        valueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        Columns.Add(valueColumn);

        CellValueNeeded += OnCellValueNeeded;
        CellValuePushed += OnCellValuePushed;
        CellBeginEdit += OnCellBeginEdit;
        CellDoubleClick += OnCellDoubleClick;
        CellFormatting += OnCellFormatting;
        // 値の列は文字列のまま流し込むので、型の自動変換での例外はここで打ち消す。
        DataError += static (_, e) => e.ThrowException = false;
    }

    private static DataGridViewTextBoxColumn CreateColumn(string header, int width, bool readOnly = false) => new()
    {
        HeaderText = header,
        Width = width,
        ReadOnly = readOnly,
        SortMode = DataGridViewColumnSortMode.NotSortable
    };

    public void LoadWords(RModbusArea targetArea, int start, ushort[] values)
    {
        Area = targetArea;
        BaseAddress = start;
        words = values;
        bits = null;
        UpdateRows();
    }

    public void LoadBits(RModbusArea targetArea, int start, bool[] values)
    {
        Area = targetArea;
        BaseAddress = start;
        bits = values;
        words = null;
        UpdateRows();
    }

    /// <summary>アドレスを変えず、受信前に中身だけを消す。</summary>
    public void ClearData()
    {
        words = null;
        bits = null;
        UpdateRows();
    }

    private void UpdateRows()
    {
        int count = ItemCount;
        if (RowCount != count)
        {
            RowCount = count;
        }
        // No repaint is forced while a cell is in edit mode; RefreshCells covers that case by
        // repainting only the other columns.
        if (!IsCurrentCellInEditMode)
        {
            Invalidate();
        }
    }

    /// <summary>編集中は値の列を除いて再描画する。</summary>
    public void RefreshCells()
    {
        if (IsCurrentCellInEditMode)
        {
            // Columns 0 to 2 are the read-only address and hex columns; column 3, which holds the
            // editor, is left alone.
            for (int column = 0; column < 3; column++)
            {
                InvalidateColumn(column);
            }
            return;
        }
        Invalidate();
    }

    /// <summary>1行あたりのワード数。ビット空間では常に1。</summary>
    private int WordsPerRow => bits == null ? ValueConverter.RegisterCount(ValueFormat) : 1;

    /// <summary>
    /// With a format taking 2 registers, rows 0, 2 and 4 start values and rows 1 and 3 are
    /// continuations; in bit space every row is a start.
    /// </summary>
    public bool IsRowStart(int row) => row % WordsPerRow == 0;

    public string GetCellText(int row)
    {
        if (bits != null)
        {
            return bits[row] ? "1" : "0";
        }
        if (words == null)
        {
            return string.Empty;
        }
        int count = WordsPerRow;
        if (row % count != 0)
        {
            // 複数ワードにまたがる値の途中のアドレスは空にする。
            return string.Empty;
        }
        // A last group cut short by the array end cannot be converted. For example, with 9 words
        // and 2 per value, row 8 shows the localized text instead of a value.
        if (row + count > words.Length)
        {
            return LanguageSettings.Localize("", "");
        }
        // AsSpan hands over exactly count words from row without copying; WordOrder decides how
        // they combine.
        return ValueConverter.FormatValue(words.AsSpan(row, count), ValueFormat, WordOrder);
    }

    private void OnCellValueNeeded(object? sender, DataGridViewCellValueEventArgs e)
    {
        int row = e.RowIndex;
        // Out-of-range indexes get no value instead of indexing past the array.
        if (row < 0 || row >= ItemCount)
        {
            return;
        }
        switch (e.ColumnIndex)
        {
            case 0:
                // Column 0 is the absolute address: BaseAddress 100 and row 3 give 103.
                e.Value = (BaseAddress + row).ToString();
                break;
            case 1:
                e.Value = ControlFactory.FormatAddress(Area, BaseAddress + row);
                break;
            case 2:
                // Words show as four hex digits, so 255 becomes 0x00FF. Here bits is null and the
                // row is within ItemCount, so words is set.
                e.Value = bits != null ? (bits[row] ? "ON" : "OFF") : "0x" + words![row].ToString("X4");
                break;
            case 3:
                e.Value = GetCellText(row);
                break;
        }
    }

    /// <summary>直近に書き込んだ行を、背景色で2秒間知らせる。</summary>
    private void OnCellFormatting(object? sender, DataGridViewCellFormattingEventArgs e)
    {
        if (e.RowIndex < 0 || e.RowIndex >= ItemCount || e.CellStyle == null)
        {
            return;
        }
        ThemePalette palette = ThemeManager.GetActivePalette();
        if (e.ColumnIndex <= 2)
        {
            e.CellStyle.ForeColor = e.ColumnIndex == 2 ? palette.TextPrimary : palette.TextMuted;
        }
        if (e.ColumnIndex == 3 && bits != null)
        {
            e.CellStyle.ForeColor = bits[e.RowIndex] ? palette.SuccessColor : palette.TextMuted;
        }
        else if (e.ColumnIndex == 3 && words != null && !IsRowStart(e.RowIndex))
        {
            // 値の途中の行は文字色を落とす。
            e.CellStyle.ForeColor = palette.TextMuted;
        }
        // The highlight is looked up by absolute address, not by row index.
        long? written = WriteTicks?.Invoke(BaseAddress + e.RowIndex);
        if (written != null)
        {
            // The timestamp is turned into milliseconds to match the stored time. Within 2000 ms
            // the accent is blended in at 0.55, falling linearly: 1000 ms gives 0.275. It is mixed
            // onto the row's alternating base colour.
            long elapsed = System.Diagnostics.Stopwatch.GetTimestamp() * 1000 / System.Diagnostics.Stopwatch.Frequency - written.Value;
            if (elapsed < 2000)
            {
                float amount = 0.55f * (1 - elapsed / 2000f);
                e.CellStyle.BackColor = ThemeManager.BlendColors(e.RowIndex % 2 == 0 ? palette.ContentBackground : palette.HeaderBackground, palette.Accent, amount);
            }
        }
    }

    /// <summary>テーマを切り替えたとき、グリッドの配色を張り直す。</summary>
    public void ApplyTheme(ThemePalette palette) => ThemeManager.ApplyGridTheme(this);

    /// <summary>
    /// The palette is passed on, but ApplyTheme does not use it.
    /// </summary>
    void IPacketSink.Handle(ThemePalette palette) => ApplyTheme(palette);

    private void OnCellValuePushed(object? sender, DataGridViewCellValueEventArgs e)
    {
        if (e.ColumnIndex == 3)
        {
            // The row index, not the address, is passed along with the raw typed text.
            ValueEdited?.Invoke(e.RowIndex, Convert.ToString(e.Value) ?? string.Empty);
        }
    }

    private void OnCellBeginEdit(object? sender, DataGridViewCellCancelEventArgs e)
    {
        // Refused unless it is the value column, CanEdit exists and returns true, and the row
        // starts a value, so continuation rows cannot be typed into.
        if (e.ColumnIndex != 3 || CanEdit == null || !CanEdit() || !IsRowStart(e.RowIndex))
        {
            e.Cancel = true;
        }
    }

    private void OnCellDoubleClick(object? sender, DataGridViewCellEventArgs e)
    {
        // Activation applies only to bit data; header clicks give row -1 and are ignored.
        if (e.RowIndex < 0 || bits == null)
        {
            return;
        }
        if (CanEdit != null && CanEdit())
        {
            RowActivated?.Invoke(e.RowIndex);
        }
    }
}

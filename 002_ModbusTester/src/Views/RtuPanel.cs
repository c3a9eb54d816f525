using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using App;
using ProtocolMaster = Transport.ProtocolMaster;
using RtuMaster = Clients.RtuMaster;
using TcpMaster = Clients.TcpMaster;
using ValidationException = Transport.ValidationException;

namespace ModbusTester.Views;

/// <summary>The Modbus master page: reads a device once or on a timer, writes to it and shows the frames.</summary>
public sealed class RtuPanel : UserControl
{
  /// <summary>
  /// The write functions in the order of their combo. The read combo holds functions 1 to 4, and
  /// its index is also the RModbusArea of the values read (coils, discrete inputs, holding and
  /// input registers).
  /// </summary>
  private static readonly byte[] WriteFunctions = { 5, 6, 15, 16 };

  private readonly FormSection linkSection;
  private readonly LinkEditor linkEditor;
  private readonly NumericUpDown unitIdBox;
  private readonly NumericUpDown timeoutBox;
  private readonly NumericUpDown retriesBox;
  private readonly CheckBox echoBox;
  private readonly PrimaryButton connectButton;
  private readonly FormSection readSection;
  private readonly ComboBox functionBox;
  private readonly NumericUpDown addressBox;
  private readonly NumericUpDown countBox;
  private readonly NumericUpDown pollBox;
  private readonly PrimaryButton readButton;
  private readonly PrimaryButton pollButton;
  private readonly FormSection writeSection;
  private readonly ComboBox writeFunctionBox;
  private readonly NumericUpDown writeAddressBox;
  private readonly TextBox writeValuesBox;
  private readonly PrimaryButton writeButton;
  private readonly FormSection statusSection;
  private readonly Label statusLabel;
  private readonly ComboBox formatBox;
  private readonly ComboBox wordOrderBox;
  private readonly RegisterGrid grid;
  private readonly RegisterPanel registerPanel;
  private readonly SplitContainer split;
  private readonly System.Windows.Forms.Timer pollTimer;
  private ProtocolMaster? master;
  private LinkSettings? currentLink;
  /// <summary>Set while a connect or a request runs, so a poll tick never overlaps another request.</summary>
  private bool busy;
  private Exception? lastError;
  private double lastLatency = -1;

  /// <summary>Reports the link state text and its colour.</summary>
  public event Action<string, Color>? StatusReported;

  public void AddStatusReported(Action<string, Color> handler) => this.StatusReported += handler;

  /// <summary>Whether a master is open on a link.</summary>
  public bool HasActiveLink() => this.master is not null;

  public RtuPanel()
  {
    this.linkSection = new FormSection(StringCache.CachedText899(), 318, 100);
    this.unitIdBox = ControlFactory.CreateNumericUpDown(1, 247, 1);
    this.timeoutBox = ControlFactory.CreateNumericUpDown(50, 60000, 1000);
    this.retriesBox = ControlFactory.CreateNumericUpDown(0, 10, 0);
    this.echoBox = new CheckBox
    {
      Text = LanguageSettings.Localize(StringCache.GetString753(), StringCache.GetString754()),
      AutoSize = true
    };
    this.connectButton = new PrimaryButton(
      LanguageSettings.Localize(StringCache.CachedText900(), StringCache.CachedText901()),
      StopBits2.Accent)
    {
      Width = 140
    };
    this.readSection = new FormSection(LanguageSettings.Localize(StringCache.GetString756(), StringCache.GetString759()), 318, 100);
    this.functionBox = ControlFactory.CreateComboBox(false);
    this.addressBox = ControlFactory.CreateNumericUpDown(0, 65535, 0);
    this.countBox = ControlFactory.CreateNumericUpDown(1, 2000, 10);
    this.pollBox = ControlFactory.CreateNumericUpDown(50, 60000, 1000);
    this.readButton = new PrimaryButton(
      LanguageSettings.Localize(StringCache.GetString779(), StringCache.GetString759()),
      StopBits2.Secondary)
    {
      Width = 100
    };
    this.pollButton = new PrimaryButton(
      LanguageSettings.Localize(StringCache.GetString761(), StringCache.GetString780()),
      StopBits2.Accent)
    {
      Width = 140
    };
    this.writeSection = new FormSection(LanguageSettings.Localize(StringCache.GetString755(), StringCache.GetString758()), 318, 100);
    this.writeFunctionBox = ControlFactory.CreateComboBox(false);
    this.writeAddressBox = ControlFactory.CreateNumericUpDown(0, 65535, 0);
    this.writeValuesBox = new TextBox();
    this.writeButton = new PrimaryButton(
      LanguageSettings.Localize(StringCache.GetString755(), StringCache.GetString758()),
      StopBits2.Accent)
    {
      Width = 100
    };
    this.statusSection = new FormSection(LanguageSettings.Localize(StringCache.GetString812(), StringCache.GetString813()), 318, 100);
    this.statusLabel = new Label
    {
      AutoSize = true,
      MaximumSize = new Size(288, 0),
      Font = ThemeManager.CaptionFont,
      Margin = new Padding(0, 2, 0, 2)
    };
    this.formatBox = ControlFactory.CreateComboBox(false);
    this.wordOrderBox = ControlFactory.CreateComboBox(false);
    this.grid = new RegisterGrid();
    this.registerPanel = new RegisterPanel(StringCache.CachedText347());
    this.pollTimer = new System.Windows.Forms.Timer
    {
      Interval = 1000
    };
    this.Dock = DockStyle.Fill;
    // Master mode: the TCP kind dials a host, so the host row stays and the port keeps its caption.
    this.linkEditor = new LinkEditor(this.linkSection, false);
    this.linkSection.AddLabeledField(StringCache.CachedText399(), this.unitIdBox);
    this.linkSection.AddLabeledField(StringCache.GetString760(), this.timeoutBox);
    this.linkSection.AddLabeledField(LanguageSettings.Localize(StringCache.GetString752(), StringCache.GetString750()), this.retriesBox);
    this.linkSection.AddField(this.echoBox).Margin = new Padding(0, 4, 0, 0);
    this.linkSection.AddField(ControlFactory.CreateButtonRow(new Control[] { this.connectButton }));
    this.linkEditor.Changed += this.OnLinkKindChanged;
    // Read functions 1 to 4 and write functions 5, 6, 15 and 16, named as the frame log names them.
    for (byte function = 1; function <= 4; function++)
    {
      this.functionBox.Items.Add(FunctionLabel(function));
    }

    foreach (byte function in WriteFunctions)
    {
      this.writeFunctionBox.Items.Add(FunctionLabel(function));
    }

    this.readSection.AddLabeledField(LanguageSettings.Localize(StringCache.bbe(), StringCache.bbf()), this.functionBox);
    this.readSection.AddLabeledField(LanguageSettings.Localize(StringCache.GetString787(), StringCache.GetString788()), this.addressBox);
    this.readSection.AddLabeledField(LanguageSettings.Localize(StringCache.GetString789(), StringCache.GetString790()), this.countBox);
    this.readSection.AddLabeledField(LanguageSettings.Localize(StringCache.GetString803(), StringCache.GetString804()), this.pollBox);
    this.readSection.AddField(ControlFactory.CreateButtonRow(new Control[] { this.readButton, this.pollButton }));
    this.writeSection.AddLabeledField(LanguageSettings.Localize(StringCache.bbe(), StringCache.bbf()), this.writeFunctionBox);
    this.writeSection.AddLabeledField(LanguageSettings.Localize(StringCache.CachedText589(), StringCache.CachedText590()), this.writeAddressBox);
    this.writeSection.AddLabeledField(LanguageSettings.Localize(StringCache.GetString757(), StringCache.CachedText902()), this.writeValuesBox);
    this.writeSection.AddField(ControlFactory.CreateButtonRow(new Control[] { this.writeButton }));
    this.statusSection.AddField(this.statusLabel);
    FlowLayoutPanel side = new FlowLayoutPanel();
    side.Dock = DockStyle.Left;
    side.Width = 352;
    side.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
    side.WrapContents = false;
    side.AutoScroll = true;
    side.Padding = new Padding(14, 14, 0, 14);
    side.Controls.AddRange(new Control[] { this.linkSection, this.readSection, this.writeSection, this.statusSection });
    foreach (ValueFormat format in ValueConverter.ValueFormats)
    {
      this.formatBox.Items.Add(ValueConverter.FormatName(format));
    }

    foreach (WordOrder order in ValueConverter.WordOrders)
    {
      this.wordOrderBox.Items.Add(ValueConverter.WordOrderName(order));
    }

    this.formatBox.Width = 165;
    this.wordOrderBox.Width = 150;
    FieldFlowPanel toolbar = new FieldFlowPanel(LanguageSettings.Localize(StringCache.GetString757(), StringCache.CachedText902()));
    toolbar.AddTitle(LanguageSettings.Localize(StringCache.CachedText419(), StringCache.CachedText420()), true);
    toolbar.AddControl(this.formatBox, 8);
    toolbar.AddTitle(LanguageSettings.Localize(StringCache.CachedText421(), StringCache.CachedText422()), true);
    toolbar.AddControl(this.wordOrderBox, 8);
    RoundedPanel gridHost = new RoundedPanel
    {
      Dock = DockStyle.Fill
    };
    gridHost.Controls.Add(this.grid);
    this.split = new SplitContainer
    {
      Dock = DockStyle.Fill,
      Orientation = System.Windows.Forms.Orientation.Horizontal,
      SplitterWidth = 10
    };
    this.split.Panel1.Controls.Add(gridHost);
    this.split.Panel1.Controls.Add(toolbar);
    this.split.Panel2.Controls.Add(this.registerPanel);
    Panel host = new Panel();
    host.Dock = DockStyle.Fill;
    host.Padding = new Padding(14, 8, 14, 10);
    host.Controls.Add(this.split);
    base.Controls.Add(host);
    base.Controls.Add(side);
    this.connectButton.Click += this.OnConnectClick;
    this.readButton.Click += this.OnReadClick;
    this.pollButton.Click += this.OnPollClick;
    this.writeButton.Click += this.OnWriteClick;
    this.pollTimer.Tick += this.OnPollTick;
    this.pollBox.ValueChanged += this.OnPollIntervalChanged;
    this.functionBox.SelectedIndexChanged += this.OnReadSelectionChanged;
    this.addressBox.ValueChanged += this.OnReadSelectionChanged;
    this.countBox.ValueChanged += this.OnReadSelectionChanged;
    this.formatBox.SelectedIndexChanged += this.OnTableFormatChanged;
    this.wordOrderBox.SelectedIndexChanged += this.OnTableOrderChanged;
    this.OnLinkKindChanged();
    this.SetConnected(false);
  }

  /// <summary>The grid gets 55% of the height on first show, never less than 160 pixels.</summary>
  protected override void OnLoad(EventArgs e)
  {
    base.OnLoad(e);
    this.split.SplitterDistance = Math.Max(160, (int)(this.split.Height * 0.55));
  }

  /// <summary>Echo cancellation concerns RTU framing only, so it is hidden for Modbus TCP.</summary>
  private void OnLinkKindChanged()
  {
    this.linkSection.SetVisible(this.echoBox, this.linkEditor.SelectedKind != LinkKind.Tcp);
  }

  /// <summary>The function code shown as in the frame log, e.g. "FC 0x03 Read Holding Registers".</summary>
  private static string FunctionLabel(byte function) =>
    StringCache.bbs() + function.ToString(StringCache.CachedText117()) + StringCache.asn() + ModbusFrameFormatter.GetFunctionName(function);

  /// <summary>Puts the stored settings on the page.</summary>
  public void ApplySettings(AppSettings settings)
  {
    this.linkEditor.LoadSettings(settings.MasterLink);
    // Stored values are clamped to the control ranges, because NumericUpDown throws on
    // out-of-range values.
    this.timeoutBox.Value = Math.Clamp(settings.MasterTimeout, 50, 60000);
    this.retriesBox.Value = Math.Clamp(settings.MasterRetries, 0, 10);
    this.echoBox.Checked = settings.MasterEcho;
    this.unitIdBox.Value = Math.Clamp(settings.MasterUnit, 1, 247);
    this.functionBox.SelectedIndex = Math.Clamp(settings.MasterFunction, 0, 3);
    this.addressBox.Value = Math.Clamp(settings.MasterAddress, 0, 65535);
    this.countBox.Value = Math.Clamp(settings.MasterCount, 1, 2000);
    this.pollBox.Value = Math.Clamp(settings.MasterPollMs, 50, 60000);
    // A stored code that is not a write function selects the first one.
    this.writeFunctionBox.SelectedIndex = Math.Max(0, Array.IndexOf(WriteFunctions, (byte)settings.MasterWriteFunction));
    this.writeAddressBox.Value = Math.Clamp(settings.MasterWriteAddress, 0, 65535);
    this.writeValuesBox.Text = settings.MasterWriteValues;
    this.formatBox.SelectedIndex = (int)settings.MasterFormat;
    this.wordOrderBox.SelectedIndex = (int)settings.MasterOrder;
    this.OnLinkKindChanged();
  }

  /// <summary>Writes the page's values into the settings.</summary>
  public void ReadSettings(AppSettings settings)
  {
    // An invalid link setting leaves the previously saved link unchanged while the other fields
    // are still saved.
    try
    {
      settings.MasterLink = this.linkEditor.ReadSettings();
    }
    catch
    {
    }

    settings.MasterTimeout = (int)this.timeoutBox.Value;
    settings.MasterRetries = (int)this.retriesBox.Value;
    settings.MasterEcho = this.echoBox.Checked;
    settings.MasterUnit = (int)this.unitIdBox.Value;
    settings.MasterFunction = Math.Max(0, this.functionBox.SelectedIndex);
    settings.MasterAddress = (int)this.addressBox.Value;
    settings.MasterCount = (int)this.countBox.Value;
    settings.MasterPollMs = (int)this.pollBox.Value;
    settings.MasterWriteFunction = WriteFunctions[Math.Max(0, this.writeFunctionBox.SelectedIndex)];
    settings.MasterWriteAddress = (int)this.writeAddressBox.Value;
    settings.MasterWriteValues = this.writeValuesBox.Text;
    settings.MasterFormat = (ValueFormat)Math.Max(0, this.formatBox.SelectedIndex);
    settings.MasterOrder = (WordOrder)Math.Max(0, this.wordOrderBox.SelectedIndex);
  }

  /// <summary>
  /// Opens the master on the link in the editor unless one is open. Returns whether a master is
  /// open afterwards.
  /// </summary>
  private async Task<bool> ConnectAsync()
  {
    if (this.master is not null)
    {
      return true;
    }

    // A connect already under way is not started twice.
    if (this.busy)
    {
      return false;
    }

    LinkSettings link;
    try
    {
      link = this.linkEditor.ReadSettings();
    }
    catch (Exception ex)
    {
      // Invalid link input is only logged and nothing is opened.
      this.registerPanel.ValueBox.LogTrace(ex.Message);
      return false;
    }

    int timeout = (int)this.timeoutBox.Value;
    this.busy = true;
    this.connectButton.Enabled = false;
    // The diagnostics judge replies as a master's, with RTU or TCP framing as the link has it.
    this.registerPanel.LogBuffer.Configure(link.Kind != LinkKind.Tcp, true, (byte)this.unitIdBox.Value, false, timeout);
    try
    {
      // Opening a port or a socket runs on a pool thread so the UI stays responsive.
      this.master = await Task.Run(() => this.OpenMaster(link, timeout));
      this.currentLink = link;
      this.registerPanel.ValueBox.LogWarning(LanguageSettings.Localize(StringCache.CachedText905(), StringCache.CachedText906()) + link.BuildConnectionString());
    }
    catch (Exception ex)
    {
      this.registerPanel.ValueBox.LogTrace(LanguageSettings.Localize(StringCache.CachedText820(), StringCache.CachedText821()) + ex.Message);
    }
    finally
    {
      this.busy = false;
      this.connectButton.Enabled = true;
      this.SetConnected(this.master is not null);
    }

    return this.master is not null;
  }

  /// <summary>
  /// Modbus TCP gets a TCP master; the RTU kinds get an RTU master on the serial port or TCP
  /// socket, through the buffered transport that reports the frames.
  /// </summary>
  private ProtocolMaster OpenMaster(LinkSettings link, int timeout)
  {
    if (link.Kind == LinkKind.Tcp)
    {
      TcpMaster tcp = new TcpMaster(link.Host, link.Port);
      tcp.ResponseTimeout = timeout;
      tcp.FrameTraffic += this.OnTcpFrame;
      // The master keeps dialling in the background, so a device that does not answer yet is
      // only reported.
      if (!tcp.Connect())
      {
        this.registerPanel.ValueBox.LogError(LanguageSettings.Localize(StringCache.GetString777(), StringCache.GetString778()) + link.BuildConnectionString());
      }

      return tcp;
    }

    return new RtuMaster(new BufferedTransport(link.CreateClient(timeout), this.OnSerialFrame));
  }

  /// <summary>Stops polling and closes the master and its link.</summary>
  public void Disconnect()
  {
    this.StopPolling();
    ProtocolMaster? closing = this.master;
    this.master = null;
    this.currentLink = null;
    this.lastError = null;
    this.lastLatency = -1;
    if (closing is not null)
    {
      try
      {
        closing.Dispose();
      }
      catch
      {
        // ignore close failure
      }

      this.registerPanel.ValueBox.LogInfo(LanguageSettings.Localize(StringCache.CachedText355(), StringCache.CachedText356()));
    }

    this.SetConnected(false);
  }

  /// <summary>
  /// Runs one request on a pool thread with the unit, timeout, retries and echo setting shown
  /// now, and hands its outcome and latency to the diagnostics. Returns whether it succeeded.
  /// </summary>
  private async Task<bool> TransactAsync(Action<ProtocolMaster, byte> request)
  {
    if (this.busy || !await this.ConnectAsync())
    {
      return false;
    }

    ProtocolMaster current = this.master!;
    byte unit = (byte)this.unitIdBox.Value;
    current.Timeout = (int)this.timeoutBox.Value;
    current.Retries = (int)this.retriesBox.Value;
    if (current is RtuMaster rtu)
    {
      rtu.VerifyEcho = this.echoBox.Checked;
    }

    this.busy = true;
    Stopwatch watch = Stopwatch.StartNew();
    try
    {
      await Task.Run(() => request(current, unit));
      this.lastLatency = watch.Elapsed.TotalMilliseconds;
      this.lastError = null;
      this.registerPanel.LogBuffer.ObserveOutcome(this.lastLatency, null);
      return true;
    }
    catch (Exception ex)
    {
      // A request the master refuses before sending (a count or address out of range) is no
      // transaction, so the diagnostics do not count it.
      if (ex is not ArgumentException)
      {
        this.registerPanel.LogBuffer.ObserveOutcome(watch.Elapsed.TotalMilliseconds, ex);
      }

      this.lastError = ex;
      this.registerPanel.ValueBox.LogTrace(this.DescribeError(ex));
      return false;
    }
    finally
    {
      this.busy = false;
      this.UpdateStatus();
    }
  }

  /// <summary>A reply that never came (or a link that is down) reads as an unreachable device.</summary>
  private string DescribeError(Exception error) =>
    error is ValidationException || error is IOException
      ? LanguageSettings.Localize(StringCache.GetString777(), StringCache.GetString778()) + StringCache.CachedText433() + error.Message
      : error.Message;

  /// <summary>Reads the selected function, address and count into the grid.</summary>
  private async Task ReadAsync(bool once)
  {
    if (this.busy)
    {
      return;
    }

    LORRIMEX.RModbusArea area = (LORRIMEX.RModbusArea)Math.Max(0, this.functionBox.SelectedIndex);
    ushort start = (ushort)this.addressBox.Value;
    ushort count = (ushort)this.countBox.Value;
    bool[]? bits = null;
    ushort[]? words = null;
    bool done = await this.TransactAsync((current, unit) =>
    {
      switch (area)
      {
        case LORRIMEX.RModbusArea.Coils:
          bits = current.ReadCoils(unit, start, count);
          break;
        case LORRIMEX.RModbusArea.Discrete:
          bits = current.ReadDiscreteInputs(unit, start, count);
          break;
        case LORRIMEX.RModbusArea.HoldingRegister:
          words = current.ReadHoldingRegisters(unit, start, count);
          break;
        default:
          words = current.ReadInputRegisters(unit, start, count);
          break;
      }
    });
    if (!done)
    {
      // Values from an earlier read would no longer be what the device holds.
      this.grid.ClearData();
      return;
    }

    if (bits is not null)
    {
      this.grid.LoadBits(area, start, bits);
    }
    else
    {
      this.grid.LoadWords(area, start, words!);
    }

    if (once)
    {
      this.registerPanel.ValueBox.LogWarning(LanguageSettings.Localize(StringCache.GetString762(), StringCache.GetString763()));
    }
  }

  /// <summary>
  /// Writes the values in the box with the selected function: coils take true/false words,
  /// registers take numbers in the table's format and word order.
  /// </summary>
  private async Task WriteAsync()
  {
    byte function = WriteFunctions[Math.Max(0, this.writeFunctionBox.SelectedIndex)];
    ushort address = (ushort)this.writeAddressBox.Value;
    bool[]? bits = null;
    ushort[]? words = null;
    try
    {
      if (function == 5 || function == 15)
      {
        bits = ValueConverter.ParseBits(this.writeValuesBox.Text);
      }
      else
      {
        words = ValueConverter.ParseValues(
          this.writeValuesBox.Text,
          (ValueFormat)Math.Max(0, this.formatBox.SelectedIndex),
          (WordOrder)Math.Max(0, this.wordOrderBox.SelectedIndex));
      }
    }
    catch (Exception ex)
    {
      this.registerPanel.ValueBox.LogTrace(LanguageSettings.Localize(StringCache.CachedText622(), StringCache.CachedText623()) + ex.Message);
      return;
    }

    // The single-item functions send the first value only.
    bool done = await this.TransactAsync((current, unit) =>
    {
      switch (function)
      {
        case 5:
          current.WriteSingleCoil(unit, address, bits![0]);
          break;
        case 15:
          current.WriteMultipleCoils(unit, address, bits!);
          break;
        case 6:
          current.WriteSingleRegister(unit, address, words![0]);
          break;
        default:
          current.WriteMultipleRegisters(unit, address, words!);
          break;
      }
    });
    if (done)
    {
      this.registerPanel.ValueBox.LogWarning(
        LanguageSettings.Localize(StringCache.GetString764(), StringCache.GetString765()) + StringCache.CachedText235() + FunctionLabel(function));
    }
  }

  /// <summary>Starts reading on the poll timer, after one read at once.</summary>
  private async Task StartPollingAsync()
  {
    if (!await this.ConnectAsync())
    {
      return;
    }

    this.pollTimer.Interval = (int)this.pollBox.Value;
    this.pollTimer.Start();
    this.SetPolling(true);
    this.registerPanel.ValueBox.LogInfo(LanguageSettings.Localize(StringCache.GetString766(), StringCache.GetString767()));
    await this.ReadAsync(false);
  }

  private void StopPolling()
  {
    if (!this.pollTimer.Enabled)
    {
      return;
    }

    this.pollTimer.Stop();
    this.SetPolling(false);
    this.registerPanel.ValueBox.LogInfo(LanguageSettings.Localize(StringCache.GetString770(), StringCache.GetString771()));
  }

  private void SetPolling(bool polling)
  {
    this.pollButton.Text = polling
      ? LanguageSettings.Localize(StringCache.CachedText903(), StringCache.CachedText904())
      : LanguageSettings.Localize(StringCache.GetString761(), StringCache.GetString780());
    this.pollButton.Variant = polling ? StopBits2.Danger : StopBits2.Accent;
    this.UpdateStatus();
  }

  /// <summary>Updates the connect button and locks the link inputs while a master is open.</summary>
  private void SetConnected(bool connected)
  {
    this.connectButton.Text = connected
      ? LanguageSettings.Localize(StringCache.GetString747(), StringCache.GetString748())
      : LanguageSettings.Localize(StringCache.CachedText900(), StringCache.CachedText901());
    this.connectButton.Variant = connected ? StopBits2.Danger : StopBits2.Accent;
    // The open master keeps the link it was made with.
    this.linkEditor.SetEnabled(!connected);
    this.UpdateStatus();
  }

  /// <summary>
  /// Shows the link, polling and the last outcome (latency or error) on the page and reports them
  /// for the footer.
  /// </summary>
  private void UpdateStatus()
  {
    string text;
    Color color;
    if (this.master is null || this.currentLink is null)
    {
      this.statusLabel.Text = StringCache.GetString831();
      this.StatusReported?.Invoke(
        LanguageSettings.Localize(StringCache.CachedText355(), StringCache.CachedText356()),
        ThemeManager.GetActivePalette().TextMuted);
      return;
    }

    text = LanguageSettings.Localize(StringCache.CachedText905(), StringCache.CachedText906()) + this.currentLink.BuildConnectionString() +
      StringCache.CachedText643() + this.unitIdBox.Value.ToString();
    if (this.pollTimer.Enabled)
    {
      text += StringCache.CachedText235() + LanguageSettings.Localize(StringCache.GetString766(), StringCache.GetString767());
    }

    if (this.lastError is not null)
    {
      text += StringCache.CachedText235() + this.DescribeError(this.lastError);
      color = this.lastError is ValidationException || this.lastError is IOException
        ? ThemeManager.GetActivePalette().WarningColor
        : ThemeManager.GetActivePalette().ErrorColor;
    }
    else
    {
      if (this.lastLatency >= 0)
      {
        text += StringCache.CachedText235() + this.lastLatency.ToString(StringCache.CachedText6()) + StringCache.CachedText261();
      }

      color = ThemeManager.GetActivePalette().SuccessColor;
    }

    this.statusLabel.Text = text;
    this.StatusReported?.Invoke(text, color);
  }

  /// <summary>The panel with the log and the frames.</summary>
  public RegisterPanel LogPanel() => this.registerPanel;

  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      this.pollTimer.Dispose();
      this.master?.Dispose();
    }

    base.Dispose(disposing);
  }

  private async void OnConnectClick(object? sender, EventArgs e)
  {
    if (this.master is not null)
    {
      this.Disconnect();
      return;
    }

    await this.ConnectAsync();
  }

  private async void OnReadClick(object? sender, EventArgs e)
  {
    await this.ReadAsync(true);
  }

  private async void OnPollClick(object? sender, EventArgs e)
  {
    if (this.pollTimer.Enabled)
    {
      this.StopPolling();
      return;
    }

    await this.StartPollingAsync();
  }

  private async void OnWriteClick(object? sender, EventArgs e)
  {
    await this.WriteAsync();
  }

  /// <summary>A tick that finds a request still running is skipped.</summary>
  private async void OnPollTick(object? sender, EventArgs e)
  {
    await this.ReadAsync(false);
  }

  private void OnPollIntervalChanged(object? sender, EventArgs e)
  {
    this.pollTimer.Interval = (int)this.pollBox.Value;
  }

  /// <summary>Another function, address or count makes the values shown stale until the next read.</summary>
  private void OnReadSelectionChanged(object? sender, EventArgs e)
  {
    this.grid.ClearData();
  }

  private void OnTableFormatChanged(object? sender, EventArgs e)
  {
    this.grid.ValueFormat = (ValueFormat)Math.Max(0, this.formatBox.SelectedIndex);
    this.grid.RefreshCells();
  }

  private void OnTableOrderChanged(object? sender, EventArgs e)
  {
    this.grid.WordOrder = (WordOrder)Math.Max(0, this.wordOrderBox.SelectedIndex);
    this.grid.RefreshCells();
  }

  /// <summary>Modbus TCP frames as the master sent and received them.</summary>
  private void OnTcpFrame(bool isRequest, byte[] data)
  {
    this.registerPanel.UpdateValues(isRequest, data, false, true);
  }

  /// <summary>RTU frames on the line; what this side sent is the request.</summary>
  private void OnSerialFrame(bool sent, byte[] data)
  {
    this.registerPanel.UpdateValues(sent, data, true, true);
  }
}

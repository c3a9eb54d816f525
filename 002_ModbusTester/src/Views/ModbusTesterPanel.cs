/*
 * Shows a Modbus slave simulator: it starts either a TCP relay or a serial RTU session on a shared
 * in-memory data store and lets the user view and edit that store in a grid. The store's
 * AreaWritten event records per-address change times in lastChanged, which drive both the grid's
 * change highlighting and whether the grid is reloaded. A 250 ms timer refreshes the grid and the
 * status text, and an optional 500 ms timer writes generated values into the input areas. Only one
 * server runs at a time, because the start path returns early while either server field is set.
 * SetRunning locks the link inputs while a server runs.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using App;
using App.Logging;

namespace ModbusTester.Views;

/// <summary>자체 데이터 저장소로 TCP 또는 시리얼 Modbus 슬레이브를 흉내 내는 화면.</summary>
public sealed class ModbusTesterPanel : UserControl
{
  /// <summary>
  /// Size of each of the four data areas, and so the exclusive upper bound for any address; the
  /// address box stops at RegisterCount - 1 and writes that would run past it are rejected.
  /// </summary>
  private const int RegisterCount = 10000;

  private readonly FormSection linkSection;
  private readonly LinkEditor linkEditor;
  private readonly NumericUpDown unitIdBox;
  private readonly CheckBox anyUnitBox;
  private readonly NumericUpDown responseDelayBox;
  private readonly PrimaryButton startButton;
  private readonly FormSection simulationSection;
  private readonly Label statusLabel;
  private readonly CheckBox simulateBox;
  private readonly PrimaryButton resetButton;
  private readonly ComboBox areaBox;
  private readonly NumericUpDown addressBox;
  private readonly NumericUpDown rowsBox;
  private readonly ComboBox formatBox;
  private readonly ComboBox wordOrderBox;
  private readonly RegisterGrid grid;
  private readonly RegisterPanel registerPanel;
  private readonly SplitContainer split;
  /// <summary>
  /// One store is shared by the grid, the simulation step and whichever server is running, so a
  /// value written from any of them is seen by the others.
  /// </summary>
  private readonly Clients.DataStore dataStore = new(RegisterCount, RegisterCount, RegisterCount, RegisterCount);
  /// <summary>
  /// Holds the last change time per (area, address) in Stopwatch milliseconds. A
  /// concurrent dictionary is used because the store's change event can be raised while the refresh
  /// timer reads it on the UI thread.
  /// </summary>
  private readonly ConcurrentDictionary<(LORRIMEX.RModbusArea Area, int Address), long> lastChanged = new();
  private readonly System.Windows.Forms.Timer refreshTimer;
  private readonly System.Windows.Forms.Timer simulationTimer;
  /// <summary>
  /// At most one of these two is non-null while a server runs; both are null when stopped, and
  /// HasActiveLink and UpdateConnectionText branch on that.
  /// </summary>
  private Toolkit.PacketRelay? tcpServer;
  private Toolkit.ServerSession? rtuServer;
  /// <summary>
  /// Kept only for the serial status text, which needs the connection string after the server has
  /// started.
  /// </summary>
  private LinkSettings? currentLink;
  /// <summary>
  /// Advances by one per simulation step and is never reset, not even by ResetValues.
  /// </summary>
  private int simulationTick;

  /// <summary>연결 상태 문구와 색을 바깥으로 알린다.</summary>
  public event Action<string, Color>? StatusReported;

  /// <summary>서버가 가동 중인지 여부.</summary>
  public bool HasActiveLink() => this.tcpServer is not null || this.rtuServer is not null;

  /// <summary>초기화한다.</summary>
  public ModbusTesterPanel()
  {
    this.linkSection = new FormSection(
      StringCache.CachedText566(),
      318,
      100);
    // Unit id range 1 to 247, the addressable range for Modbus slaves.
    this.unitIdBox = ControlFactory.CreateNumericUpDown(
      1,
      247,
      1);
    this.anyUnitBox = new CheckBox
    {
      Text = LanguageSettings.Localize(StringCache.CachedText567(), StringCache.CachedText568()),
      AutoSize = true
    };
    // Response delay in milliseconds (0 to 5000), passed to the serial session only.
    this.responseDelayBox = ControlFactory.CreateNumericUpDown(
      0,
      5000,
      0);
    this.startButton = new PrimaryButton(
      LanguageSettings.Localize(StringCache.CachedText569(), StringCache.CachedText570()),
      StopBits2.Accent)
    {
      Width = 140
    };
    this.simulationSection = new FormSection(
      LanguageSettings.Localize(StringCache.CachedText571(), StringCache.CachedText572()),
      318,
      100);
    this.statusLabel = new Label
    {
      AutoSize = true,
      Font = ThemeManager.CaptionFont,
      Margin = new Padding(
        0,
        2,
        0,
        2)
    };
    this.simulateBox = new CheckBox
    {
      Text = LanguageSettings.Localize(StringCache.CachedText573(), StringCache.CachedText574()),
      AutoSize = true
    };
    this.resetButton = new PrimaryButton(
      LanguageSettings.Localize(StringCache.CachedText575(), StringCache.CachedText576()),
      StopBits2.Quiet)
    {
      Width = 130
    };
    this.areaBox = ControlFactory.CreateComboBox(
      false);
    // Start address box spans 0 to 9999, matching RegisterCount - 1.
    this.addressBox = ControlFactory.CreateNumericUpDown(
      0,
      9999,
      0);
    // Rows shown at once, 1 to 2000 with a default of 100; RefreshTable still trims it at the end
    // of the area.
    this.rowsBox = ControlFactory.CreateNumericUpDown(
      1,
      2000,
      100);
    this.formatBox = ControlFactory.CreateComboBox(
      false);
    this.wordOrderBox = ControlFactory.CreateComboBox(
      false);
    this.grid = new RegisterGrid();
    this.registerPanel = new RegisterPanel(StringCache.CachedText348());
    // Grid and status refresh period; HasRecentChanges' 2.2 s window covers about nine of these
    // ticks.
    this.refreshTimer = new System.Windows.Forms.Timer
    {
      Interval = 250
    };
    this.simulationTimer = new System.Windows.Forms.Timer
    {
      Interval = 500
    };
    this.Dock = DockStyle.Fill;
    this.linkEditor = new LinkEditor(
      this.linkSection,
      true);
    this.linkSection.AddLabeledField(
      StringCache.CachedText399(),
      this.unitIdBox);
    this.linkSection.AddField(this.anyUnitBox).Margin = new Padding(
      0,
      4,
      0,
      0);
    this.linkSection.AddLabeledField(
      LanguageSettings.Localize(StringCache.CachedText577(), StringCache.CachedText578()),
      this.responseDelayBox);
    this.linkSection.AddField(
      ControlFactory.CreateButtonRow(new Control[] { this.startButton }));
    this.linkSection.AddField(
      ControlFactory.CreateLabel(
        LanguageSettings.Localize(StringCache.CachedText579(), StringCache.CachedText580()),
        318));
    this.linkEditor.Changed += this.OnLinkKindChanged;
    this.simulationSection.AddField(this.statusLabel);
    this.simulationSection.AddField(this.simulateBox).Margin = new Padding(
      0,
      8,
      0,
      0);
    this.simulationSection.AddField(
      ControlFactory.CreateLabel(
        LanguageSettings.Localize(StringCache.CachedText581(), StringCache.CachedText582()),
        318));
    this.simulationSection.AddField(
      ControlFactory.CreateButtonRow(new Control[] { this.resetButton }));
    FlowLayoutPanel side = new FlowLayoutPanel();
    side.Dock = DockStyle.Left;
    side.Width = 352;
    side.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
    side.WrapContents = false;
    side.AutoScroll = true;
    side.Padding = new Padding(
      14,
      14,
      0,
      14);
    side.Controls.AddRange(new Control[] { this.linkSection, this.simulationSection });
    this.areaBox.Items.AddRange(new object[]
    {
      StringCache.CachedText583(),
      StringCache.CachedText584(),
      StringCache.CachedText585(),
      StringCache.CachedText586()
    });
    this.areaBox.Width = 160;
    this.addressBox.Width = 80;
    this.rowsBox.Width = 70;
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
    FieldFlowPanel toolbar = new FieldFlowPanel(
      LanguageSettings.Localize(StringCache.CachedText587(), StringCache.CachedText588()));
    toolbar.AddControl(this.areaBox, 8);
    toolbar.AddTitle(LanguageSettings.Localize(StringCache.CachedText589(), StringCache.CachedText590()), true);
    toolbar.AddControl(this.addressBox, 8);
    toolbar.AddTitle(LanguageSettings.Localize(StringCache.CachedText591(), StringCache.CachedText592()), true);
    toolbar.AddControl(this.rowsBox, 8);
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
    host.Padding = new Padding(
      14,
      8,
      14,
      10);
    host.Controls.Add(this.split);
    // The fill host is added before the left-docked side panel so that the side panel claims its
    // 352 pixels first and the host fills the rest.
    base.Controls.Add(host);
    base.Controls.Add(side);
    this.startButton.Click += this.OnStartStopClick;
    this.resetButton.Click += this.OnResetClick;
    this.simulateBox.CheckedChanged += this.OnSimulateCheckedChanged;
    this.simulationTimer.Tick += this.OnSimulateTick;
    this.areaBox.SelectedIndexChanged += this.OnSelectionChanged;
    this.addressBox.ValueChanged += this.OnSelectionChanged;
    this.rowsBox.ValueChanged += this.OnSelectionChanged;
    this.formatBox.SelectedIndexChanged += this.OnTableFormatChanged;
    this.wordOrderBox.SelectedIndexChanged += this.OnTableOrderChanged;
    // Every area is editable, including discrete inputs and input registers, because here the user
    // plays the device that supplies those values.
    this.grid.CanEdit = () => true;
    this.grid.ValueEdited += this.OnWriteValue;
    this.grid.RowActivated += this.OnToggleBit;
    // The grid asks this callback for each address's last change time, read from lastChanged.
    this.grid.WriteTicks = this.OnReadLastUpdated;
    // Any write to the store, from a client request, the grid or the simulation, goes through
    // OnRegisterChanged and so is timestamped and logged.
    this.dataStore.AreaWritten += this.OnRegisterChanged;
    this.refreshTimer.Tick += this.OnRefreshTick;
    this.refreshTimer.Start();
    // Applies the initial row visibility and idle button state before any saved settings are
    // loaded.
    this.OnLinkKindChanged();
    this.SetRunning(false);
  }

  /// <summary>처음 표시될 때 분할 위치를 높이의 55%(최소 160)로 잡는다.</summary>
  protected override void OnLoad(EventArgs e)
  {
    base.OnLoad(e);
    // Example: a height of 400 gives 220; a height of 200 gives 110, which is raised to the 160
    // minimum.
    this.split.SplitterDistance = Math.Max(
      160,
      (int)(this.split.Height * 0.55));
  }

  /// <summary>
  /// 연결 방식 선택에 맞춰 TCP 전용 행과 시리얼 전용 행의 표시를 전환한다.
  /// </summary>
  private void OnLinkKindChanged()
  {
    // The any-unit option is shown only for TCP and the response delay only for serial, matching
    // which server StartServer hands each value to.
    bool isTcp = this.linkEditor.SelectedKind == LinkKind.Tcp;
    this.linkSection.SetVisible(
      this.anyUnitBox,
      isTcp);
    this.linkSection.SetVisible(
      this.responseDelayBox,
      !isTcp);
  }

  /// <summary>선택된 영역.</summary>
  private LORRIMEX.RModbusArea SelectedArea => (LORRIMEX.RModbusArea)Math.Max(
    0,
    this.areaBox.SelectedIndex);

  /// <summary>저장된 설정을 화면에 반영한다.</summary>
  public void ApplySettings(
    AppSettings settings)
  {
    this.linkEditor.LoadSettings(settings.SlaveLink);
    // Numeric values are clamped into each box's range, so an out-of-range saved value is moved to
    // the nearest bound rather than making the NumericUpDown throw.
    this.unitIdBox.Value = Math.Clamp(
      settings.SlaveUnit,
      1,
      247);
    this.anyUnitBox.Checked = settings.SlaveAnyUnit;
    this.responseDelayBox.Value = Math.Clamp(
      settings.SlaveResponseDelay,
      0,
      5000);
    this.areaBox.SelectedIndex = (int)settings.SlaveArea;
    this.addressBox.Value = Math.Clamp(
      settings.SlaveAddress,
      0,
      RegisterCount - 1);
    this.rowsBox.Value = Math.Clamp(
      settings.SlaveRows,
      1,
      2000);
    this.formatBox.SelectedIndex = (int)settings.SlaveFormat;
    this.wordOrderBox.SelectedIndex = (int)settings.SlaveOrder;
    // Changing Checked raises CheckedChanged, which turns the simulation timer on or off.
    this.simulateBox.Checked = settings.SlaveSimulate;
    // Re-applies visibility because LoadSettings may have switched the link kind.
    this.OnLinkKindChanged();
    // Refreshes explicitly, because the selection events fire only when a value actually changes.
    this.RefreshTable();
  }

  /// <summary>화면의 값을 설정에 기록한다.</summary>
  public void ReadSettings(
    AppSettings settings)
  {
    // If the link editor cannot produce valid settings, SlaveLink keeps its previous value while
    // the other fields are still saved.
    try
    {
      settings.SlaveLink = this.linkEditor.ReadSettings();
    }
    catch
    {
      // 잘못된 연결 설정은 저장하지 않는다.
    }

    settings.SlaveUnit = (int)this.unitIdBox.Value;
    settings.SlaveAnyUnit = this.anyUnitBox.Checked;
    settings.SlaveResponseDelay = (int)this.responseDelayBox.Value;
    settings.SlaveArea = this.SelectedArea;
    settings.SlaveAddress = (int)this.addressBox.Value;
    settings.SlaveRows = (int)this.rowsBox.Value;
    settings.SlaveFormat = (ValueFormat)Math.Max(
      0,
      this.formatBox.SelectedIndex);
    settings.SlaveOrder = (WordOrder)Math.Max(
      0,
      this.wordOrderBox.SelectedIndex);
    settings.SlaveSimulate = this.simulateBox.Checked;
  }

  /// <summary>가동 중이면 서버를 멈추고, 아니면 현재 설정으로 서버를 시작한다.</summary>
  private async Task ToggleServerAsync()
  {
    // The same button both stops and starts; a running server is stopped and nothing new is
    // started in the same click.
    if (this.HasActiveLink())
    {
      await this.DisconnectAsync();
      return;
    }

    LinkSettings link;
    try
    {
      // Invalid link input is logged and the start is abandoned before any state changes.
      link = this.linkEditor.ReadSettings();
    }
    catch (Exception ex)
    {
      this.registerPanel.ValueBox.LogTrace(ex.Message);
      return;
    }

    byte unit = (byte)this.unitIdBox.Value;
    bool anyUnit = this.anyUnitBox.Checked;
    int delay = (int)this.responseDelayBox.Value;
    // Disabled for the whole start so that a second click cannot begin another start; the finally
    // block re-enables it.
    this.startButton.Enabled = false;
    // The first flag is true for serial links, and the any-unit flag is passed only when the link
    // is TCP.
    this.registerPanel.LogBuffer.Configure(
      link.Kind != LinkKind.Tcp,
      false,
      unit,
      anyUnit && link.Kind == LinkKind.Tcp,
      1000);
    try
    {
      // Opening the socket or port runs off the UI thread; StartServer assigns the server field
      // there, and the await returns here before the status is updated.
      await Task.Run(
        () =>
        {
          this.StartServer(
            link,
            unit,
            anyUnit,
            delay);
        });
      this.currentLink = link;
      this.registerPanel.ValueBox.LogWarning(
        string.Concat(
          LanguageSettings.Localize(StringCache.CachedText816(), StringCache.CachedText817()),
          link.BuildConnectionString(),
          StringCache.CachedText643(),
          link.Kind == LinkKind.Tcp & anyUnit
            ? LanguageSettings.Localize(StringCache.CachedText818(), StringCache.CachedText819())
            : unit.ToString()));
      // SetRunning after currentLink is set, so the serial status branch can build its text.
      this.SetRunning(true);
    }
    catch (Exception ex)
    {
      this.registerPanel.ValueBox.LogTrace(
        string.Concat(
          LanguageSettings.Localize(StringCache.CachedText820(), StringCache.CachedText821()),
          ex.Message));
      // On failure, the server field that StartServer would assign was not reached, so
      // SetRunning(false) shows the idle state.
      this.SetRunning(false);
    }
    finally
    {
      this.startButton.Enabled = true;
    }
  }

  /// <summary>TCP면 소켓 서버를, 시리얼이면 RTU 슬레이브를 열어 가동한다.</summary>
  private void StartServer(
    LinkSettings link,
    byte unitId,
    bool anyUnit,
    int responseDelayMs)
  {
    if (link.Kind == LinkKind.Tcp)
    {
      Toolkit.PacketRelay tcp = new Toolkit.PacketRelay(
        this.dataStore,
        link.Port);
      // The unit id and any-unit flag are handed to the relay through its Mode and Enabled
      // properties.
      tcp.Mode = unitId;
      tcp.Enabled = anyUnit;
      Toolkit.PacketRelay server = tcp;
      server.FrameCaptured += this.OnTcpPacket;
      server.Connected += this.OnClientConnected;
      server.Disconnected += this.OnClientDisconnected;
      server.Start();
      this.tcpServer = server;
      return;
    }

    // The serial session wraps the client in a BufferedTransport that reports each frame to
    // OnSerialFrame; the 3000 passed to CreateClient is a fixed value.
    Toolkit.ServerSession rtu = new Toolkit.ServerSession(
      new BufferedTransport(
        link.CreateClient(3000),
        this.OnSerialFrame),
      this.dataStore,
      unitId,
      true);
    rtu.ResponseDelay = responseDelayMs;
    rtu.Start();
    this.rtuServer = rtu;
  }

  /// <summary>가동 중인 서버를 멈추고 자원을 백그라운드에서 해제한다.</summary>
  public async Task DisconnectAsync()
  {
    // Takes local copies and clears the fields first, so SetRunning and every later refresh tick
    // already see the stopped state while disposal is still running.
    Toolkit.PacketRelay? tcp = this.tcpServer;
    Toolkit.ServerSession? rtu = this.rtuServer;
    this.tcpServer = null;
    this.rtuServer = null;
    this.SetRunning(false);
    // Disposal runs in the background, and each server is closed in its own try block so that a
    // failure closing one does not skip the other.
    await Task.Run(
      delegate
      {
        try
        {
          tcp?.Dispose();
        }
        catch
        {
          // ignore close failure
        }

        try
        {
          rtu?.Dispose();
        }
        catch
        {
          // ignore close failure
        }
      });
    // The stop message is logged only if a server was actually running, so calling this while idle
    // only resets the UI.
    if (tcp is not null || rtu is not null)
    {
      this.registerPanel.ValueBox.LogInfo(
        LanguageSettings.Localize(StringCache.CachedText815(), StringCache.CachedText358()));
    }
  }

  /// <summary>가동 상태에 맞춰 버튼 문구와 톤, 입력 잠금을 갱신한다.</summary>
  private void SetRunning(bool running)
  {
    this.startButton.Text = running
      ? LanguageSettings.Localize(StringCache.CachedText593(), StringCache.CachedText594())
      : LanguageSettings.Localize(StringCache.CachedText569(), StringCache.CachedText570());
    this.startButton.Variant = (
      running
        ? StopBits2.Danger
        : StopBits2.Accent);
    this.linkEditor.SetEnabled(!running);
    // Link, unit, any-unit and delay inputs are locked while a server runs, because their values
    // are read only at start time.
    this.unitIdBox.Enabled = this.anyUnitBox.Enabled = this.responseDelayBox.Enabled = !running;
    this.UpdateConnectionText();
  }

  /// <summary>상태 라벨을 갱신하고 연결 상태 문구와 색을 알린다.</summary>
  private void UpdateConnectionText()
  {
    string text;
    Color color;
    // Called on every refresh tick, so StatusReported is raised every 250 ms even when nothing
    // changed.
    if (this.tcpServer is not null)
    {
      var stats = this.tcpServer.Session.Counters;
      text = string.Concat(new string[]
      {
        LanguageSettings.Localize(StringCache.CachedText595(), StringCache.CachedText596()),
        this.tcpServer.LocalPort.ToString(),
        StringCache.CachedText597(),
        this.tcpServer.GetPendingCount.ToString(),
        LanguageSettings.Localize(StringCache.CachedText598(), StringCache.CachedText599()),
        stats.ServerMessageCount.ToString(),
        LanguageSettings.Localize(StringCache.CachedText600(), StringCache.CachedText601()),
        stats.BusExceptionErrorCount.ToString(),
        LanguageSettings.Localize(StringCache.CachedText602(), StringCache.CachedText603())
      });
      color = ThemeManager.GetActivePalette().SuccessColor;
      this.StatusReported?.Invoke(
        string.Concat(new string[]
        {
          LanguageSettings.Localize(StringCache.CachedText604(), StringCache.CachedText605()),
          this.tcpServer.LocalPort.ToString(),
          StringCache.CachedText235(),
          this.tcpServer.GetPendingCount.ToString(),
          StringCache.CachedText606(),
          stats.ServerMessageCount.ToString(),
          LanguageSettings.Localize(StringCache.CachedText35(), StringCache.CachedText36())
        }),
        color);
    }
    else if (this.rtuServer is not null && this.currentLink is not null)
    {
      // The serial branch needs both the session and currentLink; without currentLink it falls
      // through to the idle text.
      var stats = this.rtuServer.State.Counters;
      text = string.Concat(new string[]
      {
        this.currentLink.BuildConnectionString(),
        LanguageSettings.Localize(StringCache.CachedText607(), StringCache.CachedText608()),
        stats.BusMessageCount.ToString(),
        StringCache.CachedText597(),
        stats.ServerMessageCount.ToString(),
        LanguageSettings.Localize(StringCache.CachedText600(), StringCache.CachedText601()),
        (stats.ServerMessageCount - stats.ServerNoResponseCount).ToString(),
        LanguageSettings.Localize(StringCache.CachedText609(), StringCache.CachedText610()),
        stats.BusExceptionErrorCount.ToString(),
        LanguageSettings.Localize(StringCache.CachedText611(), StringCache.CachedText612())
      });
      color = ThemeManager.GetActivePalette().SuccessColor;
      this.StatusReported?.Invoke(
        string.Concat(new string[]
        {
          LanguageSettings.Localize(StringCache.CachedText613(), StringCache.CachedText614()),
          this.currentLink.BuildConnectionString(),
          StringCache.CachedText235(),
          stats.ServerMessageCount.ToString(),
          LanguageSettings.Localize(StringCache.CachedText35(), StringCache.CachedText36())
        }),
        color);
    }
    else
    {
      text = LanguageSettings.Localize(StringCache.CachedText615(), StringCache.CachedText616());
      color = ThemeManager.GetActivePalette().TextMuted;
      this.StatusReported?.Invoke(
        LanguageSettings.Localize(StringCache.CachedText357(), StringCache.CachedText358()),
        color);
    }

    // Assigning only on change avoids relaying out the auto-sized label four times a second.
    if (this.statusLabel.Text != text)
    {
      this.statusLabel.Text = text;
    }
  }

  /// <summary>선택한 영역·주소·행 수의 현재 값을 표에 반영한다. 값이 같고 최근 변경이 없으면 그대로 둔다.</summary>
  private void RefreshTable()
  {
    int start = (int)this.addressBox.Value;
    // Rows are trimmed at the end of the area, for example start 9950 with 100 rows reads only 50.
    int count = Math.Min(
      (int)this.rowsBox.Value,
      RegisterCount - start);
    LORRIMEX.RModbusArea area = this.SelectedArea;
    if (ControlFactory.IsBitArea(area))
    {
      bool[] values = new bool[count];
      for (int i = 0; i < count; i++)
      {
        values[i] = area == LORRIMEX.RModbusArea.Coils
          ? this.dataStore.ReadCoil(start + i)
          : this.dataStore.ReadDiscreteInput(start + i);
      }

      // The grid is reloaded when it holds no bits, shows another area or start, holds different
      // values, or when any address changed in the last 2.2 s, so the change highlights keep
      // updating until they expire.
      if (this.grid.Bits() == null || this.grid.Area != area || this.grid.BaseAddress != start || !this.grid.Bits().AsSpan()
          .SequenceEqual(values) || this.HasRecentChanges())
      {
        this.grid.LoadBits(
          area,
          start,
          values);
        return;
      }
    }
    else
    {
      // Word areas are read as one block; anything other than holding registers is read from the
      // input registers.
      ushort[] array = area == LORRIMEX.RModbusArea.HoldingRegister
        ? this.dataStore.ReadHoldingRegisters(
          start,
          count)
        : this.dataStore.ReadInputRegisters(
          start,
          count);
      if (this.grid.Words() == null || this.grid.Area != area || this.grid.BaseAddress != start || !this.grid.Words().AsSpan()
          .SequenceEqual(array) || this.HasRecentChanges())
      {
        this.grid.LoadWords(
          area,
          start,
          array);
      }
    }
  }

  /// <summary>최근 2.2초 안에 바뀐 값이 있는지 확인한다. 기록이 5000개를 넘으면 비운다.</summary>
  private bool HasRecentChanges()
  {
    // Converts the Stopwatch timestamp to milliseconds, the same unit OnRegisterChanged stores.
    long ticks = System.Diagnostics.Stopwatch.GetTimestamp() * 1000 / System.Diagnostics.Stopwatch.Frequency;
    foreach (long changedAt in this.lastChanged.Values)
    {
      // Example: a change stored at 1000 ms, checked at 3100 ms, gives 2100 < 2200, so the method
      // returns true.
      if (ticks - changedAt < 2200L)
      {
        return true;
      }
    }

    // Pruning happens only when no entry is recent, so a busy store can grow past 5000 entries
    // until the changes pause.
    if (this.lastChanged.Count > 5000)
    {
      this.lastChanged.Clear();
    }

    return false;
  }

  /// <summary>값 변경 알림. 바뀐 주소마다 시각을 기록하고 변경 범위를 로그에 남긴다.</summary>
  private void OnRegisterChanged(
    LORRIMEX.RModbusArea area,
    ushort addr,
    int rows)
  {
    long ticks = System.Diagnostics.Stopwatch.GetTimestamp() * 1000 / System.Diagnostics.Stopwatch.Frequency;
    for (int i = 0; i < rows; i++)
    {
      // Each address in the written range gets the same timestamp, under the area it was written
      // to.
      this.lastChanged[(area, addr + i)] = ticks;
    }

    // Example: addr 10 with rows 3 logs "10" followed by the separator and "12"; a single row logs
    // only "10".
    string text = rows == 1
      ? addr.ToString()
      : addr.ToString() + StringCache.CachedText617() + (addr + rows - 1)
      .ToString();
    this.registerPanel.ValueBox.LogWarning(
      LanguageSettings.Localize(StringCache.CachedText618(), StringCache.CachedText619()) +
        ControlFactory.AreaLabel(area)
      .ToLowerInvariant() + StringCache.CachedText433() + text);
  }

  /// <summary>표에서 편집한 값을 저장소에 쓴다.</summary>
  private void OnWriteValue(
    int index,
    string text)
  {
    // The edited row index is turned into an absolute address by adding the grid's base address.
    int num = this.grid.BaseAddress + index;
    try
    {
      if (ControlFactory.IsBitArea(this.grid.Area))
      {
        this.SetBit(
          this.grid.Area,
          num,
          ValueConverter.ParseBool(text));
      }
      else
      {
        // A formatted value can take several registers, depending on the grid's current format and
        // word order.
        ushort[] values = ValueConverter.ParseValue(
          text,
          this.grid.ValueFormat,
          this.grid.WordOrder);
        // Example: a two-word value at 9999 needs 10001 > 10000, so nothing is written and the
        // error is logged by the catch below.
        if (num + values.Length > RegisterCount)
        {
          throw new FormatException(
            LanguageSettings.Localize(StringCache.CachedText620(), StringCache.CachedText621()));
        }

        if (this.grid.Area == LORRIMEX.RModbusArea.HoldingRegister)
        {
          this.dataStore.WriteHoldingRegisters(
            num,
            values);
        }
        else
        {
          this.dataStore.WriteInputRegisters(
            num,
            values);
        }
      }

      // Refreshes at once instead of waiting for the next timer tick.
      this.RefreshTable();
    }
    catch (Exception ex)
    {
      this.registerPanel.ValueBox.LogTrace(
        string.Concat(
          LanguageSettings.Localize(StringCache.CachedText622(), StringCache.CachedText623()),
          ex.Message));
    }
  }

  /// <summary>비트로 표시 중인 행을 누르면 참거짓을 뒤집는다. 비트 표가 아닐 때는 아무 동작도 하지 않는다.</summary>
  private void OnToggleBit(
    int index)
  {
    // Bits() is null while a word area is shown, so activating a row there does nothing.
    if (this.grid.Bits() == null)
    {
      return;
    }

    this.SetBit(
      this.grid.Area,
      this.grid.BaseAddress + index,
      !this.grid.Bits()[index]);
    this.RefreshTable();
  }

  /// <summary>코일 또는 이산 입력 하나를 쓴다.</summary>
  private void SetBit(
    LORRIMEX.RModbusArea area,
    int address,
    bool value)
  {
    if (area == LORRIMEX.RModbusArea.Coils)
    {
      this.dataStore.WriteCoil(
        address,
        value);
      return;
    }

    this.dataStore.WriteDiscreteInput(
      address,
      value);
  }

  /// <summary>모든 비트와 레지스터를 0으로 되돌린다.</summary>
  private void ResetValues()
  {
    // Bits are cleared one address at a time; registers are cleared with one zero-filled array per
    // area.
    for (int i = 0; i < RegisterCount; i++)
    {
      this.dataStore.WriteCoil(
        i,
        false);
      this.dataStore.WriteDiscreteInput(
        i,
        false);
    }

    this.dataStore.WriteHoldingRegisters(
      0,
      new ushort[RegisterCount]);
    this.dataStore.WriteInputRegisters(
      0,
      new ushort[RegisterCount]);
    this.RefreshTable();
    this.registerPanel.ValueBox.LogInfo(
      LanguageSettings.Localize(StringCache.CachedText624(), StringCache.CachedText625()));
  }

  /// <summary>카운터, 사인·코사인 값과 이동하는 비트를 입력 영역에 쓴다.</summary>
  private void SimulateStep()
  {
    this.simulationTick++;
    // The sine and cosine argument is num / 4, which is tick / 8 radians, so one full period takes
    // about 50 ticks.
    double num = this.simulationTick * 0.5;
    this.dataStore.WriteInputRegister(
      0,
      (ushort)this.simulationTick);
    // Example: tick 40 gives 1000; tick 41 gives 1025 % 1001 = 24, so this register ramps from 0
    // up to 1000 and wraps.
    this.dataStore.WriteInputRegister(
      1,
      (ushort)(this.simulationTick * 25 % 1001));
    // The simulated floats use the word order currently selected for the table, so they read back
    // correctly in the grid.
    WordOrder wordOrder = (WordOrder)Math.Max(
      0,
      this.wordOrderBox.SelectedIndex);
    this.dataStore.WriteInputRegisters(
      2,
      ValueConverter.ParseValue(
        Math.Sin(num / 4.0)
          .ToString(CultureInfo.InvariantCulture),
        ValueFormat.Float32,
        wordOrder));
    // The Float64 value starts at register 4, right after the two registers the Float32 value uses
    // at 2 and 3.
    this.dataStore.WriteInputRegisters(
      4,
      ValueConverter.ParseValue(
        Math.Cos(num / 4.0)
          .ToString(StringCache.CachedText626(), CultureInfo.InvariantCulture),
        ValueFormat.Float64,
        wordOrder));
    // A single true bit walks across discrete inputs 0 to 7; for example tick 10 gives 10 % 8 = 2,
    // so only input 2 is set.
    for (int i = 0; i < 8; i++)
    {
      this.dataStore.WriteDiscreteInput(
        i,
        i == this.simulationTick % 8);
    }
  }

  /// <summary>로그와 패킷을 보여 주는 패널.</summary>
  public RegisterPanel LogPanel() => this.registerPanel;

  /// <summary>자원 해제.</summary>
  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      this.refreshTimer.Dispose();
      this.simulationTimer.Dispose();
      // Unlike DisconnectAsync, servers are disposed synchronously here.
      this.tcpServer?.Dispose();
      this.rtuServer?.Dispose();
    }

    base.Dispose(disposing);
  }

  /// <summary>시작·정지 버튼.</summary>
  private async void OnStartStopClick(
    object? sender,
    EventArgs e)
  {
    await this.ToggleServerAsync();
  }

  /// <summary>초기화 버튼.</summary>
  private void OnResetClick(
    object? sender,
    EventArgs e)
  {
    this.ResetValues();
  }

  /// <summary>시뮬레이션 체크박스가 바뀔 때 0.5초 타이머를 켜거나 끈다.</summary>
  private void OnSimulateCheckedChanged(
    object? sender,
    EventArgs e)
  {
    this.simulationTimer.Enabled = this.simulateBox.Checked;
  }

  /// <summary>0.5초마다 시뮬레이션 값을 쓴다.</summary>
  private void OnSimulateTick(
    object? sender,
    EventArgs e)
  {
    this.SimulateStep();
  }

  /// <summary>영역·주소·행 수가 바뀌면 표를 다시 채운다.</summary>
  private void OnSelectionChanged(
    object? sender,
    EventArgs e)
  {
    this.RefreshTable();
  }

  /// <summary>값 형식 변경을 표에 반영한다.</summary>
  private void OnTableFormatChanged(
    object? sender,
    EventArgs e)
  {
    // Only the display changes; the stored registers are not touched.
    this.grid.ValueFormat = (ValueFormat)Math.Max(
      0,
      this.formatBox.SelectedIndex);
    this.grid.RefreshCells();
  }

  /// <summary>워드 순서 변경을 표에 반영한다.</summary>
  private void OnTableOrderChanged(
    object? sender,
    EventArgs e)
  {
    this.grid.WordOrder = (WordOrder)Math.Max(
      0,
      this.wordOrderBox.SelectedIndex);
    this.grid.RefreshCells();
  }

  /// <summary>주소의 마지막 변경 시각을 돌려준다. 기록이 없으면 null.</summary>
  private long? OnReadLastUpdated(
    int address)
  {
    long changedAt;
    // The lookup key uses the area the grid currently shows.
    return !this.lastChanged.TryGetValue(
      (this.grid.Area, address),
      out changedAt)
      ? default(long?)
      : new long?(changedAt);
  }

  /// <summary>0.25초마다 표와 상태 라벨을 갱신한다.</summary>
  private void OnRefreshTick(
    object? sender,
    EventArgs e)
  {
    // Reloads the grid only when RefreshTable finds something to change, then updates the status
    // text and counters.
    this.RefreshTable();
    this.UpdateConnectionText();
  }

  /// <summary>TCP 서버가 주고받은 패킷을 패널에 남긴다.</summary>
  private void OnTcpPacket(
    string client,
    bool sent,
    byte[] data)
  {
    // The third argument is false here and true in OnSerialFrame, which separates TCP from serial
    // frames; client identifies the connection.
    this.registerPanel.UpdateValues(
      sent,
      data,
      false,
      false,
      client);
  }

  /// <summary>클라이언트 접속을 로그에 남긴다.</summary>
  private void OnClientConnected(
    EndPoint? remote)
  {
    LogView log = this.registerPanel.ValueBox;
    string prefix = LanguageSettings.Localize(StringCache.CachedText627(), StringCache.CachedText628());
    // A null endpoint leaves only the prefix in the log line.
    log.LogInfo(prefix + remote?.ToString());
  }

  /// <summary>클라이언트 접속 종료를 로그에 남긴다.</summary>
  private void OnClientDisconnected(
    EndPoint? remote)
  {
    LogView log = this.registerPanel.ValueBox;
    string prefix = LanguageSettings.Localize(StringCache.CachedText629(), StringCache.CachedText630());
    log.LogInfo(prefix + remote?.ToString());
  }

  /// <summary>시리얼로 주고받은 프레임을 패널에 남긴다.</summary>
  private void OnSerialFrame(
    bool sent,
    byte[] data)
  {
    // Serial frames come from one link, so a fixed string is passed where TCP packets pass the
    // client name.
    this.registerPanel.UpdateValues(
      sent,
      data,
      true,
      false,
      StringCache.CachedText0());
  }
}

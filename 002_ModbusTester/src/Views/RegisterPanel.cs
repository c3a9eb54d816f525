/*
 * Shows raw sent and received bytes in two interchangeable views: a text log in ValueBox and a
 * list built from LogBuffer. UpdateValues feeds each packet to both, so switching with SetView
 * loses nothing. The toolbar switches views, pauses the text log, clears the visible view and
 * copies the text log.
 */
using System;
using System.Windows.Forms;
using App;
using App.Logging;

namespace ModbusTester.Views;

/// <summary>送受信の生パケットを、テキスト表示と一覧表示を切り替えて見せるパネル。</summary>
public sealed class RegisterPanel : Panel
{
    private readonly LogListPanel listPanel;
    public readonly LogView ValueBox = new LogView{ Dock = DockStyle.Fill };
    public readonly TlsRecordMonitor LogBuffer = new();

    /// <summary>
    /// The text button starts as Primary and the list panel starts hidden, matching SetView(false).
    /// </summary>
    private readonly PrimaryButton textViewButton = new(LanguageSettings.Localize("", ""), StopBits2.Primary){ Width = 96 };
    private readonly PrimaryButton listViewButton = new(LanguageSettings.Localize("", ""), StopBits2.Secondary){ Width = 96 };
    private readonly PrimaryButton pauseButton = new(LanguageSettings.Localize("", ""), StopBits2.Secondary){ Width = 76 };
    private readonly PrimaryButton clearButton = new(LanguageSettings.Localize("", ""), StopBits2.Secondary){ Width = 76 };
    private readonly PrimaryButton copyButton = new(LanguageSettings.Localize("", ""), StopBits2.Secondary){ Width = 76 };

    public RegisterPanel(string prefix)
    {
        Dock = DockStyle.Fill;
        ValueBox.Prefix = prefix;
        // The list panel reads from LogBuffer, so clearing the list means resetting that buffer.
        listPanel = new LogListPanel(LogBuffer){ Dock = DockStyle.Fill, Visible = false };

        var panel = new RoundedPanel { Dock = DockStyle.Fill };
        panel.Controls.Add(ValueBox);
        panel.Controls.Add(listPanel);

        var toolbar = new FieldFlowPanel(StringCache.atb());
        toolbar.AddControl(textViewButton, 4);
        toolbar.AddControl(listViewButton, 4);
        var row = toolbar;
        var spacer = new Panel();
        spacer.Width = 12;
        spacer.Height = 1;
        // A 12-pixel spacer separates the view buttons from the action buttons.
        row.AddControl(spacer, 4);
        toolbar.AddControl(pauseButton, 4);
        toolbar.AddControl(clearButton, 4);
        toolbar.AddControl(copyButton, 4);

        textViewButton.Click += OnTextViewClick;
        listViewButton.Click += OnListViewClick;
        pauseButton.Click += OnPauseClick;
        clearButton.Click += OnClearClick;
        copyButton.Click += OnCopyClick;

        Controls.Add(panel);
        Controls.Add(toolbar);
    }

    public void SetView(bool showList)
    {
        listPanel.Visible = showList;
        ValueBox.Visible = !showList;
        listViewButton.Variant = showList ? StopBits2.Primary : StopBits2.Secondary;
        textViewButton.Variant = showList ? StopBits2.Secondary : StopBits2.Primary;
        // Pause and copy act only on the text log, so they are hidden while the list is shown.
        pauseButton.Visible = !showList;
        copyButton.Visible = !showList;
    }

    public void UpdateValues(bool outgoing, byte[] data, bool highlight, bool keepDirection, string note = "")
    {
        LogBuffer.ProcessRecord(outgoing, data);
        // The fourth argument is outgoing when keepDirection is true and its inverse otherwise: an
        // outgoing packet with keepDirection false passes false.
        ValueBox.LogBytes(outgoing, data, highlight, keepDirection ? outgoing : !outgoing, note);
    }

    private void OnTextViewClick(object? sender, EventArgs e) => SetView(false);
    private void OnListViewClick(object? sender, EventArgs e) => SetView(true);

    private void OnPauseClick(object? sender, EventArgs e)
    {
        ValueBox.Paused = !ValueBox.Paused;
        pauseButton.Text = ValueBox.Paused ? LanguageSettings.Localize("", "") : LanguageSettings.Localize("", "");
        pauseButton.Variant = ValueBox.Paused ? StopBits2.Warning : StopBits2.Secondary;
    }

    private void OnClearClick(object? sender, EventArgs e)
    {
        // Only the visible view is cleared, so the hidden one keeps its content.
        if (listPanel.Visible) LogBuffer.Reset();
        else ValueBox.Items.Clear();
    }

    private void OnCopyClick(object? sender, EventArgs e)
    {
        string text = ValueBox.GetText(true);
        // Empty text is not copied, which leaves the clipboard unchanged.
        if (text.Length > 0) Clipboard.SetText(text);
    }
}

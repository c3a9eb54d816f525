/*
 * Holds the settings for one connection and turns them into a display string and a client object.
 * Kind picks the branch in both. RtuSerial uses the serial fields and builds a SerialPortStream.
 * Tcp and any other kind use Host and Port and build a TcpStream with the given timeout.
 */
using System.IO.Ports;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using ModbusTester.Views;
using LORRIMEX;
using Clients;
using Toolkit;

namespace ModbusTester;

/// <summary>接続1回ぶんの設定。</summary>
public sealed class LinkSettings
{
    public LinkKind Kind { get; set; } = LinkKind.Tcp;
    public string Host { get; set; } = "127.0.0.1";
    public int Port { get; set; } = 502;
    public string Com { get; set; } = "COM1";
    public int Baud { get; set; } = 19200;
    public Parity Parity { get; set; } = Parity.Even;
    public int DataBits { get; set; } = 8;
    public StopBits StopBits { get; set; } = StopBits.One;

    /// <summary>
    /// The serial form keeps only the first letter of the Parity name, so the defaults give "COM1
    /// 19200 8E".
    /// </summary>
    public string BuildConnectionString() => Kind switch
    {
        LinkKind.Tcp => $" {Host}:{Port}",
        LinkKind.RtuSerial => $" {Com} {Baud} {DataBits}{Parity.ToString()[0]}{(StopBits == StopBits.Two ? "" : "")}",
        _ => $"{LanguageSettings.Localize("", "")} {Host}:{Port}"
    };

    /// <summary>このリンクを通じて操作する子機へのアダプタを作る。</summary>
    public IConnection CreateClient(int timeoutMs) => Kind switch
    {
        LinkKind.RtuSerial => new SerialPortStream(Com, Baud, Parity, DataBits, StopBits),
        _ => new TcpStream(Host, Port, timeoutMs)
    };
}

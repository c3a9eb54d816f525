using System.Linq;
using System.Windows.Forms;
using App;
using Clients;
using LORRIMEX;
using ModbusTester;
using ModbusTester.Views;
using Tests.Modbus;
using Framing = Toolkit.Framing;
using Xunit;

namespace Tests.ModbusTesterApp
{
    [Collection("ModbusTester UI")]
    public class SlavePageTests
    {
        private static AppSettings Tcp(int port, RModbusArea area = RModbusArea.Holding) => new AppSettings
        {
            SlaveLink = new LinkSettings { Kind = LinkKind.Tcp, Port = port },
            SlaveArea = area,
            SlaveRows = 20
        };

        private static AppSettings Rtu(LinkKind kind, string com, int port, byte unit) => new AppSettings
        {
            SlaveLink = new LinkSettings { Kind = kind, Com = com, Host = "127.0.0.1", Port = port, Baud = 19200 },
            SlaveUnit = unit,
            SlaveArea = RModbusArea.Holding,
            SlaveRows = 20
        };

        [Fact]
        public void TcpServerServesTheGridAndShowsTheMastersWrites() => UiThread.Run(() =>
        {
            int port = global::Tests.Transport.LocalPeer.FreePort();
            using (var host = new SlavePageHost(Tcp(port)))
            {
                host.StartServer();
                using (var master = new TcpMaster("127.0.0.1", port) { Timeout = 3000 })
                {
                    Assert.True(master.Connect());
                    host.Edit(2, "4660");
                    Assert.Equal(new ushort[] { 0, 0, 4660 }, master.ReadHoldingRegisters(1, 0, 3));

                    master.WriteSingleRegister(1, 5, 0x0BCD);
                    host.Wait(() => host.Grid.Words()[5] == 0x0BCD, "the write in the grid");
                    host.Wait(() => host.Page.LogPanel().ValueBox.GetText(false).Contains(ModbusFrameFormatter.GetFunctionName(6)), "the write in the frame log");
                    // The relay's flag means "sent": the request it received is logged as RX and read as a request.
                    string received = host.Page.LogPanel().ValueBox.GetText(false).Split('\n').First(l => l.Contains(StringCache.CachedText823()) && l.Contains(ModbusFrameFormatter.GetFunctionName(3)));
                    Assert.Contains(LanguageSettings.Localize(StringCache.bbx(), StringCache.bby()) + "0" + StringCache.bbz() + "3", received);

                    // The status line: one client, two requests.
                    string counts = StringCache.CachedText235() + "1" + StringCache.CachedText606() + "2";
                    host.Wait(() => host.Status.Contains(counts), "the counts in the status: " + host.Status);
                }
            }
        });

        [Fact]
        public void RtuSlaveOnAPtyAnswersTheMaster() => UiThread.Run(() =>
        {
            using (SocatLink link = SocatLink.PtyPair(out string masterSide, out string slaveSide))
            {
                SlavePageHost host = link.Own(new SlavePageHost(Rtu(LinkKind.RtuSerial, slaveSide, 502, 7)));
                host.StartServer();
                RtuMaster master = link.Own(new RtuMaster(new SerialPortStream(masterSide, 19200)) { Timeout = 2000 });
                host.Edit(1, "513");
                Assert.Equal(513, master.ReadHoldingRegisters(7, 1, 1)[0]);
                master.WriteSingleRegister(7, 4, 99);
                host.Wait(() => host.Grid.Words()[4] == 99, "the write in the grid");
            }
        });

        [Fact]
        public void RtuOverTcpSlaveAnswersTheMaster() => UiThread.Run(() =>
        {
            using (var link = new SocatLink("TCP-LISTEN:0,bind=127.0.0.1", "TCP-LISTEN:0,bind=127.0.0.1"))
            {
                // socat opens its second listener (the slave's side) once the master is connected.
                int masterPort = int.Parse(link.WaitFor(@"listening on .*:(\d+)$", 1)[0]);
                RtuMaster master = link.Own(new RtuMaster(new TcpStream("127.0.0.1", masterPort)) { Timeout = 2000 });
                int slavePort = int.Parse(link.WaitFor(@"listening on .*:(\d+)$", 2)[1]);
                SlavePageHost host = link.Own(new SlavePageHost(Rtu(LinkKind.RtuTcp, "", slavePort, 3)));
                host.StartServer();
                link.WaitFor(@"(starting data transfer loop)", 1);

                master.WriteMultipleRegisters(3, 6, new ushort[] { 0x0102, 0xFFFF });
                host.Wait(() => host.Grid.Words()[7] == 0xFFFF, "the write in the grid");
                Assert.Equal(new ushort[] { 0x0102, 0xFFFF }, master.ReadHoldingRegisters(3, 6, 2));
            }
        });

        [Fact]
        public void SimulationChangesTheInputs() => UiThread.Run(() =>
        {
            AppSettings settings = Tcp(502, RModbusArea.Input);
            settings.SlaveSimulate = true;
            using (var host = new SlavePageHost(settings))
            {
                host.Wait(() => host.Grid.Words()[0] >= 2 && host.Grid.Words()[1] > 0, "two simulation steps in the inputs");
            }
        });

        [Fact]
        public void ResetZeroesWhatTheMasterWrote() => UiThread.Run(() =>
        {
            int port = global::Tests.Transport.LocalPeer.FreePort();
            using (var host = new SlavePageHost(Tcp(port)))
            {
                host.StartServer();
                using (var master = new TcpMaster("127.0.0.1", port) { Timeout = 3000 })
                {
                    Assert.True(master.Connect());
                    master.WriteMultipleRegisters(1, 0, new ushort[] { 5, 6 });
                    master.WriteSingleCoil(1, 3, true);
                    host.Click(StringCache.CachedText575(), StringCache.CachedText576());
                    Assert.Equal(new ushort[] { 0, 0 }, master.ReadHoldingRegisters(1, 0, 2));
                    Assert.False(master.ReadCoils(1, 3, 1)[0]);
                }
            }
        });

        [Fact]
        public void EditingAValueInEachFormatWritesItsWords() => UiThread.Run(() =>
        {
            ushort[] sample = { 0x4049, 0x0FDB, 0x1234, 0x5678 };
            using (var host = new SlavePageHost(Tcp(502)))
            {
                ComboBox formats = host.Find<ComboBox>(c => c.Items.Contains(ValueConverter.FormatName(ValueFormat.Float32)));
                foreach (ValueFormat format in ValueConverter.ValueFormats)
                {
                    formats.SelectedIndex = (int)format;
                    ushort[] words = format == ValueFormat.Ascii ? new ushort[] { 0x4142 } : sample.Take(ValueConverter.RegisterCount(format)).ToArray();
                    host.Edit(0, ValueConverter.FormatValue(words, format, WordOrder.ABCD));
                    Assert.Equal(words, host.Grid.Words().Take(words.Length).ToArray());
                    host.Edit(0, "0");
                }
            }
        });

        [Fact]
        public void DiagnosticsListShowsADamagedFrame() => UiThread.Run(() =>
        {
            using (SocatLink link = SocatLink.PtyPair(out string masterSide, out string slaveSide))
            {
                SlavePageHost host = link.Own(new SlavePageHost(Rtu(LinkKind.RtuSerial, slaveSide, 502, 1)));
                host.StartServer();
                SerialPortStream line = link.Own(new SerialPortStream(masterSide, 19200));
                byte[] frame = { 1, 3, 0, 0, 0, 1, 0, 0 };
                Framing.AppendCrc(frame, 6);
                frame[7] ^= 0x01;
                line.Write(frame, 0, frame.Length);

                host.Page.LogPanel().SetView(true);
                ListBox list = host.Find<LogListPanel>(p => true).Controls.OfType<ListBox>().First();
                host.Wait(() => list.Items.Cast<LogEntry>().Any(e => e.Key == StringCache.CachedText96() && e.Level == Parity2.Critical), "the CRC entry in the diagnostics list");
            }
        });
    }
}

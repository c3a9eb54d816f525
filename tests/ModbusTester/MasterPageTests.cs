using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App;
using Clients;
using ModbusTester;
using ModbusTester.Views;
using Tests.Modbus;
using Toolkit;
using Xunit;

namespace Tests.ModbusTesterApp
{
    /// <summary>
    /// The master page as MainForm makes it (new, then ApplySettings), on a shown form with a
    /// WinForms synchronisation context, driven through its own buttons.
    /// </summary>
    internal sealed class MasterPageHost : IDisposable
    {
        private readonly SynchronizationContext previous = SynchronizationContext.Current;
        private readonly Form form = new Form { Size = new System.Drawing.Size(1440, 920) };
        public readonly RtuPanel Page = new RtuPanel();
        public string Status = "";

        public MasterPageHost(AppSettings settings)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Page.AddStatusReported((text, color) => Status = text);
            Page.ApplySettings(settings);
            form.Controls.Add(Page);
            form.Show();
        }

        public RegisterGrid Grid => All(form).OfType<RegisterGrid>().First();

        public static AppSettings Settings(LinkKind kind, int port) => new AppSettings
        {
            MasterLink = new LinkSettings { Kind = kind, Host = IPAddress.Loopback.ToString(), Port = port },
            MasterTimeout = 300
        };

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent) => MainFormHost.All(parent);

        public void Click(string primary, string alternate) =>
            All(form).OfType<PrimaryButton>().First(b => b.Text == LanguageSettings.Localize(primary, alternate)).PerformClick();

        /// <summary>Pumps the form's messages until done holds.</summary>
        public void Wait(Func<bool> done, string what, int timeoutMs = 5000) => MainFormHost.Wait(done, what, timeoutMs);

        public void Dispose()
        {
            Page.Disconnect();
            form.Dispose();
            SynchronizationContext.SetSynchronizationContext(previous);
        }
    }

    [Collection("ModbusTester UI")]
    public class MasterPageTests
    {
        [Fact]
        public void PollingFollowsTheRegistersOfATcpSlave() => UiThread.Run(() =>
        {
            var store = new DataStore(100, 100, 100, 100);
            store.WriteHoldingRegisters(4, new ushort[] { 11, 22, 33 });
            using (var relay = new PacketRelay(store, 0))
            {
                relay.Start();
                AppSettings settings = MasterPageHost.Settings(LinkKind.Tcp, relay.LocalPort);
                settings.MasterFunction = 2;
                settings.MasterAddress = 4;
                settings.MasterCount = 3;
                settings.MasterPollMs = 100;
                using (var host = new MasterPageHost(settings))
                {
                    host.Click(StringCache.GetString761(), StringCache.GetString780());
                    host.Wait(() => host.Grid.Words()?.SequenceEqual(new ushort[] { 11, 22, 33 }) == true, "the slave's registers in the grid");
                    Assert.Equal(4, host.Grid.BaseAddress);
                    store.WriteHoldingRegister(5, 99);
                    host.Wait(() => host.Grid.Words()?[1] == 99, "the changed register in the grid");
                    Assert.Contains(LanguageSettings.Localize(StringCache.GetString766(), StringCache.GetString767()), host.Status);
                }
            }
        });

        [Fact]
        public void WritesOfRegistersAndCoilsReachTheSlave() => UiThread.Run(() =>
        {
            var store = new DataStore(100, 100, 100, 100);
            using (var relay = new PacketRelay(store, 0))
            {
                relay.Start();
                AppSettings settings = MasterPageHost.Settings(LinkKind.Tcp, relay.LocalPort);
                settings.MasterWriteFunction = 16;
                settings.MasterWriteAddress = 10;
                settings.MasterWriteValues = "7, 8";
                using (var host = new MasterPageHost(settings))
                {
                    host.Click(StringCache.GetString755(), StringCache.GetString758());
                    host.Wait(() => store.ReadHoldingRegisters(10, 2).SequenceEqual(new ushort[] { 7, 8 }), "the registers written");
                    host.Wait(() => host.Status.EndsWith(StringCache.CachedText261()), "the write's outcome in the status");

                    // A number typed into the address box, twice in a row, reaches the write.
                    var addressBox = (NumericUpDown)typeof(RtuPanel).GetField("writeAddressBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.Page);
                    foreach (int typed in new[] { 30, 40 })
                    {
                        addressBox.Controls.OfType<TextBox>().First().Text = typed.ToString();
                        host.Status = "";
                        host.Click(StringCache.GetString755(), StringCache.GetString758());
                        host.Wait(() => host.Status.EndsWith(StringCache.CachedText261()), "the write's outcome in the status");
                        Assert.Equal(new ushort[] { 7, 8 }, store.ReadHoldingRegisters(typed, 2));
                    }

                    settings.MasterWriteFunction = 5;
                    settings.MasterWriteAddress = 3;
                    settings.MasterWriteValues = "1";
                    host.Page.ApplySettings(settings);
                    host.Click(StringCache.GetString755(), StringCache.GetString758());
                    host.Wait(() => store.ReadCoil(3), "the coil written");
                }
            }
        });

        [Fact]
        public void AnRtuSlaveWithAnotherUnitIdTimesOutInStatusAndDiagnostics() => UiThread.Run(() =>
        {
            using (var link = new SocatLink("TCP-LISTEN:0,bind=127.0.0.1", "TCP-LISTEN:0,bind=127.0.0.1"))
            {
                // socat opens its second listener (the slave's side) once the master is connected.
                int masterPort = int.Parse(link.WaitFor(@"listening on .*:(\d+)$", 1)[0]);
                MasterPageHost host = link.Own(new MasterPageHost(MasterPageHost.Settings(LinkKind.RtuTcp, masterPort)));
                host.Click(StringCache.CachedText900(), StringCache.CachedText901());
                host.Wait(() => host.Page.HasActiveLink(), "the master to open its link");
                int slavePort = int.Parse(link.WaitFor(@"listening on .*:(\d+)$", 2)[1]);
                link.Own(new ServerSession(new TcpStream("127.0.0.1", slavePort), new DataStore(100, 100, 100, 100), 5)).Start();
                link.WaitFor(@"(starting data transfer loop)", 1);

                host.Click(StringCache.GetString779(), StringCache.GetString759());
                host.Wait(() => host.Status.Contains(LanguageSettings.Localize(StringCache.GetString777(), StringCache.GetString778())), "the timeout in the status");
                Assert.Contains(host.Page.LogPanel().LogBuffer.Snapshot(), e => e.Key == StringCache.CachedText28());
                Assert.Null(host.Grid.Words());
            }
        });
    }
}

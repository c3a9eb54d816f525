using Clients;
using Toolkit;
using Transport;
using Xunit;

namespace Tests.Modbus
{
    public class RtuOverTcpTests
    {
        [Fact]
        public void RtuMasterOnTcpStreamReachesServerSessionThroughSocat()
        {
            using (var link = new SocatLink("TCP-LISTEN:0,bind=127.0.0.1", "TCP-LISTEN:0,bind=127.0.0.1"))
            {
                // socat opens its second listener only once the first has a client.
                int masterPort = int.Parse(link.WaitFor(@"listening on .*:(\d+)$", 1)[0]);
                var store = new DataStore(100, 100, 100, 100);
                using (var master = new RtuMaster(new TcpStream("127.0.0.1", masterPort)) { Timeout = 2000 })
                {
                    int slavePort = int.Parse(link.WaitFor(@"listening on .*:(\d+)$", 2)[1]);
                    using (var slave = new ServerSession(new TcpStream("127.0.0.1", slavePort), store, 5))
                    {
                        slave.Start();
                        link.WaitFor(@"(starting data transfer loop)", 1);

                        master.WriteMultipleRegisters(5, 3, new ushort[] { 0x0102, 0xFFFF });
                        Assert.Equal(new ushort[] { 0x0102, 0xFFFF }, master.ReadHoldingRegisters(5, 3, 2));
                        Assert.Equal(2, slave.State.Counters.ServerMessageCount);
                    }
                }
            }
        }
    }
}

using System;
using Clients;
using LORRIMEX;
using Toolkit;
using Transport;
using Xunit;

namespace Tests.Modbus
{
    public class TcpMasterRelayTests : IDisposable
    {
        private readonly DataStore store = new DataStore(100, 100, 100, 100);
        private readonly PacketRelay relay;
        private readonly TcpMaster master;

        public TcpMasterRelayTests()
        {
            relay = new PacketRelay(store, 0);
            relay.Start();
            master = new TcpMaster("127.0.0.1", relay.LocalPort) { Timeout = 3000 };
            Assert.True(master.Connect());
        }

        public void Dispose()
        {
            master.Dispose();
            relay.Dispose();
        }

        [Fact]
        public void MasterReadsAndWritesTheStoreThroughTheRelay()
        {
            store.WriteHoldingRegisters(10, new ushort[] { 1, 2, 0xBEEF });
            Assert.Equal(new ushort[] { 1, 2, 0xBEEF }, master.ReadHoldingRegisters(1, 10, 3));

            RModbusArea writtenArea = RModbusArea.Coils;
            int writtenCount = 0;
            store.AreaWritten += (area, start, count) => { writtenArea = area; writtenCount = count; };
            master.WriteSingleRegister(1, 20, 0x1234);
            master.WriteMultipleRegisters(1, 30, new ushort[] { 5, 6 });
            Assert.Equal(0x1234, store.ReadHoldingRegister(20));
            Assert.Equal(new ushort[] { 5, 6 }, store.ReadHoldingRegisters(30, 2));
            Assert.Equal(RModbusArea.HoldingRegisters, writtenArea);
            Assert.Equal(2, writtenCount);

            master.WriteSingleCoil(1, 9, true);
            Assert.True(store.ReadCoil(9));
            bool[] coils = master.ReadCoils(1, 0, 10);
            Assert.Equal(new bool[] { false, false, false, false, false, false, false, false, false, true }, coils);
        }

        [Fact]
        public void IllegalAddressAndForeignUnitIdComeBackAsDeviceExceptions()
        {
            DeviceException outside = Assert.Throws<DeviceException>(() => master.ReadHoldingRegisters(1, 98, 5));
            Assert.Equal(ExceptionCode.IllegalDataAddress, outside.ExceptionCode);
            Assert.Equal(FunctionCode.ReadHoldingRegisters, outside.FunctionCode);

            relay.Enabled = false;
            relay.Mode = 1;
            DeviceException foreign = Assert.Throws<DeviceException>(() => master.ReadHoldingRegisters(2, 0, 1));
            Assert.Equal(ExceptionCode.GatewayTargetNoResponse, foreign.ExceptionCode);
            Assert.Equal(1, relay.Session.Counters.ServerNoResponseCount);
            Assert.Single(master.ReadHoldingRegisters(1, 0, 1));
        }

        [Fact]
        public void DiagnosticsEchoCountAndRejectAsTheRulesSay()
        {
            Assert.Equal(new ushort[] { 0xA5A5, 7 }, master.RunDiagnostics(1, ConfigOption.ReturnQueryData, new ushort[] { 0xA5A5, 7 }));
            master.ReadCoils(1, 0, 1);
            // Two frames so far, each counted as bus and server message; this request is the third.
            Assert.Equal(3, master.ReadDiagnosticValue(1, ConfigOption.ReturnBusMessageCount));
            master.ClearCounters(1);
            Assert.Equal(1, master.ReadDiagnosticValue(1, ConfigOption.ReturnServerMessageCount));

            DeviceException restart = Assert.Throws<DeviceException>(() => master.RunDiagnostics(1, ConfigOption.RestartCommunications, new ushort[] { 0x1234 }));
            Assert.Equal(ExceptionCode.IllegalDataValue, restart.ExceptionCode);
            DeviceException unknown = Assert.Throws<DeviceException>(() => master.RunDiagnostics(1, (ConfigOption)5, new ushort[1]));
            Assert.Equal(ExceptionCode.IllegalFunction, unknown.ExceptionCode);
        }

        [Fact]
        public void DeviceIdentificationReturnsTheBasicObjectsAndRefusesAnUnknownOne()
        {
            DeviceInfo info = master.ReadDeviceIdentification(1);
            Assert.Equal(relay.Session.DeviceInfo.VendorName, info.VendorName);
            Assert.Equal(relay.Session.DeviceInfo.ProductCode, info.ProductCode);
            Assert.Equal(relay.Session.DeviceInfo.MajorMinorRevision, info.MajorMinorRevision);
            Assert.Equal(0x81, info.ConformityLevel);

            DeviceException missing = Assert.Throws<DeviceException>(() => master.ReadDeviceObject(1, 0x80));
            Assert.Equal(ExceptionCode.IllegalDataAddress, missing.ExceptionCode);
            Assert.Equal(FunctionCode.ReadDeviceIdentification, missing.FunctionCode);
        }

        [Fact]
        public void MaskWriteAndReadWriteCombineWithTheStoredValues()
        {
            store.WriteHoldingRegister(4, 0x12);
            master.MaskWriteRegister(1, 4, 0xF2, 0x25);
            Assert.Equal(0x17, store.ReadHoldingRegister(4));

            // The write lands before the read, so the overlapping register reads back new.
            store.WriteHoldingRegisters(40, new ushort[] { 1, 2, 3 });
            Assert.Equal(new ushort[] { 1, 9, 8 }, master.ReadWriteMultipleRegisters(1, 40, 3, 41, new ushort[] { 9, 8 }));
            DeviceException outside = Assert.Throws<DeviceException>(() => master.ReadWriteMultipleRegisters(1, 0, 1, 99, new ushort[] { 1, 2 }));
            Assert.Equal(ExceptionCode.IllegalDataAddress, outside.ExceptionCode);
        }
    }
}

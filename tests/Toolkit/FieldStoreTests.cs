using App.Text;
using Toolkit;
using Xunit;

namespace Tests.Toolkit
{
    public class FieldStoreTests
    {
        [Fact]
        public void TicksKeepStoreAndModuleInStepAndAFailedExchangeShowsInTheState()
        {
            const int unit = 9071;
            ModuleGateway gateway = ModuleGateway.Instance();
            gateway.SetValue(unit, 10, 1234);
            gateway.SetValue(unit, 11, 0);

            RemoteSession records = new RemoteSession();
            FieldStore store = new FieldStore(records);
            for (int field = 10; field <= 11; field++)
            {
                int index = field - 10;
                records.SetValueWithKey(index, StringTable.GetCachedString954(), store.SourceKey);
                records.SetValueWithKey(index, StringTable.GetCachedString955(), unit.ToString());
                records.SetValueWithKey(index, StringTable.GetCachedString956(), field.ToString());
                records.SetValueWithKey(index, StringTable.GetCachedString957(), StringTable.GetCachedString952());
                records.SetValueWithKey(index, StringTable.GetCachedString958(), "0.5");
                records.SetValueWithKey(index, StringTable.GetCachedString959(), "0");
            }

            store.Refresh(100);
            Assert.Equal(ChannelMonitor.ScanOn, store.Entries[unit].State);
            store.Refresh(100);
            Assert.Equal(617, records.GetNumber(0));

            gateway.SetValue(unit, 10, 100);
            store.Refresh(100);
            store.Refresh(100);
            Assert.Equal(50, records.GetNumber(0));

            store.UpdateCompact(unit, 11, 555);
            store.Refresh(100);
            Assert.Equal(555, gateway.GetValue(unit, 11));

            gateway.SetOnline(unit, false);
            store.Refresh(100);
            Assert.Equal(ChannelMonitor.ScanOff, store.Entries[unit].State);
        }
    }
}

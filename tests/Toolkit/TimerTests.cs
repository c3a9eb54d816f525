using System;
using System.Threading;
using Toolkit;
using Xunit;

namespace Tests.Toolkit
{
    public class TimerTests
    {
        [Fact]
        public void NamedTimerFiresItsHandlerAndMeasuresElapsedTime()
        {
            string name = "timer_" + Guid.NewGuid().ToString("N");
            int fired = 0;
            TimerRegistry.AddTimer(name, 200);
            TimerRegistry.SetElapsedHandler(name, () => fired++);
            TimerRegistry.StartTimer(name);

            TimerRegistry.UpdateAll();
            Assert.Equal(0, fired);
            Thread.Sleep(300);
            TimerRegistry.UpdateAll();

            Assert.Equal(1, fired);
            Assert.True(TimerRegistry.IsRunning(name));
            Assert.InRange(TimerRegistry.GetMilliseconds(name), 295, 5000);
            TimerRegistry.StopTimer(name);
            Assert.False(TimerRegistry.IsRunning(name));
            // A stopped timer keeps the time it had at the stop.
            int atStop = TimerRegistry.GetMilliseconds(name);
            Thread.Sleep(50);
            Assert.Equal(atStop, TimerRegistry.GetMilliseconds(name));
        }
    }
}

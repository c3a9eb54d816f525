/*
 * Raises an event at a fixed period in microseconds from a dedicated high-priority thread that
 * busy-waits on a Stopwatch. The period and a lateness limit live in fields read through
 * Interlocked, so either can be changed while the timer runs. Start spawns the thread, and Run
 * sets each target as a running sum of the period. Elapsed receives a TimerEventArgs only for
 * ticks that are late by less than the limit. Stopping is cooperative, through stopRequested.
 */
using System;
using System.Diagnostics;
using System.Threading;
using App.Text;

namespace Toolkit
{
	public class HighResStopwatch : Stopwatch
	{
		/// <summary>
		/// With a Frequency of 10,000,000 each stopwatch tick is 0.1 microseconds.
		/// </summary>
		private readonly double microsPerTick = 1e6 / (double)Stopwatch.Frequency;

		public HighResStopwatch()
		{
			if (!IsHighResolution)
			{
				throw new Exception(StringTable.GetCachedString1003());
			}
		}

		public long ElapsedMicros()
		{
			return (long)((double)base.ElapsedTicks * microsPerTick);
		}
	}

	/// <summary>
	/// Ticks() carries the stopwatch time in microseconds at firing, and Interval() how far past
	/// the previous target that round began.
	/// </summary>
	public class TimerEventArgs : EventArgs
	{

		private int sequence;
        private long ticks;
        private long lateness;
        private long interval;

        public int Sequence()
		{
			return sequence;
		}

		private void SetSequence(int value)
		{
			sequence = value;
		}

		public long Ticks()
		{
			return ticks;
		}

		private void SetTicks(long value)
		{
			ticks = value;
		}

		public long Lateness()
		{
			return lateness;
		}

		private void SetLateness(long value)
		{
			lateness = value;
		}

		public long Interval()
		{
			return interval;
		}

		private void SetInterval(long value)
		{
			interval = value;
		}

		public TimerEventArgs(int sequence, long ticks, long lateness, long interval)
		{
			SetSequence(sequence);
			SetTicks(ticks);
			SetLateness(lateness);
			SetInterval(interval);
		}
	}

	public class PrecisionTimer
	{
        public delegate void TickHandler(object sender, TimerEventArgs e);
        private Thread timerThread;
        /// <summary>
        /// Ticks this many microseconds late or later are skipped; WriteInterval maps 0 or less to
        /// long.MaxValue so that none are skipped.
        /// </summary>
        private long maxLateness = long.MaxValue;
        private long tickInterval;
        private bool stopRequested = true;

        public event TickHandler Elapsed;

        public PrecisionTimer()
		{
		}

		public PrecisionTimer(long delayMicroSec)
		{
			this.WriteTicks(delayMicroSec);
		}

		public long ReadTicks()
		{
			return Interlocked.Read(ref tickInterval);
		}

		public void WriteTicks(long value)
		{
			Interlocked.Exchange(ref tickInterval, value);
		}

		public long ReadInterval()
		{
			return Interlocked.Read(ref maxLateness);
		}

		public void WriteInterval(long value)
		{
			long limit = value;
			if (value <= 0L)
			{
				limit = long.MaxValue;
			}
			Interlocked.Exchange(ref maxLateness, limit);
		}

		public void SetRunning(bool value)
		{
			if (value)
			{
				Start();
			}
			else
			{
				Stop();
			}
		}

		public bool IsRunning()
		{
			return timerThread != null && timerThread.IsAlive;
		}

		public void Start()
		{
			// A thread still finishing after a stop request is joined first, so two loops never
			// run at once; a period of 0 or less starts nothing.
			if (IsRunning() && stopRequested)
			{
				this.WaitForStop(-1);
			}
			if (!IsRunning() && this.ReadTicks() > 0L)
			{
				stopRequested = false;
				ThreadStart threadDelegate = new ThreadStart(ThreadProc);
				timerThread  = new Thread(threadDelegate);
                // The new thread is a foreground thread, so it keeps the process alive until the
                // timer is stopped.
                timerThread.Priority = ThreadPriority.Highest;
				timerThread.Start();
			}
		}

		public void Stop()
		{
			stopRequested = true;
		}

		public void ResetTicks()
		{
			this.WaitForStop(-1);
		}

		public bool WaitForStop(int millisecondsTimeout)
		{
			stopRequested = true;
			if (!IsRunning())
			{
				return true;
			}
			// From inside an Elapsed handler the thread cannot join itself, so this returns true
			// after only requesting the stop.
			if (timerThread.ManagedThreadId == Thread.CurrentThread.ManagedThreadId)
			{
				return true;
			}
			return timerThread.Join(millisecondsTimeout);
		}

		public void RequestStop()
		{
			stopRequested = true;
		}

		private void Run(ref long INTERVAL, ref long THRESHOLD, ref bool STOP)
		{
			int sequence = 0;
			long nextTarget = 0L;
			HighResStopwatch stopwatch = new HighResStopwatch();
			stopwatch.Start();
			while (!STOP)
			{
				// Measured before the target advances, so it is how far past the previous target
				// this round began, which includes the last handler's run time.
				long sinceTarget = stopwatch.ElapsedMicros() - nextTarget;
				long interval = Interlocked.Read(ref INTERVAL);
				long threshold = Interlocked.Read(ref THRESHOLD);
				// Targets are absolute multiples of the period, so handler time causes no drift.
				// Example with period 10000 and limit 2000: if the tick at 10000 runs until 25000,
				// the 20000 target is 5000 late and gets skipped, though sequence still counts it.
				nextTarget += interval;
				sequence++;
				long now;
				while ((now = stopwatch.ElapsedMicros()) < nextTarget)
				{
					// Busy-waiting keeps this thread on a CPU for the whole wait.
					Thread.SpinWait(10);
				}
				long lateness = now - nextTarget;
				if (lateness < threshold)
				{
					TimerEventArgs eventArgs = new TimerEventArgs(sequence, now, lateness, sinceTarget);
					Elapsed?.Invoke(this, eventArgs);
				}
			}
			stopwatch.Stop();
		}

		public static void RunDemo()
		{
			PrecisionTimer timer = new PrecisionTimer();
			timer.Elapsed += new TickHandler(OnDemoTick);
			// 10000 microseconds gives a tick every 10 ms during the 20-second sleep.
			timer.WriteTicks(10000L);
			timer.SetRunning(true);
			Thread.Sleep(20000);
			timer.SetRunning(false);
		}

		private static void OnDemoTick(object sender, TimerEventArgs e)
		{
			string format = StringTable.GetCachedString1004();
			Console.WriteLine(string.Format(format, e.Sequence(), e.Ticks(), e.Lateness(), e.Interval()));
		}

		private void ThreadProc()
		{
			this.Run(ref tickInterval, ref maxLateness, ref stopRequested);
		}
	}
}

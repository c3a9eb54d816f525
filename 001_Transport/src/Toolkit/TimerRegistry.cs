using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using App.Text;

namespace Toolkit
{

	/// <summary>
	/// Static registry of named timers, shared by callers and by the worker thread. Adding a
	/// timer and the worker's snapshot of the timers are locked. Times are DateTime.UtcNow ticks, in 100 ns units.
	/// </summary>
	public class TimerRegistry
	{
		private const int UpdateIntervalMilliseconds = 10;
		/// <summary>
		/// 一時停止する。
		///
		/// <para>μs単位で指定できる。</para>
		/// </summary>
		/// <param name="μs"></param>
		public static void BusyWait(long μs)
		{
			// [ストップウォッチ生成, 計測開始]
			Stopwatch stopwatch = Stopwatch.StartNew();
			// [μs(指定値)をStopwatch.Frequencyに統一]
			long unit = μs * Stopwatch.Frequency / 1000000L;
			// [while ( ストップウォッチが指定μsに到達するまでループ )]
			do
			{
			}
			while (stopwatch.ElapsedTicks < unit);// µs
		}

		private static bool workerRunning = false;

		/// <summary>
		/// Keys are timer names. Add throws on a duplicate name, and each update pass visits the
		/// timers in key order.
		/// </summary>
		private static SortedList<string, TimerEntry> timers = new SortedList<string, TimerEntry>();

		/// <summary>
		/// 全てのタイマーを更新する。
		/// </summary>
		public static void UpdateAll()
		{
			// [unixtime変数生成, 現在時刻のTicks(100ナノ秒単位)を格納]
			long unixtime = DateTime.UtcNow.Ticks;
			// [タイマーコレクションから1タイマー 順繰り抽出]
			foreach (var timer in timers.Values)
			{
				// All timers in one pass share a single timestamp, so they compare against the
				// same "now".
				timer.Update(unixtime);
			}
		}
		/// <summary>
		/// 全てのタイマーを自動更新する設定にする。
		/// </summary>
		public static void StartWorker()
		{
			// Set before the thread starts so that its loop does not exit at once. Calling this
			// twice starts two threads.
			workerRunning = true;
			// [スレッド開始, 最優先]
			new Thread(delegate()
			{
				while (workerRunning)
				{
					// One pass about every 10 ms. Handlers run on this highest-priority thread, so
					// a slow handler delays every other timer.
					Thread.Sleep(10);
					// [unixtime変数生成, 現在時刻のTicks(100ナノ秒単位)を格納]
					long unixtime = DateTime.UtcNow.Ticks;
					List<TimerEntry> snapshot;
					lock (timers)
					{
						snapshot = new List<TimerEntry>(timers.Values);
					}
					// [タイマーコレクションから1タイマー 順繰り抽出]
					foreach (var timer in snapshot)
					{
						timer.Update(unixtime);
					}
				}
				// Logged once, after StopWorker has ended the loop.
				Logger.LogMessage(StringTable.CachedText1642());
			}){ Priority = ThreadPriority.Highest }.Start();
		}
		/// <summary>
		/// 全てのタイマーを自動更新する設定を解除する。
		/// </summary>
		public static void StopWorker()
		{
			// Does not wait for the thread. The pass in progress still finishes.
			workerRunning = false;
		}
		/// <summary>
		/// タイマーのコールバックメソッドを設定する。
		/// </summary>
		/// <param name="name"></param>
		/// <param name="callback"></param>
		public static void SetElapsedHandler(string name, ElapsedHandler callback)
		{
			// [if ( 指定したタイマー名がコレクションに存在する ) then [指定したタイマー名キーの値]にコールバックを設定]
			if (timers.ContainsKey(name))
			{
				// An unknown name is ignored silently. Passing null removes the callback.
				timers[name].Handler = callback;
			}
		}
		/// <summary>
		/// タイマーを作る。
		/// </summary>
		/// <param name="name"></param>
		/// <param name="period_1000ms"></param>
		public static void AddTimer(string name, int period_1000ms)
		{
			// The period is in milliseconds. Add throws if the name already exists.
			lock (timers)
			{
				timers.Add(name, new TimerEntry(name, period_1000ms));
			}
		}
		/// <summary>
		/// コールバックを持たないタイマーを作る。
		/// </summary>
		/// <param name="name"></param>
		public static void AddManualTimer(string name)
		{
			// The interval is -1, so Update never fires a handler. Only the elapsed and lap
			// readings apply.
			lock (timers)
			{
				timers.Add(name, new TimerEntry(name));
			}
		}
		/// <summary>
		/// 秒のタイムカウントを出力する。
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static int GetSeconds(string name)
		{
			// [if ( 指定したタイマー名がコレクションに存在する ) then
			if (timers.ContainsKey(name))
			{
				// [変数「timer」に[指定したタイマー名キーの値]を格納]
				TimerEntry timer = timers[name];
				// Counted from the last start up to now, whatever the running state is.
				return timer.GetElapsedSeconds();
			}
			// -1 marks an unknown name, as in the other getters.
			return -1;
		}
		/// <summary>
		/// ミリ秒のタイムカウントを出力する。
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static int GetMilliseconds(string name)
		{
			// [if ( 指定したタイマー名がコレクションに存在する ) then
			if (timers.ContainsKey(name))
			{
				// [変数「timer」に[指定したタイマー名キーの値]を格納]
				TimerEntry timer = timers[name];
				return timer.GetElapsedMilliseconds();
			}
			return -1;
		}
		/// <summary>
		/// 前回の呼び出しからの経過ミリ秒を出力する。
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static int GetDeltaMilliseconds(string name)
		{
			// [if ( 指定したタイマー名がコレクションに存在する ) then
			if (timers.ContainsKey(name))
			{
				// [変数「timer」に[指定したタイマー名キーの値]を格納]
				TimerEntry timer = timers[name];
				// Each call moves the lap baseline, so reading the value also resets it.
				return timer.TakeLap();
			}
			return -1;
		}
		/// <summary>
		/// スタート。もしくはリスタート。
		/// </summary>
		/// <param name="name"></param>
		public static void StartTimer(string name)
		{
			// [if ( 指定したタイマー名がコレクションに存在する ) then
			if (timers.ContainsKey(name))
			{
				// [タイマー本体:ミリ秒計測開始]
				timers[name].Start3(DateTime.UtcNow.Ticks);
			}
		}
		/// <summary>
		/// ストップ。
		/// </summary>
		/// <param name="name"></param>
		public static void StopTimer(string name)
		{
			// [if ( 指定したタイマー名がコレクションに存在する ) then
			if (timers.ContainsKey(name))
			{
				// [タイマー本体:ミリ秒計測停止]
				timers[name].Stop(DateTime.UtcNow.Ticks);
			}
		}
		/// <summary>
		/// 計測状態なら、trueを返す。
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static bool IsRunning(string name)
		{
			// [if ( 指定したタイマー名がコレクションに存在する && コレクション上のタイマーが計測状態になっている ) then
			if (timers.ContainsKey(name) && timers[name].State > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Invoked on whichever thread calls Update: the worker, or the caller of UpdateAll.
		/// </summary>
		public delegate void ElapsedHandler();

		private class TimerEntry
		{
			public string Name;

			public long LastCheck = 0L;

			public long NextFireTicks = 0L;

			public long StartTicks = 0L;

			public long StoppedTicks = 0L;

			/// <summary>
			/// 0停止,1計測中
			/// </summary>
			public int State = 0;

			/// <summary>
			/// -1 marks a manual timer with no period.
			/// </summary>
			public long IntervalTicks = -1L;

			public ElapsedHandler? Handler = null;

			public TimerEntry(string name, int period_1000ms)
			{
				Name = name;
				// Milliseconds to 100 ns ticks, computed in long. For example, 1000 gives
				// 10,000,000 ticks, which is 1 s.
				IntervalTicks = period_1000ms * 10000L;
			}

			public TimerEntry(string name)
			{
				Name = name;
				IntervalTicks = -1L;
			}

			/// <summary>
			/// タイマーの実行更新。
			/// </summary>
			/// <param name="unixtime"></param>
			public void Update(long unixtime)
			{
				// [if ( タイマー本体が計測状態 && 周期が設定されている && unixtimeが周期になった)
				if (State == 1 && IntervalTicks > -1L && unixtime > NextFireTicks)
				{
					// 次の周期に向けた+値
					NextFireTicks += IntervalTicks;
					// The next time is advanced from the previous schedule, not from now. This
					// keeps the phase fixed, and missed periods catch up at one firing per pass.
					if (this.Handler != null)
					{
						// [コールバックメソッド実行]
						this.Handler();
					}
				}
			}

			/// <summary>
			/// ミリ秒計測開始
			/// </summary>
			/// <param name="unixtime"></param>
			public void Start3(long unixtime)
			{
				// A manual timer leaves NextFireTicks untouched.
				if (IntervalTicks > -1L)
				{
					// 次の周期。
					NextFireTicks = unixtime + IntervalTicks;
				}
				// スタート時間。
				StartTicks = unixtime;
				// Restarting also resets the lap baseline used by TakeLap.
				LastCheck = unixtime;
				// 計測状態。
				State = 1;
			}

			/// <summary>
			/// ミリ秒計測停止
			/// </summary>
			/// <param name="unixtime"></param>
			public void Stop(long unixtime)
			{
				// ストップ時間
				StoppedTicks = unixtime;
				// 停止状態。
				State = 0;
			}

			/// <summary>
			/// 指定のタイマーのミリ秒のタイムカウントを出力する。
			/// </summary>
			/// <returns></returns>
			public int GetElapsedMilliseconds()
			{
				// A stopped timer counts up to its stop time.
				long endTicks = State == 1 ? DateTime.UtcNow.Ticks : StoppedTicks;
				// ミリ秒単位に変換して出力
				return (int)((endTicks - StartTicks) / 10000L);
			}

			/// <summary>
			/// 指定のタイマーのミリ秒のタイムカウントを出力する。　秒単位に変換して出力
			/// </summary>
			/// <returns></returns>
			public int GetElapsedSeconds()
			{
				// Integer division truncates, so 1999 ms gives 1.
				return GetElapsedMilliseconds() / 1000;
			}

			/// <summary>
			/// 指定のタイマーの前回からの経過ミリ秒を出力する。
			/// </summary>
			/// <returns></returns>
			public int TakeLap()
			{
				// [変数「curr_unixtime」に 0001年1月1日00:00:00 からの経過100ナノ秒数(UTC)を格納]
				long curr_unixtime = DateTime.UtcNow.Ticks;
				// [変数「result」に[比較する2つの時間の差]を10000(1ミリ秒分のTicks)で割って格納]
				long result = (curr_unixtime - LastCheck) / 10000L;
				// [比較した時間値保存]
				LastCheck = curr_unixtime;
				// [戻り値に[変数「result」をintに変換した値]を返す]
				return (int)result;
			}
		}
	}

}

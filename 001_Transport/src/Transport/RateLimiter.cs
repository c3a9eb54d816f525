using System;
using System.Collections.Generic;
using App.Text;
using Toolkit;

namespace Transport
{
	/// <summary>
	///  Tracks failed login attempts and temporarily blocks aggressive sources.
	/// </summary>
	public sealed class RateLimiter
	{
		/// <summary>
		/// One record per key. Addresses and user names are kept in separate tables and counted
		/// independently.
		/// </summary>
		private sealed class RateEntry
		{
			public int FailureCount;

			public DateTime WindowStart;

			public DateTime LockedUntil;
		}

		/// <summary>
		/// OrdinalIgnoreCase, so "Alice" and "alice" share one entry.
		/// </summary>
		private readonly Dictionary<string, RateEntry> addressEntries = new Dictionary<string, RateEntry>(StringComparer.OrdinalIgnoreCase);

		private readonly Dictionary<string, RateEntry> userEntries = new Dictionary<string, RateEntry>(StringComparer.OrdinalIgnoreCase);

		private readonly object syncRoot = new object();

		private DateTime lastCleanup = DateTime.MinValue;

		private int userMaxFailures = 20;
		private int ipMaxFailures = 8;

		private TimeSpan failureWindow = TimeSpan.FromMinutes(15.0);

		private TimeSpan lockoutDuration = TimeSpan.FromMinutes(15.0);

		/// <summary>
		///  Maximum failures allowed per remote address within the failure window.
		/// </summary>
		public int UserMaxFailures()
		{
			return userMaxFailures;
		}

		public void UserMaxFailures(int value)
		{
			userMaxFailures = value;
		}

		/// <summary>
		///  Maximum failures tracked per username within the failure window.
		/// </summary>
		public int IpMaxFailures()
		{
			return ipMaxFailures;
		}

		public void IpMaxFailures(int value)
		{
			ipMaxFailures = value;
		}

		/// <summary>
		///  Failure sliding window.
		/// </summary>
		public TimeSpan FailureWindow()
		{
			return failureWindow;
		}

		public void FailureWindow(TimeSpan value)
		{
			failureWindow = value;
		}

		/// <summary>
		///  Duration of a temporary block.
		/// </summary>
		public TimeSpan LockoutDuration()
		{
			return lockoutDuration;
		}

		public void LockoutDuration(TimeSpan value)
		{
			lockoutDuration = value;
		}

		/// <summary>
		///  Returns whether the remote address or (optional) username is blocked, and the number
		///  of seconds until it is unlocked. Zero means the attempt is allowed.
		/// </summary>
		public bool IsLockedOut(string? address, string? userName, out int secondsRemaining)
		{
			secondsRemaining = 0;
			DateTime now = DateTime.Now;
			lock (syncRoot)
			{
				// Stale entries are swept at most once a minute, as part of the lockout checks and
				// under the same lock.
				CleanupIfDue(now);
				int addressSeconds = GetRemainingSeconds(addressEntries, address, now);
				int userSeconds = GetRemainingSeconds(userEntries, userName, now);
				// The longer of the two remaining lockouts wins. For example, address 30 s and
				// user 120 s gives 120.
				secondsRemaining = addressSeconds;
				if (userSeconds > secondsRemaining)
				{
					secondsRemaining = userSeconds;
				}
			}
			return secondsRemaining > 0;
		}

		/// <summary>
		///  Records a failed login attempt for the remote address and optional username.
		/// </summary>
		public void RecordFailure(string? address, string? userName)
		{
			DateTime now = DateTime.Now;
			lock (syncRoot)
			{
				// Null or empty keys are skipped, so a failure without a user name counts only
				// against the address.
				RegisterFailure(addressEntries, address, UserMaxFailures(), now);
				RegisterFailure(userEntries, userName, IpMaxFailures(), now);
			}
		}

		/// <summary>
		///  Clears the username-specific block state after a successful login.
		/// </summary>
		public void ResetIpFailures(string? address, string? userName)
		{
			lock (syncRoot)
			{
				if (userName != null)
				{
					userEntries.Remove(userName);
				}
			}
		}

		/// <summary>
		///  Removes all tracked state for the given key.
		/// </summary>
		public void ResetFailures(string? key)
		{
			lock (syncRoot)
			{
				addressEntries.Remove(key);
				userEntries.Remove(key);
			}
		}

		/// <summary>
		/// Returns lines describing the currently blocked sources, for diagnostics.
		/// </summary>
		public List<string> GetLockedKeys()
		{
			List<string> lines = new List<string>();
			DateTime now = DateTime.Now;
			lock (syncRoot)
			{
				foreach (var item in addressEntries)
				{
					if (item.Value.LockedUntil > now)
					{
						lines.Add(StringTable.GetString383() + item.Key);
					}
				}
				foreach (var item2 in userEntries)
				{
					if (item2.Value.LockedUntil > now)
					{
						lines.Add(StringTable.GetString384() + item2.Key);
					}
				}
				// The lines are built under the lock, and the list returned is the caller's own.
				return lines;
			}
		}

		private static int GetRemainingSeconds(Dictionary<string, RateEntry> entries, string? key, DateTime now)
		{
			int seconds;
			if (key == null)
			{
				seconds = 0;
			}
			else if (key.Length == 0)
			{
				seconds = 0;
			}
			else
			{
				if (!entries.TryGetValue(key, out var entry))
				{
					seconds = 0;
				}
				else if (entry.LockedUntil <= now)
				{
					seconds = 0;
				}
				else
				{
					// Rounded up, so 0.2 s left reports 1 rather than 0. A 0 would make
					// IsLockedOut report the attempt as allowed.
					seconds = (int)Math.Ceiling((entry.LockedUntil - now).TotalSeconds);
				}
			}
			return seconds;
		}

		private void RegisterFailure(Dictionary<string, RateEntry> entries, string? key, int limit, DateTime now)
		{
			if (key == null)
			{
				return;
			}
			if (key.Length == 0)
			{
				return;
			}
			RateEntry entry;
			if (!entries.TryGetValue(key, out entry))
			{
				entry = new RateEntry();
				entry.WindowStart = now;
				entry.LockedUntil = DateTime.MinValue;
				entries[key] = entry;
			}
			// The window is fixed from its first failure, not sliding. With 15 minutes, failures
			// at 0 and 16 minutes leave a count of 1.
			if (now - entry.WindowStart > FailureWindow())
			{
				entry.FailureCount = 0;
				entry.WindowStart = now;
			}
			entry.FailureCount++;
			if (entry.FailureCount >= limit)
			{
				entry.LockedUntil = now + LockoutDuration();
				// On lock, the count restarts and the window start moves to the end of the
				// lockout. Failures during the lockout therefore build a fresh count that can
				// re-lock and extend it.
				entry.FailureCount = 0;
				entry.WindowStart = now + LockoutDuration();
				Logger.LogMessage(StringTable.GetString385() + key + StringTable.GetString386() + ((int)LockoutDuration().TotalMinutes).ToString() + StringTable.GetString387());
			}
		}

		private void CleanupIfDue(DateTime now)
		{
			if (now - lastCleanup < TimeSpan.FromMinutes(1.0))
			{
				return;
			}
			lastCleanup = now;
			RemoveStale(addressEntries, now);
			RemoveStale(userEntries, now);
		}

		private void RemoveStale(Dictionary<string, RateEntry> entries, DateTime now)
		{
			List<string> staleKeys = new List<string>();
			foreach (var item in entries)
			{
				// An entry is removed only when it is neither locked nor inside its failure
				// window.
				if (item.Value.LockedUntil <= now && now - item.Value.WindowStart > FailureWindow())
				{
					staleKeys.Add(item.Key);
				}
			}
			// Removed in a second pass because a Dictionary cannot be changed while it is being
			// enumerated.
			for (int index = 0; index < staleKeys.Count; index++)
			{
				entries.Remove(staleKeys[index]);
			}
		}
	}
}

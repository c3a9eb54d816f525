using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using App.Text;
using Toolkit;

namespace Transport
{
	/// <summary>
	///  Thread-safe in-memory registry for bearer tokens.
	///  Tokens are random, server-generated and expiring.
	/// </summary>
	public sealed class TokenStore
	{
		/// <summary>
		/// Ordinal comparison: token values must match exactly, including case.
		/// </summary>
		private readonly Dictionary<string, AuthToken> tokens = new Dictionary<string, AuthToken>(StringComparer.Ordinal);

		private readonly object syncRoot = new object();

		private TimeSpan idleTimeout = TimeSpan.FromHours(1);

		private bool slidingExpiration = true;

		private TimeSpan absoluteTimeout = TimeSpan.FromHours(12);

		private int maxTokens = 500;

		private int tokenByteLength = 32;

		/// <summary>
		///  The base idle timeout applied when creating or refreshing a token.
		/// </summary>
		public TimeSpan IdleTimeout()
		{
			return idleTimeout;
		}

		public void IdleTimeout(TimeSpan value)
		{
			// Non-positive values are ignored and the previous timeout is kept.
			if (value > TimeSpan.Zero)
			{
				idleTimeout = value;
			}
		}

		/// <summary>
		///  When true, each successful lookup extends the token's idle timeout.
		/// </summary>
		public bool SlidingExpiration()
		{
			return slidingExpiration;
		}

		public void SlidingExpiration(bool value)
		{
			slidingExpiration = value;
		}

		/// <summary>
		///  Maximum lifetime from token creation, independent of idle refreshes.
		/// </summary>
		public TimeSpan AbsoluteTimeout()
		{
			return absoluteTimeout;
		}

		public void AbsoluteTimeout(TimeSpan value)
		{
			absoluteTimeout = value;
		}

		/// <summary>
		///  The maximum number of live tokens retained in memory.
		/// </summary>
		public int MaxTokens()
		{
			return maxTokens;
		}

		public void MaxTokens(int value)
		{
			if (value > 0)
			{
				maxTokens = value;
			}
		}

		/// <summary>
		///  The number of random bytes used to generate each token.
		/// </summary>
		public int TokenByteLength()
		{
			return tokenByteLength;
		}

		public void TokenByteLength(int value)
		{
			tokenByteLength = value;
		}

		/// <summary>
		///  Creates a new token for the subject with the given permissions.
		/// </summary>
		public AuthToken? Issue(string? subject, int flags, string? scope, string? origin)
		{
			DateTime now = DateTime.Now;
			lock (syncRoot)
			{
				// Expired tokens are purged first, so they do not count against MaxTokens.
				RemoveExpired(now);
				if (tokens.Count >= MaxTokens())
				{
					Logger.LogLine(StringTable.GetString393() + MaxTokens().ToString() + StringTable.GetString394() + subject + StringTable.GetString395());
					// At capacity, no live token is evicted; the caller gets null and must handle
					// it.
					return null;
				}
				string value = GenerateToken();
				AuthToken token = new AuthToken();
				token.Value(value);
				token.Subject(subject);
				token.Flags(flags);
				token.Scope(scope);
				token.Origin(origin);
				token.Created(now);
				token.LastAccessed(now);
				// Not capped at the absolute expiry here; IsValidAt checks both limits.
				token.IdleExpiresAt(now.Add(IdleTimeout()));
				token.AbsoluteExpiresAt(now.Add(AbsoluteTimeout()));
				tokens[token.Value()] = token;
				return token;
			}
		}

		/// <summary>
		///  Attempts to resolve a bearer token and refresh its expiration if configured.
		/// </summary>
		public AuthToken? Validate(string? value)
		{
			AuthToken? result;
			if (string.IsNullOrEmpty(value))
			{
				result = null;
			}
			else
			{
				DateTime now = DateTime.Now;
				lock (syncRoot)
				{
					AuthToken token;
					if (!tokens.TryGetValue(value, out token))
					{
						result = null;
					}
					else if (!token.IsValidAt(now))
					{
						// An expired token is removed on lookup, so a later lookup simply misses.
						tokens.Remove(value);
						result = null;
					}
					else
					{
						token.LastAccessed(now);
						if (SlidingExpiration())
						{
							// The idle expiry moves to now plus IdleTimeout, capped at the
							// absolute expiry. With 1 h idle and 12 h absolute, a token used every
							// 50 minutes lives exactly 12 h.
							DateTime idleExpiry = now.Add(IdleTimeout());
							if (idleExpiry > token.AbsoluteExpiresAt())
							{
								idleExpiry = token.AbsoluteExpiresAt();
							}
							token.IdleExpiresAt(idleExpiry);
						}
						result = token;
					}
				}
			}
			return result;
		}

		/// <summary>
		///  Resolves a bearer token from the request header, falling back to the named setting.
		/// </summary>
		public AuthToken? ResolveFromRequest(ClientSession session, string fallbackName)
		{
			string value = ReadTokenFromRequest(session);
			// A token in the header wins. The setting is read only when the header gives nothing.
			if (value.Length == 0 && fallbackName.Length > 0)
			{
				value = session.FindSetting(fallbackName);
			}
			return Validate(value);
		}

		/// <summary>
		///  Extracts the token from the request header, stripping the scheme prefix when present.
		///  Returns an empty string when the header is absent.
		/// </summary>
		public static string ReadTokenFromRequest(ClientSession session)
		{
			string header = session.Settings.GetValue(StringTable.GetString396());
			string value;
			if (header.Length == 0)
			{
				value = StringTable.LookupString2();
			}
			else if (header.StartsWith(StringTable.GetString397(), StringComparison.OrdinalIgnoreCase))
			{
				value = header.Substring(StringTable.GetString397().Length).Trim();
			}
			else
			{
				value = header.Trim();
			}
			return value;
		}

		/// <summary>
		///  Revokes one token immediately.
		/// </summary>
		public bool Revoke(string? value)
		{
			bool removed;
			if (string.IsNullOrEmpty(value))
			{
				removed = false;
			}
			else
			{
				lock (syncRoot)
				{
					removed = tokens.Remove(value);
				}
			}
			return removed;
		}

		/// <summary>
		///  Revokes every token belonging to the supplied subject.
		/// </summary>
		public int RevokeBySubject(string? subject)
		{
			lock (syncRoot)
			{
				List<string> list = new List<string>();
				foreach (KeyValuePair<string, AuthToken> current in tokens)
				{
					// Subjects are matched case-insensitively, unlike token values.
					if (string.Equals(current.Value.Subject(), subject, StringComparison.OrdinalIgnoreCase))
					{
						list.Add(current.Key);
					}
				}
				for (int index = 0; index < list.Count; index++)
				{
					tokens.Remove(list[index]);
				}
				return list.Count;
			}
		}

		/// <summary>
		///  Removes every token from the in-memory registry.
		/// </summary>
		public void RevokeAll()
		{
			lock (syncRoot)
			{
				tokens.Clear();
			}
		}

		/// <summary>
		///  The number of currently stored non-expired and dormant expired tokens.
		/// </summary>
		public int ActiveCount()
		{
			// Includes expired tokens that have not yet been purged.
			int count;
			lock (syncRoot)
			{
				count = tokens.Count;
			}
			return count;
		}

		/// <summary>
		///  Returns a snapshot of currently stored tokens.
		/// </summary>
		public List<AuthToken> ListTokens()
		{
			lock (syncRoot)
			{
				// A new list holding the same token objects, so changes to them affect the store.
				return new List<AuthToken>(tokens.Values);
			}
		}

		/// <summary>
		///  Removes all expired tokens and returns the number removed.
		/// </summary>
		public int PurgeExpired()
		{
			lock (syncRoot)
			{
				return RemoveExpired(DateTime.Now);
			}
		}

		/// <summary>
		/// Callers must already hold syncRoot. Removal happens in a second pass because the
		/// dictionary cannot change while it is being enumerated.
		/// </summary>
		private int RemoveExpired(DateTime now)
		{
			List<string> list = new List<string>();
			foreach (KeyValuePair<string, AuthToken> current in tokens)
			{
				if (!current.Value.IsValidAt(now))
				{
					list.Add(current.Key);
				}
			}
			for (int index = 0; index < list.Count; index++)
			{
				tokens.Remove(list[index]);
			}
			return list.Count;
		}

		private string GenerateToken()
		{
			byte[] bytes = new byte[TokenByteLength()];
			RandomNumberGenerator.Fill(bytes);
			// Base64url without padding. For example, 32 bytes give 44 Base64 characters ending in
			// one '=', which leaves 43.
			return Convert.ToBase64String(bytes).Replace('+', '-').Replace('/', '_').TrimEnd('=');
		}
	}
}

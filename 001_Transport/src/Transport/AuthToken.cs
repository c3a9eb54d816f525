using System;
using System.Collections.Generic;
using App.Text;

namespace Transport
{
	/// <summary>
	///  Represents one active bearer token and the permissions associated with it.
	/// </summary>
	public sealed class AuthToken
	{
		/// <summary>
		/// Mutable token state. The store hands out the stored instances themselves, so every
		/// change shows through all references.
		/// </summary>
		private int flags;

		private readonly Dictionary<string, string> claims = new Dictionary<string, string>();

		private string value = StringTable.LookupString2();

		private string subject = StringTable.LookupString2();

		private string scope = StringTable.LookupString2();

		private string origin = StringTable.LookupString2();

		private DateTime created;

		private DateTime lastAccessed;

		private DateTime idleExpiresAt;

		private DateTime absoluteExpiresAt;

		public string Value()
		{
			return value;
		}

		/// <summary>
		/// Value and the timestamps have internal setters, so only this assembly can set them.
		/// </summary>
		internal void Value(string newValue)
		{
			value = newValue;
		}

		public string Subject()
		{
			return subject;
		}

		public void Subject(string newSubject)
		{
			subject = newSubject;
		}

		public string Scope()
		{
			return scope;
		}

		public void Scope(string newScope)
		{
			scope = newScope;
		}

		/// <summary>
		///  Permission bitmask granted to this token.
		/// </summary>
		public int Flags()
		{
			return flags;
		}

		public void Flags(int newFlags)
		{
			flags = newFlags;
		}

		/// <summary>
		///  Optional origin attached during token creation.
		/// </summary>
		public string Origin()
		{
			return origin;
		}

		public void Origin(string newOrigin)
		{
			origin = newOrigin;
		}

		/// <summary>
		///  Creation timestamp.
		/// </summary>
		public DateTime Created()
		{
			return created;
		}

		internal void Created(DateTime time)
		{
			created = time;
		}

		/// <summary>
		///  Last successful access timestamp.
		/// </summary>
		public DateTime LastAccessed()
		{
			return lastAccessed;
		}

		internal void LastAccessed(DateTime time)
		{
			lastAccessed = time;
		}

		/// <summary>
		///  Sliding idle expiration timestamp.
		/// </summary>
		public DateTime IdleExpiresAt()
		{
			return idleExpiresAt;
		}

		internal void IdleExpiresAt(DateTime time)
		{
			idleExpiresAt = time;
		}

		/// <summary>
		///  Absolute expiration timestamp.
		/// </summary>
		public DateTime AbsoluteExpiresAt()
		{
			return absoluteExpiresAt;
		}

		internal void AbsoluteExpiresAt(DateTime time)
		{
			absoluteExpiresAt = time;
		}

		/// <summary>
		///  Additional custom metadata stored with the token.
		/// </summary>
		public Dictionary<string, string> Claims()
		{
			// Returns the live dictionary, not a copy. It is not covered by the store's lock.
			return claims;
		}

		/// <summary>
		///  Returns false when the token has expired.
		/// </summary>
		public bool IsValidAt(DateTime time)
		{
			bool valid;
			// Both limits are exclusive, so at exactly IdleExpiresAt the token is invalid. A token
			// whose expiry times were never set is invalid, since they default to
			// DateTime.MinValue.
			if (time >= this.IdleExpiresAt())
			{
				valid = false;
			}
			else if (time >= this.AbsoluteExpiresAt())
			{
				valid = false;
			}
			else
			{
				valid = true;
			}
			return valid;
		}

		/// <summary>
		///  Returns true when the token contains any requested permission.
		/// </summary>
		public bool HasAnyFlag(int requested)
		{
			// requested 0 always gives false here, while HasAllFlags gives true.
			return (Flags() & requested) != 0;
		}

		/// <summary>
		///  Returns true when the token contains every requested permission.
		/// </summary>
		public bool HasAllFlags(int requested)
		{
			// Example: token 0b101 with requested 0b100 gives true; with requested 0b110 it gives
			// false.
			return (Flags() & requested) == requested;
		}

		/// <summary>
		///  Returns a shortened token prefix for logging and diagnostics.
		/// </summary>
		public string ShortId()
		{
			string result;
			// Values of 8 characters or fewer are returned whole.
			if (this.Value().Length <= 8)
			{
				result = this.Value();
			}
			else
			{
				result = this.Value().Substring(0, 8);
			}
			return result;
		}
	}
}

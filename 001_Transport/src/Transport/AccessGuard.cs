using App.Text;
using Toolkit;

namespace Transport
{
	/// <summary>
	///  Token-based access guards for HTTP handlers.
	/// </summary>
	public static class AccessGuard
	{
		/// <summary>
		/// This one name is used both for the cookie written below and as the fallback setting that
		/// ResolveFromRequest reads.
		/// </summary>
		public static string CookieName = StringTable.GetString382();

		/// <summary>
		///  Writes the token cookie to the response.
		/// </summary>
		public static void WriteTokenCookie(ClientSession session, AuthToken token)
		{
			session.AddHeaderLine(CookieName, token.Value(), -1);
		}

		/// <summary>
		///  Clears the token cookie.
		/// </summary>
		public static void ClearTokenCookie(ClientSession session)
		{
			session.AddHeaderLine(CookieName, StringTable.LookupString2(), 0);
		}

		/// <summary>
		///  Attempts to read and resolve a bearer token.
		/// </summary>
		public static AuthToken? FindToken(ClientSession session, TokenStore store)
		{
			return store.ResolveFromRequest(session, CookieName);
		}

		/// <summary>
		///  Ensures that the request has a valid token.
		/// </summary>
		public static bool TryAuthenticate(ClientSession session, TokenStore store, out AuthToken? token)
		{
			// The token is read from the request header first, then from the setting named
			// CookieName.
			token = store.ResolveFromRequest(session, CookieName);
			bool result;
			if (token != null)
			{
				result = true;
			}
			else
			{
				Logger.LogMessage(StringTable.GetString368() + session.RequestPath + StringTable.GetString369() + session.ClientId);
				// On false, the 401 response has already been sent, so the caller only needs to
				// return.
				SendError(session, 401, StringTable.GetString370());
				result = false;
			}
			return result;
		}

		/// <summary>
		///  Ensures that the request has a valid token that grants the required permissions.
		/// </summary>
		public static bool TryAuthorize(ClientSession session, TokenStore store, int flags, bool requireAll, out AuthToken? token)
		{
			bool result;
			if (!TryAuthenticate(session, store, out token))
			{
				result = false;
			}
			else
			{
				// With requireAll, only HasAllFlags decides; otherwise any shared bit is enough.
				// Example: flags 0b0110 against token 0b0010 is granted for any and denied for
				// all. Flags 0 is always denied without requireAll and always granted with it.
				bool granted = token.HasAnyFlag(flags);
				if (requireAll)
				{
					granted = token.HasAllFlags(flags);
				}
				if (!granted)
				{
					Logger.LogMessage(StringTable.GetString371() + token.Subject() + StringTable.GetString372() + session.RequestPath + StringTable.GetString373() + flags.ToString() + StringTable.GetString374() + token.Flags().ToString() + StringTable.LookupString209());
					SendError(session, 403, StringTable.GetString375());
					// Nulled so a caller cannot go on with a token that lacked the permissions.
					token = null;
					result = false;
				}
				else
				{
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Sends an error response in a generic JSON envelope.
		/// </summary>
		public static void SendError(ClientSession session, int status, string message)
		{
			JsonWriter writer = new JsonWriter();
			writer.BeginObject();
			writer.WriteBoolProperty(StringTable.GetString376(), false);
			writer.WriteProperty(StringTable.GetString377(), message);
			writer.EndObject();
			session.SendStatusObject(status, StatusText(status), writer);
		}

		/// <summary>
		/// Every status other than 401, 403 and 404 gets the same text.
		/// </summary>
		private static string StatusText(int status)
		{
			string text;
			if (status == 401)
			{
				text = StringTable.GetString378();
			}
			else if (status == 403)
			{
				text = StringTable.GetString379();
			}
			else if (status == 404)
			{
				text = StringTable.GetString380();
			}
			else
			{
				text = StringTable.GetString381();
			}
			return text;
		}
	}
}

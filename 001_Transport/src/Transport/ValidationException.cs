using System;

namespace Transport
{
	/// <summary>
	/// No reply, or no complete reply, within the time allowed. ProtocolMaster retries it.
	/// </summary>
	public class ValidationException : Exception
	{
		public ValidationException(string message) : base(message)
		{
		}
	}
}

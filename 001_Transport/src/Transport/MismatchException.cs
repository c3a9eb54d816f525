using System;

namespace Transport
{
	/// <summary>
	/// A reply that is malformed or does not belong to the request. ProtocolMaster retries it.
	/// </summary>
	public class MismatchException : Exception
	{
		public MismatchException(string message) : base(message)
		{
		}
	}
}

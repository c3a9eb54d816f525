using System;

namespace Transport
{
	/// <summary>
	/// The device answered with an exception reply (function code with bit 0x80 set). It is a
	/// valid answer, so it is not retried.
	/// </summary>
	public class DeviceException : Exception
	{
		public ExceptionCode ExceptionCode { get; private set; }

		public FunctionCode FunctionCode { get; private set; }

		public DeviceException(FunctionCode functionCode, ExceptionCode exceptionCode)
			: base("Function " + ((byte)functionCode).ToString() + ": device exception " + ((byte)exceptionCode).ToString() + " (" + exceptionCode.ToString() + ")")
		{
			FunctionCode = functionCode;
			ExceptionCode = exceptionCode;
		}
	}
}

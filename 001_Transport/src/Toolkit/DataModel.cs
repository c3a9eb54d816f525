using Transport;

namespace Toolkit
{
	/// <summary>
	/// The data a slave serves. RequestProcessor turns each request into one of these calls; a
	/// result other than Success becomes the exception reply with that code.
	/// </summary>
	public interface DataModel
	{
		ExceptionCode ReadDiscreteInputs(byte unitId, ushort address, bool[] values);

		ExceptionCode ReadInputRegisters(byte unitId, ushort address, ushort[] values);

		ExceptionCode ReadCoils(byte unitId, ushort address, bool[] values);

		ExceptionCode ReadHoldingRegisters(byte unitId, ushort address, ushort[] values);

		ExceptionCode WriteCoilsAndNotify(byte unitId, ushort address, bool[] values);

		ExceptionCode WriteHoldingRegistersAndNotify(byte unitId, ushort address, ushort[] values);
	}
}

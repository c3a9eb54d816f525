/*
 * Keeps four fixed-size in-memory Modbus tables (discrete inputs, coils, holding registers and
 * input registers), each sized by a constructor argument, and gives two ways to reach them. The
 * plain Read/Write methods take int addresses for local use, and an out-of-range index throws from
 * the array access. The ExceptionCode methods serve DataModel requests from RequestProcessor; they
 * check the range first and return IllegalDataAddress instead of throwing. Every table access goes
 * through the single mod_lock. The two AndNotify writers raise AreaWritten after a copy succeeds.
 */
using System;
using LORRIMEX;
using Toolkit;
using Transport;

namespace Clients;

public class DataStore(
	int numberCoils = 10000,
	int numberDiscreteInputs = 10000,
	int numberHoldingRegisters = 10000,
	int numberInputRegisters = 10000) : DataModel
{
	private readonly bool[] mod_discreteInputs = new bool[CheckAddressCount(numberDiscreteInputs)];

	private readonly bool[] mod_coils = new bool[CheckAddressCount(numberCoils)];

	private readonly ushort[] mod_holdingRegisters = new ushort[CheckAddressCount(numberHoldingRegisters)];

	private readonly ushort[] mod_inputRegisters = new ushort[CheckAddressCount(numberInputRegisters)];

	/// <summary>
	/// One lock is shared by all four tables, so another call through this class never sees a
	/// multi-element copy half done.
	/// </summary>
	private readonly object mod_lock = new();

	/// <summary>
	/// Subscribers receive the written area, the first address and the number of items written.
	/// </summary>
	public event Action<RModbusArea /*area*/, ushort /*startAddress*/, int /*count*/>? AreaWritten;

	/// <summary>
	/// A count from 0 to 65536 is accepted, and 65536 covers every 16-bit address from 0 to 65535;
	/// a negative or larger count throws while the fields are being initialised. With a count of 0
	/// the table is empty, so every range request on it returns IllegalDataAddress.
	/// </summary>
	private static int CheckAddressCount(int count) =>
		count is >= 0 and <= 65536 ? count : throw new ArgumentOutOfRangeException(nameof(count), (nameof(count) + " : ") + count);

	public bool ReadDiscreteInput(int address)
	{
		lock (mod_lock)
		{
			return mod_discreteInputs[address];
		}
	}

	public void WriteDiscreteInput(int address, bool value)
	{
		lock (mod_lock)
		{
			mod_discreteInputs[address] = value;
		}
	}

	public bool ReadCoil(int address)
	{
		lock (mod_lock)
		{
			return mod_coils[address];
		}
	}

	public void WriteCoil(int address, bool value)
	{
		lock (mod_lock)
		{
			mod_coils[address] = value;
		}
	}

	public ushort ReadInputRegister(int address)
	{
		lock (mod_lock)
		{
			return mod_inputRegisters[address];
		}
	}

	public void WriteInputRegister(int address, ushort value)
	{
		lock (mod_lock)
		{
			mod_inputRegisters[address] = value;
		}
	}

	public ushort ReadHoldingRegister(int address)
	{
		lock (mod_lock)
		{
			return mod_holdingRegisters[address];
		}
	}

	public void WriteHoldingRegister(int address, ushort value)
	{
		lock (mod_lock)
		{
			mod_holdingRegisters[address] = value;
		}
	}

	public ushort[] ReadInputRegisters(int address, int count)
	{
		lock (mod_lock)
		{
			return ReadRegisters(mod_inputRegisters, address, count);
		}
	}

	public ushort[] ReadHoldingRegisters(int address, int count)
	{
		lock (mod_lock)
		{
			return ReadRegisters(mod_holdingRegisters, address, count);
		}
	}

	/// <summary>
	/// Array.Copy throws without copying anything when address + values.Length runs past the end of
	/// the table.
	/// </summary>
	public void WriteHoldingRegisters(int address, ushort[] values)
	{
		lock (mod_lock)
		{
			Array.Copy(values, 0, mod_holdingRegisters, address, values.Length);
		}
	}

	public void WriteInputRegisters(int address, ushort[] values)
	{
		lock (mod_lock)
		{
			Array.Copy(values, 0, mod_inputRegisters, address, values.Length);
		}
	}

	public virtual ExceptionCode ReadDiscreteInputs(byte unitId, ushort address, bool[] values) =>
		ReadItems(mod_discreteInputs, address, values);

	public virtual ExceptionCode ReadInputRegisters(byte unitId, ushort address, ushort[] values) =>
		ReadItems(mod_inputRegisters, address, values);

	public virtual ExceptionCode ReadCoils(byte unitId, ushort address, bool[] values) =>
		ReadItems(mod_coils, address, values);

	public virtual ExceptionCode ReadHoldingRegisters(byte unitId, ushort address, ushort[] values) =>
		ReadItems(mod_holdingRegisters, address, values);

	public virtual ExceptionCode WriteCoilsAndNotify(byte unitId, ushort address, bool[] values) =>
		WriteItems(RModbusArea.Coils, mod_coils, address, values);

	public virtual ExceptionCode WriteHoldingRegistersAndNotify(byte unitId, ushort address, ushort[] values) =>
		WriteItems(RModbusArea.HoldingRegisters, mod_holdingRegisters, address, values);

	private static ushort[] ReadRegisters(ushort[] source, int address, int count)
	{
		// The caller holds mod_lock. A count of 0 returns an empty array, and a range past the end
		// makes Array.Copy throw.
		var result = new ushort[count];
		Array.Copy(source, address, result, 0, count);
		return result;
	}

	private ExceptionCode ReadItems<T>(T[] source, ushort address, T[] values)
	{
		// The check can run outside the lock because the table lengths never change. Example: with
		// 10000 holding registers, address 9999 and 2 values give 10001 > 10000, so the read is
		// refused.
		if (address + values.Length > source.Length)
		{
			return ExceptionCode.IllegalDataAddress;
		}

		lock (mod_lock)
		{
			Array.Copy(source, address, values, 0, values.Length);
		}

		return ExceptionCode.Success;
	}

	private ExceptionCode WriteItems<T>(RModbusArea area, T[] target, ushort address, T[] values)
	{
		if (address + values.Length > target.Length)
		{
			return ExceptionCode.IllegalDataAddress;
		}

		lock (mod_lock)
		{
			Array.Copy(values, 0, target, address, values.Length);
		}

		// The event is raised after the lock is released, so subscribers run without holding
		// mod_lock; it is never raised when the range check fails.
		AreaWritten?.Invoke(area, address, values.Length);
		return ExceptionCode.Success;
	}
}

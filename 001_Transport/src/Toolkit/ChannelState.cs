/*
 * Holds per-channel device identification strings and diagnostic counters, plus syncRoot, which
 * RequestProcessor locks around its multi-step register sequences.
 */
namespace Toolkit;

public sealed class ChannelState
{
	public DeviceInfo DeviceInfo { get; private set; }

	public DiagnosticCounters Counters { get; private set; }

	internal readonly object syncRoot = new();

	public ChannelState()
	{
		DeviceInfo = new DeviceInfo();
		DeviceInfo.VendorName = "LORRIREX";
		DeviceInfo.ProductCode = "GWEL22";
		DeviceInfo.MajorMinorRevision = "1.00";

		Counters = new DiagnosticCounters();
	}
}

/*
 * Plays a tone through the kernel32 Beep export, but only when the path separator is a backslash,
 * as on Windows.
 */
using System.IO;
using System.Runtime.InteropServices;//ビープ音

namespace Toolkit {

	public class Beeper
	{
		[DllImport("kernel32", EntryPoint = "Beep")]
		private static extern int NativeBeep(int p0, int p1);

		public static void PlayBeep(int frequency, int duration)
		{
			if (Path.DirectorySeparatorChar == '\\')
			{
				NativeBeep(frequency, duration);
			}
		}
	}

}

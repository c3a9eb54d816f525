using System;
using System.IO;
using Transport;
using Xunit;

namespace Tests.Licence
{
    public class LicenseManagerTests
    {
        // The broadcast address: no adapter has it, so a serial bound to it is refused on every machine.
        static readonly byte[] NoMachine = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

        // A refused serial, built with the class's own encoder.
        static string Serial(byte[] mac, byte[] codes, DateTime expiry)
        {
            byte[] head = new byte[10];
            head[0] = 0x5A;
            Array.Copy(mac, 0, head, 1, 6);
            Array.Copy(codes, 0, head, 7, 3);
            byte[] tail = { codes[3], codes[4], (byte)expiry.Day, (byte)expiry.Month, (byte)(expiry.Year - 2000) };
            return LicenseManager.FormatSerial(LicenseManager.CombineParts(head, tail));
        }

        static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "licence-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void RefusesAMissingFileAMalformedSerialAnotherMachineAPastDateAndOtherProductCodes()
        {
            string dir = NewTempDir();
            string missing = Path.Combine(dir, "none.txt");
            Assert.False(LicenseManager.ContainsValidSerial(missing, 1, 2, 3));
            Assert.Null(LicenseManager.FindSerial(missing, 1, 2, 3));

            string otherMachine = Serial(NoMachine, new byte[] { 1, 2, 3, 4, 5 }, DateTime.Today.AddYears(1));
            string pastDate = Serial(NoMachine, new byte[] { 1, 2, 3, 4, 5 }, DateTime.Today.AddDays(-1));
            string path = Path.Combine(dir, "serials.txt");
            File.WriteAllLines(path, new[] { "WXYZ-0000-1111-2222-3333-4444", otherMachine, pastDate });

            Assert.False(LicenseManager.ContainsValidSerial(path, 1, 2, 3));
            Assert.False(LicenseManager.ContainsValidSerial(path, 1, 2, 3, 4, 5));
            Assert.Null(LicenseManager.FindSerial(path, 1, 2, 3));
            Assert.Empty(LicenseManager.FindAllSerials(path, 1, 2, 3, 4, 5));

            byte[] other = LicenseManager.ParseSerial(otherMachine);
            Assert.True(LicenseManager.IsValidSerial(other, 1, 2, 3, 4, 5));
            Assert.False(LicenseManager.IsValidSerial3(other, 1, 2, 3, 4, 5));
            Assert.False(LicenseManager.IsValidSerial(other, 1, 2, 9));
            Assert.False(LicenseManager.IsValidSerial(other, 1, 2, 3, 4, 9));

            byte[] past = LicenseManager.ParseSerial(pastDate);
            Assert.False(LicenseManager.MatchesDeviceId(past));
            Assert.False(LicenseManager.IsNotExpired(past));
            Assert.True(LicenseManager.IsNotExpired(other));
            Assert.False(LicenseManager.IsValidSerial2(past, 1, 2, 3));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AddReplaceAndRemoveKeepTheOtherLines()
        {
            string dir = NewTempDir();
            string path = Path.Combine(dir, "serials.txt");
            DateTime expiry = DateTime.Today.AddYears(1);
            string first = Serial(NoMachine, new byte[] { 1, 2, 3, 4, 5 }, expiry);
            string second = Serial(NoMachine, new byte[] { 7, 8, 9, 0, 0 }, expiry);
            string renewed = Serial(NoMachine, new byte[] { 7, 8, 9, 0, 0 }, expiry.AddYears(1));
            string third = Serial(NoMachine, new byte[] { 6, 6, 6, 0, 0 }, expiry);
            File.WriteAllLines(path, new[] { "# licences", first, second + " ; office" });

            Assert.False(LicenseManager.AddOrReplaceSerial(path, third));
            Assert.Equal(new[] { "# licences", first, second + " ; office", third }, File.ReadAllLines(path));

            Assert.True(LicenseManager.AddOrReplaceSerial(path, renewed));
            string[] lines = File.ReadAllLines(path);
            Assert.Equal(new[] { "# licences", first, renewed, third }, Array.ConvertAll(lines, l => LicenseManager.NormalizeSerial(l) ?? l));
            Assert.EndsWith("; office", lines[2]);

            Assert.True(LicenseManager.RemoveSerial(path, first.Substring(0, 12).ToLowerInvariant() + "-" + first.Substring(12)));
            Assert.Equal(new[] { "# licences", lines[2], third }, File.ReadAllLines(path));

            Assert.Throws<ArgumentException>(() => LicenseManager.AddOrReplaceSerial(path, "WXYZ"));
            Directory.Delete(dir, true);
        }
    }
}

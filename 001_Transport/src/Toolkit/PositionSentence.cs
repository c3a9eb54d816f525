/*
 * Builds and parses checksummed text sentences of the form $body*hh, and reads text lines from a
 * serial port. PositionSentence's static builders turn coordinates, time, speed and course into
 * such sentences. ParseSentence fills the instance fields from one received sentence and returns a
 * number telling which kind was decoded. SerialReader opens a SerialPort and runs a background
 * thread that reads one byte at a time. That thread passes bytes and completed lines to callbacks,
 * or queues the lines for polling through DequeueLine and the Wait methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using App.Text;
using System.Threading;
using System.IO.Ports;

namespace Toolkit
{
    /// <summary>
    /// Holds the last decoded values; each ParseSentence call overwrites only the fields of the
    /// kind it recognised, so all other fields keep their earlier values.
    /// </summary>
    public class PositionSentence
    {
        public const int KindNone = 0;
        public const int KindStatus = 1;
        public const int KindFix = 2;
        public const int KindVelocity = 3;
        public const int KindCourse = 4;
        public const int KindDate = 5;
        public const int KindSatellites = 6;
        public const int KindHeader = 7;
        public const int KindOther = 8;
        /// <summary>
        /// Time and Timestamp start at a fixed default so that they hold a usable DateTime before
        /// any sentence is parsed.
        /// </summary>
        public DateTime Time = new DateTime(2000, 1, 1, 0, 0, 0);
        public string UnitsText = StringTable.GetCachedString983();
        public double Latitude = 0;
        public double Longitude = 0;
        public double Altitude = 0;
        public int SatelliteCount = 0;
        public double Hdop = 0;
        public double Vdop = 0;
        public double Pdop = 0;
        public double Geoid = 0;
        public string FixText = StringTable.GetCachedString983();
        public int FixQuality = 0;
        public double SpeedKnots = 0;
        public double CourseDegrees = 0;
        public double MagneticVariation = 0;
        public double TrueHeading = 0;
        public double MagneticHeading = 0;
        public double SpeedKmh = 0;
        public int Mode = 0;
        public double Depth = 0;
        public DateTime Timestamp = new DateTime(2000, 1, 1, 0, 0, 0);
        public int Fix = 0;
        /// <summary>
        /// Unrounded attitude values; Roll, Pitch and Yaw expose them rounded to two decimals.
        /// </summary>
        double rawRoll = 0;
        double rawPitch = 0;
        double rawYaw = 0;
        public double Roll = 0;
        public double Pitch = 0;
        public double Yaw = 0;
        public int UsedSatellites = 0;
        public int Quality = 0;
        public double AccelX = 0;
        public double AccelY = 0;
        public double AccelZ = 0;
        public double VelocityX = 0;
        public double VelocityY = 0;
        public double VelocityZ = 0;
        public int Selector = 0;

        /// <summary>
        /// Splits decimal degrees into whole degrees, whole minutes and rounded hundredths of a
        /// minute. 12.3456 gives 12, 20 and 74, since 20.736 minutes has a fraction of 0.736, and
        /// 73.6 + 0.5 truncates to 74. Hundredths that round up to 100 carry into the minutes, and
        /// 60 minutes into the degrees.
        /// </summary>
        public static string FormatDegrees(double value)
        {
            int degrees = (int)value;
            double minutes = (value - (double)degrees) * 60.0;
            int wholeMinutes = (int)minutes;
            int hundredths = (int)((minutes - (double)wholeMinutes) * 100.0 + 0.5);
            if (hundredths == 100)
            {
                hundredths = 0;
                wholeMinutes++;
            }
            if (wholeMinutes == 60)
            {
                wholeMinutes = 0;
                degrees++;
            }
            return string.Format(CultureInfo.InvariantCulture, StringTable.GetCachedString961(), degrees) + string.Format(StringTable.GetCachedString961(), wholeMinutes) + StringTable.LookupString36() + string.Format(StringTable.GetCachedString961(), hundredths);
        }

        /// <summary>
        /// Input is degrees followed by two minute digits and a decimal part. "5230.0000" gives 52
        /// + 30/60 = 52.5, and "01324.5000" gives 13 + 24.5/60 ≈ 13.4083. Input shorter than 7
        /// characters ("ddmm.mm", as FormatDegrees writes a latitude) returns 0.
        /// </summary>
        public static double ParseDegrees(string value)
        {
            if (value.Length < 7)
                return 0;
            // The dot position, not a fixed width, splits degrees from minutes, which lets both
            // latitude-width and longitude-width fields parse.
            int dot = value.IndexOf('.');
            int degrees = ValueConverter.ParseInt(value.Substring(0, dot - 2));
            double minutes = ValueConverter.ParseDouble(value.Substring(dot - 2)) / 60;
            return degrees + minutes;
        }

        /// <summary>
        /// The body holds latitude and its hemisphere, longitude and its hemisphere, then hours,
        /// minutes and seconds. The checksum covers the body only, and the prefix, separator and
        /// terminator strings from StringTable are added around it.
        /// </summary>
        public static string BuildPositionSentence(int hour, int minute, double second, double latitude, double longitude, double speed, double course)
        {
            string text = StringTable.GetCachedString962();
            // Out-of-range coordinates are logged, and so is NaN, because it fails every
            // comparison; in both cases the method returns StringTable.LookupString2() instead of
            // a sentence.
            if (!(latitude >= -90 && latitude <= 90 && longitude >= -180 && longitude <= 180))
            {
                Logger.LogMessage(StringTable.GetCachedString963() + latitude.ToString() + StringTable.GetCachedString964() + longitude.ToString());
                return StringTable.LookupString2();
            }
            // The hemisphere is decided before Math.Abs, and zero counts as north or east, so
            // FormatDegrees always receives a non-negative value; -0.5 becomes 0.5 with the
            // southern string.
            bool north = latitude >= 0;
            bool east = longitude >= 0;
            latitude = Math.Abs(latitude);
            longitude = Math.Abs(longitude);
            text += FormatDegrees(latitude);
            if (north)
            {
                text += StringTable.GetCachedString965();
            }
            else
            {
                text += StringTable.GetCachedString966();
            }
            text += FormatDegrees(longitude);
            if (east)
            {
                text += StringTable.GetCachedString967();
            }
            else
            {
                text += StringTable.GetCachedString968();
            }
            text = text + ValueConverter.FormatIntWidth(hour, 2) + ValueConverter.FormatIntWidth(minute, 2) + ValueConverter.DoubleToStringAltDot(second) + StringTable.GetCachedString969();
            string checksum = ComputeChecksum(text);
            return StringTable.GetString392() + text + StringTable.LookupString75() + checksum + StringTable.LookupString37();
        }

        /// <summary>
        /// Uses the same validation and hemisphere handling as BuildPositionSentence, but the time
        /// comes first, and speed and course follow the position. Both are formatted with
        /// InvariantCulture, so the decimal separator does not depend on the machine's culture.
        /// </summary>
        public static string BuildRmcSentence(int hour, int minute, double second, double latitude, double longitude, double speed, double course)
        {
            if (!(latitude >= -90 && latitude <= 90 && longitude >= -180 && longitude <= 180))
            {
                Logger.LogMessage(StringTable.GetCachedString963() + latitude.ToString() + StringTable.GetCachedString964() + longitude.ToString());
                return StringTable.LookupString2();
            }
            bool north = latitude >= 0;
            bool east = longitude >= 0;
            latitude = Math.Abs(latitude);
            longitude = Math.Abs(longitude);
            string text = StringTable.GetCachedString970() + ValueConverter.FormatIntWidth(hour, 2) + ValueConverter.FormatIntWidth(minute, 2) + ValueConverter.DoubleToStringWideDot(second) + StringTable.GetCachedString969();
            text += FormatDegrees(latitude);
            if (north)
            {
                text += StringTable.GetCachedString965();
            }
            else
            {
                text += StringTable.GetCachedString966();
            }
            text += FormatDegrees(longitude);
            if (east)
            {
                text += StringTable.GetCachedString967();
            }
            else
            {
                text += StringTable.GetCachedString968();
            }
            IFormatProvider culture = CultureInfo.InvariantCulture;
            text = text + string.Format(culture, StringTable.GetCachedString971(), speed) + StringTable.LookupString54();
            text = text + string.Format(culture, StringTable.GetCachedString971(), course) + StringTable.GetCachedString969();
            string checksum = ComputeChecksum(text);
            return StringTable.GetString392() + text + StringTable.LookupString75() + checksum + StringTable.LookupString37();
        }

        /// <summary>
        /// XORs every character of the body: for "AB" that is 0x41 ^ 0x42 = 0x03. Convert.ToByte
        /// throws OverflowException for a character above 255. ParseSentence compares the result as
        /// text, so ByteToString's format decides which received checksums match.
        /// </summary>
        public static string ComputeChecksum(string text)
        {
            int checksum = 0;
            for (int i = 0; i < text.Length; i++)
            {
                checksum ^= Convert.ToByte(text[i]);
            }
            return ValueConverter.ByteToString((byte)checksum);
        }

        /// <summary>
        /// Course is written twice, and speed is written once in knots and once multiplied by 1.852
        /// for km/h, so 10 knots also appears as 18.52 before formatting.
        /// </summary>
        public static string BuildVelocitySentence(double course, double speed)
        {
            IFormatProvider culture = CultureInfo.InvariantCulture;
            string text = StringTable.GetCachedString972() + string.Format(culture, StringTable.GetCachedString971(), course) + StringTable.GetCachedString973() + string.Format(culture, StringTable.GetCachedString971(), course) + StringTable.GetCachedString974() + string.Format(culture, StringTable.GetCachedString971(), speed) + StringTable.GetCachedString965() + string.Format(culture, StringTable.GetCachedString971(), speed * 1.852) + StringTable.GetCachedString975();
            string checksum = ComputeChecksum(text);
            return StringTable.GetString392() + text + StringTable.LookupString75() + checksum + StringTable.LookupString37();
        }

        /// <summary>
        /// Returns 0 when the text lacks the $...*hh shape or no branch matches, and 2 on a
        /// checksum mismatch. Returns 1 when a matched sentence carries a status other than 'A',
        /// and 3, 6, 4, 5, 7 or 8 for each decoded kind in branch order. Fields are read by fixed
        /// index, so a sentence with fewer fields than its branch reads throws
        /// IndexOutOfRangeException.
        /// </summary>
        public int ParseSentence(string sentence)
        {
            // The * must sit exactly three characters from the end, so only two checksum
            // characters are accepted, and a trailing CR or LF makes the sentence unrecognised
            // (0).
            if (sentence[0] == '$' && sentence[sentence.Length - 3] == '*')
            {
                string checksum = sentence.Substring(sentence.Length - 2, 2);
                string text = sentence.Substring(1, sentence.Length - 4);  //discard $  * + 2 chars for checksum
                if(ComputeChecksum(text) != checksum)
                {
                    return 2;
                }

                string[] fields = text.Split(',');
                string header = fields[0];
                // Dropping the first two header characters lets any two-character prefix match the
                // kind strings below; only the last branch tests the whole header.
                string kind = header.Substring(2);
                if (kind.StartsWith(StringTable.GetCachedString976()))
                {
                    Time = ValueConverter.ParseDateTimeFlexible(fields[1]);
                    double latitude = ParseDegrees(fields[2]);
                    // A hemisphere field equal to this StringTable string negates the value; any
                    // other text keeps it positive.
                    if (fields[3] == StringTable.GetCachedString977())
                        latitude = -latitude;
                    double longitude = ParseDegrees(fields[4]);
                    if (fields[5] == StringTable.GetCachedString925())
                        longitude = -longitude;
                    Latitude = latitude;
                    Longitude = longitude;
                    Altitude = ValueConverter.ParseDouble(fields[6]);
                    SatelliteCount = ValueConverter.ParseInt(fields[7]);
                    Hdop = ValueConverter.ParseDouble(fields[8]);
                    Vdop = ValueConverter.ParseDouble(fields[9]);
                    UnitsText = fields[10];
                    Pdop = ValueConverter.ParseDouble(fields[11]);
                    FixText = fields[12];
                    Geoid = ValueConverter.ParseDouble(fields[13]);
                    FixQuality = ValueConverter.ParseInt(fields[14]);
                    return 3;
                }

                if (kind.StartsWith(StringTable.GetCachedString978()))
                {
                    // Position, speed and course are stored only when the status character is 'A';
                    // otherwise nothing changes and 1 is returned.
                    if (fields[2][0] == 'A')
                    {
                        Time = ValueConverter.ParseDateTimeFlexible(fields[1]);
                        double latitude = ParseDegrees(fields[3]);
                        if (fields[4] == StringTable.GetCachedString977()) { latitude = -latitude; }
                        double longitude = ParseDegrees(fields[5]);
                        if (fields[6] == StringTable.GetCachedString925()) { longitude = -longitude; }
                        Latitude = latitude;
                        Longitude = longitude;
                        SpeedKnots = ValueConverter.ParseDouble(fields[7]);
                        CourseDegrees = ValueConverter.ParseDouble(fields[8]);
                        // The date field is read as ddmmyy; any other length keeps Time as
                        // ParseDateTimeFlexible produced it. Years below 70 map to 20yy and the
                        // rest to 19yy, so 69 gives 2069 and 70 gives 1970. An impossible day or
                        // month makes the DateTime constructor throw.
                        if (fields[9].Length == 6)
                        {
                            int day =ValueConverter.ParseInt(fields[9].Substring(0, 2));
                            int month =ValueConverter.ParseInt(fields[9].Substring(2, 2));
                            int year = ValueConverter.ParseInt(fields[9].Substring(4, 2));
                            if(year < 70) {year += 2000;} else {year += 1900; }
                            // Only hour, minute and second are carried over, so any fraction of a
                            // second parsed from the time field is dropped here.
                            Time = new DateTime(year, month, day, Time.Hour, Time.Minute, Time.Second);
                        }
                        double variation = ValueConverter.ParseDouble(fields[10]);
                        if(fields[11] == StringTable.GetCachedString925()) { variation = -variation; }
                        MagneticVariation = variation;
                        return 6;
                    }
                    else
                    {
                        return 1;
                    }
                }
                if (kind.StartsWith(StringTable.GetCachedString979()))
                {
                    // In this kind the status is field 6, and the time follows the position.
                    if(fields[6][0] == 'A')
                    {
                        double latitude = ParseDegrees(fields[1]);
                        if (fields[2] == StringTable.GetCachedString977()) { latitude = -latitude; }
                        double longitude = ParseDegrees(fields[3]);
                        if (fields[4] == StringTable.GetCachedString925()) { longitude = -longitude; }
                        Latitude = latitude;
                        Longitude = longitude;
                        Time = ValueConverter.ParseDateTimeFlexible(fields[5]);
                        return 4;
                    }
                    else
                    {
                        return 1;
                    }
                }
                if (kind.StartsWith(StringTable.GetCachedString980()))
                {
                    TrueHeading = ValueConverter.ParseDouble(fields[1]);
                    MagneticHeading = ValueConverter.ParseDouble(fields[3]);
                    double speed = ValueConverter.ParseDouble(fields[5]);
                    char speedUnit = fields[6][0];
                    // The first speed is normalised to knots: a 'K' unit is taken as km/h and
                    // divided by 1.852 (18.52 gives 10), and any other unit gives 0.
                    if (speedUnit == 'N')
                    {
                        SpeedKnots = speed;
                    }
                    else
                    {
                        if (speedUnit == 'K')
                        {
                            SpeedKnots = speed / 1.852;
                        }
                        else
                        {
                            SpeedKnots = 0;
                        }
                    }
                    double speed2 = ValueConverter.ParseDouble(fields[7]);
                    char speedUnit2 = fields[8][0];
                    // The second speed is normalised to km/h and rounded to three decimals, so a
                    // value of 10 with unit 'N' gives 18.52.
                    if (speedUnit2 == 'N')
                    {
                        SpeedKmh = ValueConverter.RoundDouble(speed2 * 1.852, 3);
                    }
                    else
                    {
                        if (speedUnit2 == 'K')
                        {
                            SpeedKmh = speed2;
                        }
                        else
                        {
                            SpeedKmh = 0;
                        }
                    }
                    Mode = ValueConverter.ParseInt(fields[9]);
                    return 5;
                }
                if (kind.StartsWith(StringTable.GetCachedString981()))
                {
                    Depth = ValueConverter.ParseDouble(fields[1]);
                    return 7;
                }
                // Attitude is rounded to two decimals and fields 15 to 17 to one decimal, while
                // fields 18 to 20 are stored as parsed.
                if (header.StartsWith(StringTable.GetCachedString982()))
                {
                    Timestamp= ValueConverter.ParseDateTimeFlexible(fields[2]);
                    Fix = ValueConverter.ParseInt(fields[3]);
                    rawRoll = ValueConverter.ParseDouble(fields[4]);
                    rawPitch = ValueConverter.ParseDouble(fields[5]);
                    rawYaw = ValueConverter.ParseDouble(fields[6]);
                    Roll = Math.Round(rawRoll,2);
                    Pitch = Math.Round(rawPitch,2);
                    Yaw = Math.Round(rawYaw,2);
                    UsedSatellites = ValueConverter.ParseInt(fields[10]);
                    Quality = ValueConverter.ParseInt(fields[11]);
                    double xrate = ValueConverter.ParseDouble(fields[15]);
                    double yrate = ValueConverter.ParseDouble(fields[16]);
                    double zrate = ValueConverter.ParseDouble(fields[17]);
                    VelocityX = Math.Round(xrate,1);
                    VelocityY = Math.Round(yrate,1);
                    VelocityZ = Math.Round(zrate,1);
                    AccelX = ValueConverter.ParseDouble(fields[18]);
                    AccelY = ValueConverter.ParseDouble(fields[19]);
                    AccelZ = ValueConverter.ParseDouble(fields[20]);
                    Selector = ValueConverter.ParseInt(fields[22]);
                    return 8;
                }
            }

            return 0;
        }
    }

    /// <summary>
    /// GetInstance returns one shared object created on first call; the implicit public constructor
    /// also allows separate instances.
    /// </summary>
    public class SerialReader
    {
        SerialPort port = new SerialPort();
        private bool running = false;
        private Thread readThread;
        public string PortName = StringTable.LookupString2();
        public int BaudRate = 0;
        public string Parity = StringTable.LookupString2();
        public int DataBits = 0;
        public string StopBits = StringTable.LookupString2();
        private static SerialReader instance = null;
        /// <summary>
        /// When true, completed lines are queued for DequeueLine and the Wait methods; attaching
        /// LineReceived alone also makes lines be assembled, but without queuing.
        /// </summary>
        public bool QueueLines = false;
        private string currentLine = StringTable.LookupString2();
        /// <summary>
        /// 100 is only the starting capacity; the queue grows until lines are dequeued or cleared.
        /// </summary>
        private Queue<string> lines = new Queue<string>(100);
        public delegate void ByteReceivedHandler(byte value);
        public ByteReceivedHandler ByteReceived = null;
        public delegate void LineReceivedHandler(string line);
        public LineReceivedHandler LineReceived = null;

        public static SerialReader GetInstance()
        {
            if(instance == null)
            {
                instance = new SerialReader();
            }
            return instance;
        }

        public static string[] GetPortNames()
        {
            return SerialPort.GetPortNames();
        }

        /// <summary>
        /// Returns false without changes if the read thread is still running. The parity and
        /// stop-bit names are first mapped through StringTable pairs. Enum.Parse must then find a
        /// matching Parity or StopBits member, otherwise it throws and the catch logs and returns
        /// false. The public fields are set before Open is called on the port, so they hold the
        /// attempted settings even when it fails.
        /// </summary>
        public bool Open(string portName, int baudRate, string parity, int dataBits, string stopBits)
        {
            try
            {
                if (running)
                {
                    Logger.LogMessage(StringTable.GetCachedString984());
                    return false;
                }
                if (parity == StringTable.GetCachedString985())
                {
                    parity = StringTable.GetCachedString986();
                }
                if (parity == StringTable.GetCachedString987())
                {
                    parity = StringTable.GetCachedString988();
                }
                if (parity == StringTable.GetCachedString916())
                {
                    parity = StringTable.GetCachedString989();
                }
                if (stopBits == StringTable.GetCachedString990())
                {
                    stopBits = StringTable.GetCachedString991();
                }
                if (stopBits == StringTable.GetCachedString992())
                {
                    stopBits = StringTable.GetCachedString993();
                }
                PortName = portName;
                BaudRate = baudRate;
                Parity = parity;
                DataBits = dataBits;
                StopBits = stopBits;
                port.PortName = portName;
                port.BaudRate = baudRate;
                port.Parity = (System.IO.Ports.Parity)Enum.Parse(typeof(System.IO.Ports.Parity), parity);
                port.DataBits = dataBits;
                port.StopBits = (System.IO.Ports.StopBits)Enum.Parse(typeof(System.IO.Ports.StopBits), stopBits);
                port.Handshake = Handshake.None;
                // -1 is SerialPort.InfiniteTimeout, so ReadByte in ReadLoop blocks until a byte
                // arrives or the port is closed.
                port.ReadTimeout = -1;
                port.WriteTimeout = -1;
                port.ReadBufferSize = 8192;
                port.WriteBufferSize = 8192;
                port.Open();
                // running is set before the thread starts so that ReadLoop's first check passes.
                running = true;
                readThread = new Thread(new ThreadStart(ReadLoop));
                // A background thread does not keep the process alive once the foreground threads
                // have ended.
                readThread.IsBackground = true;
                readThread.Name = StringTable.GetCachedString994() + portName;
                readThread.Start();
                Logger.LogMessage(StringTable.GetCachedString995() + portName + StringTable.GetCachedString933() + baudRate.ToString());
            }
            catch (Exception e)
            {
                Logger.LogMessage(StringTable.GetCachedString996() + portName);
                Logger.LogExceptionDetails(StringTable.GetCachedString997(), e);
                return false;
            }
            return true;
        }

        private void ReadLoop()
        {
            while (running)
            {
                try
                {
                    int value = port.ReadByte();
                    // -1 signals end of stream; clearing running ends the loop at its next check.
                    if (value != -1)
                    {
                        this.ProcessByte((byte)value);
                    }
                    else
                    {
                        running = false;
                    }
                }
                catch (Exception e)
                {
                    // Close clears running before closing the port, so an exception raised in the
                    // blocked read after Close is not logged; any other failure is logged once and
                    // ends the loop.
                    bool wasRunning = running;
                    running = false;
                    if (wasRunning)
                    {
                        Logger.LogMessage(StringTable.GetCachedString996() + PortName);
                        Logger.LogExceptionDetails(StringTable.GetCachedString997(), e);
                    }
                }
            }
        }

        /// <summary>
        /// The fields are positional: port, baud, parity, data bits, stop bits. int.Parse runs
        /// here, outside Open's catch, so a non-numeric baud or data-bit value throws to the
        /// caller.
        /// </summary>
        public bool OpenFromString(string settings)
        {
            string[] parts = settings.Split(',');
            PortName = parts[0];
            BaudRate = int.Parse(parts[1]);
            Parity = parts[2];
            DataBits = int.Parse(parts[3]);
            StopBits = parts[4];
            if (!this.Open(PortName, BaudRate, Parity, DataBits, StopBits))
            {
                Logger.LogMessage(StringTable.GetCachedString998() + PortName);
                return false;
            }
            Logger.LogMessage(StringTable.GetCachedString995() + port.PortName + StringTable.GetCachedString933() + port.BaudRate.ToString());
            return true;
        }

        /// <summary>
        /// Only an open port is closed, and true is returned either way; the read thread is not
        /// joined and ends once its pending read fails.
        /// </summary>
        public bool Close()
        {
            if (port.IsOpen)
            {
                running = false;
                port.Close();
                Logger.LogMessage(StringTable.GetCachedString999() + port.PortName);
            }
            return true;
        }

        public bool IsOpen()
        {
            return port!=null && port.IsOpen;
        }

        /// <summary>
        /// As in WriteBytes and WriteByte, a closed port returns false without logging, and a write
        /// exception is logged and reported as false instead of being thrown.
        /// </summary>
        public bool WriteText(string text)
        {
            if (!port.IsOpen)
            {
                return false;
            }
            try
            {
                port.Write(text);
            }
            catch (Exception e)
            {
                Logger.LogErrorTagged(e.Message);
                return false;
            }
            return true;
        }

        public bool WriteBytes(byte[] data, int count)
        {
            if (!port.IsOpen)
            {
                return false;
            }
            try
            {
                port.Write(data, 0, count);
            }
            catch (Exception e)
            {
                Logger.LogErrorTagged(e.Message);
                return false;
            }
            return true;
        }

        public bool WriteByte(byte value)
        {
            if (!port.IsOpen)
            {
                return false;
            }
            byte[] buffer = new byte[] { value };
            try
            {
                port.Write(buffer, 0, 1);
            }
            catch (Exception e)
            {
                Logger.LogErrorTagged(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on the read thread; every byte is logged and passed raw to ByteReceived first.
        /// Lines are built only when QueueLines is set or LineReceived is attached. Bytes above 31
        /// are appended and 13 (CR) completes the line. Every other control byte, including 10
        /// (LF), is dropped, so a CR LF ending yields one line without terminators.
        /// </summary>
        private void ProcessByte(byte value)
        {
            Logger.LogErrorTagged(StringTable.GetCachedString938() + value.ToString());
            if(ByteReceived != null)  //raw byte data available
            {
                ByteReceived(value);
            }
            if (QueueLines || LineReceived != null)
            {
                if (value > 31)
                {
                    // Each byte becomes the char with the same code, so bytes above 127 become
                    // Latin-1 characters rather than being decoded; currentLine is only touched on
                    // the read thread.
                    currentLine += (char)value;
                    return;
                }
                if (value == 13)
                {
                    if(QueueLines)
                    {
                        lock (lines)
                        {
                            // Only the queue is locked, because it is shared with callers of
                            // DequeueLine, ClearLines and WaitForLine.
                            lines.Enqueue(currentLine);
                        }
                        Logger.LogErrorTagged(StringTable.GetCachedString1000() + this.currentLine);
                    }
                    else
                    {
                        Logger.LogErrorTagged(StringTable.LookupString233() + PortName + StringTable.GetCachedString1001() + currentLine);
                    }
                    if (LineReceived != null)
                    {
                        LineReceived(currentLine);
                    }
                    // Reset after the callbacks, so they see the whole line; text that never
                    // receives a CR keeps accumulating.
                    currentLine = StringTable.LookupString2();
                    return;
                }
            }
        }

        public void ClearLines()
        {
            lock (lines)
            {
                lines.Clear();
            }
        }

        public int CountLines()
        {
            lock (lines)
            {
                return lines.Count;
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when nothing is queued.
        /// </summary>
        public string DequeueLine()
        {
            lock (lines)
            {
                if (lines.Count > 0)
                {
                    string line = lines.Dequeue();
                    Logger.LogErrorTagged(StringTable.GetCachedString1002() + line);
                    return line;
                }
            }
            return null;
        }

        /// <summary>
        /// Polls about once per millisecond for timeoutMs rounds without consuming lines;
        /// Thread.Sleep(1) can sleep longer, so the real wait may exceed timeoutMs.
        /// </summary>
        public bool WaitForLines(int timeoutMs)
        {
            for (int i = 0; i < timeoutMs; i++)
            {
                if (lines.Count > 0)
                {
                    return true;
                }
                Thread.Sleep(1);
            }
            return false;
        }

        /// <summary>
        /// Discards queued lines that do not contain text until one does, leaving the match at the
        /// head for DequeueLine; lines that arrive later are checked on the next round.
        /// </summary>
        public bool WaitForLine(string text, int timeoutMs)
        {
            for (int i = 0; i < timeoutMs; i++)
            {
                lock (lines)
                {
                    while (lines.Count > 0)
                    {
                        if (lines.Peek().Contains(text))
                        {
                            return true;
                        }
                        lines.Dequeue();
                    }
                }
                Thread.Sleep(1);
            }
            return false;
        }
    }

}

/*
 * Collects Modbus diagnostics from raw frames and request outcomes, keeping counters and a keyed
 * set of LogEntry records under one lock. Configure picks RTU or TCP and master or slave mode and
 * clears all state. ProcessRecord then routes each sent or received frame to an analyzer for that
 * mode, while ObserveOutcome sorts each finished request by its latency or exception type. Every
 * finding goes through Record, which merges repeats under the same key, raises the level and
 * counts occurrences. Snapshot, GetHealth and BuildReport read the gathered state for display, and
 * Sequence rises on each change so readers can tell when to refresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App;
using Transport;

namespace ModbusTester.Views
{
    public sealed class TlsRecordMonitor
    {
        /// <summary>
        /// Every public member takes this lock. The private analyzers and Record take no lock and
        /// rely on the caller already holding it.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Findings keyed by the Record key; a repeated key updates the same entry instead of
        /// adding a new one.
        /// </summary>
        private readonly Dictionary<string, LogEntry> _entries = new Dictionary<string, LogEntry>();
        /// <summary>
        /// Latencies of successful requests in milliseconds, capped at the newest 500 by
        /// ObserveOutcome; BuildReport takes min, average and max from them.
        /// </summary>
        private readonly List<double> _latencies = new List<double>();
        /// <summary>
        /// In slave RTU mode, counts CRC-valid requests addressed to each other unit id, meaning
        /// neither ours nor broadcast 0.
        /// </summary>
        private readonly Dictionary<byte, int> _foreignUnits = new Dictionary<byte, int>();
        private bool _isRtu;
        private bool _isMaster;
        /// <summary>
        /// Own unit id; stays 1 until Configure sets it. _anyUnit relaxes only the TCP request
        /// check.
        /// </summary>
        private byte _unitId = 1;
        private bool _anyUnit;
        /// <summary>
        /// Response timeout in ms, used for the 70% slow-reply warning and for the 3x window that
        /// marks a response as unsolicited.
        /// </summary>
        private int _timeoutMs = 1000;
        /// <summary>
        /// Optional latency threshold in ms set through LatencyLimit; a value of 0 or less disables
        /// the check.
        /// </summary>
        private int _latencyLimit;
        /// <summary>
        /// Last frame sent in master mode, together with _lastRequestTime; received responses are
        /// matched against it.
        /// </summary>
        private byte[]? _lastRequest;
        private DateTime _lastRequestTime;
        private DateTime _lastPoll;
        /// <summary>
        /// Timeouts since the last success, device exception or protocol error; IO and other errors
        /// leave the count unchanged.
        /// </summary>
        private int _consecutiveTimeouts;
        /// <summary>
        /// Set when a timeout follows received data and stays set until Configure, so every later
        /// RTU timeout raises the extra critical entry again.
        /// </summary>
        private bool _timeoutAfterData;
        /// <summary>
        /// Cleared on each master send and set on each received frame, so it shows whether any
        /// bytes arrived for the current request.
        /// </summary>
        private bool _dataReceived;
        /// <summary>
        /// Request counters are fed by ObserveOutcome; _received and _sent count every frame passed
        /// to ProcessRecord.
        /// </summary>
        private int _requests;
        private int _successes;
        private int _timeouts;
        private int _slaveExceptions;
        private int _protocolErrors;
        private int _crcErrors;
        private int _ioErrors;
        private int _echoes;
        private int _received;
        private int _sent;
        /// <summary>
        /// Slave-mode requests accepted for this unit; in RTU the broadcast address also counts.
        /// </summary>
        private int _validRequests;
        private int _exceptionResponses;
        /// <summary>
        /// Sum and count of the gaps between accepted slave-mode requests, used for the average
        /// poll interval in BuildReport.
        /// </summary>
        private double _pollIntervalSum;
        private int _pollIntervals;

        public TlsRecordMonitor()
        {
        }

        /// <summary>
        /// Bumped on every configure, frame and outcome, so a view can compare values to see
        /// whether anything changed.
        /// </summary>
        public int Sequence { get; private set; }

        /// <summary>
        /// Write-only; applies from the next successful outcome onward.
        /// </summary>
        public int LatencyLimit
        {
            set
            {
                lock (_lock)
                {
                    _latencyLimit = value;
                }
            }
        }

        /// <summary>
        /// Stores mode and unit, then wipes every counter, entry and timing, so statistics from two
        /// configurations never mix. It ends by bumping Sequence.
        /// </summary>
        public void Configure(bool isRtu, bool isMaster, byte unitId, bool anyUnit, int timeoutMs)
        {
            lock (_lock)
            {
                _isRtu = isRtu;
                _isMaster = isMaster;
                _unitId = unitId;
                _anyUnit = anyUnit;
                _timeoutMs = timeoutMs;
                _entries.Clear();
                _latencies.Clear();
                _foreignUnits.Clear();
                _lastRequest = null;
                _consecutiveTimeouts = 0;
                _timeoutAfterData = _dataReceived = false;
                _requests = _successes = _timeouts = _slaveExceptions = _protocolErrors = _crcErrors = _ioErrors = _echoes = _received = _sent = 0;
                _validRequests = _exceptionResponses = 0;
                _pollIntervalSum = 0d;
                _pollIntervals = 0;
                // default marks that no poll has been seen yet, which TrackPollInterval checks.
                _lastPoll = default;
                Sequence++;
            }
        }

        /// <summary>
        /// Keeps the current mode settings and clears everything else. The nested lock taken in
        /// Configure is fine because Monitor locks are reentrant on the same thread.
        /// </summary>
        public void Reset()
        {
            lock (_lock)
            {
                Configure(_isRtu, _isMaster, _unitId, _anyUnit, _timeoutMs);
            }
        }

        /// <summary>
        /// Dispatches one raw frame, where sent=true means this side sent it. In master mode a sent
        /// frame is only stored as the request. In slave mode a sent frame is checked for exception
        /// replies. A received frame goes to the response analyzer in master mode or the request
        /// analyzer in slave mode, chosen by RTU or TCP.
        /// </summary>
        public void ProcessRecord(bool sent, byte[] frame)
        {
            lock (_lock)
            {
                Sequence++;
                if (sent)
                {
                    _sent++;
                    if (_isMaster)
                    {
                        // Stores the request and its send time before any reply arrives;
                        // AnalyzeRtuResponse and AnalyzeTcpResponse read both.
                        _lastRequest = frame;
                        _lastRequestTime = DateTime.Now;
                        _dataReceived = false;
                        return;
                    }
                    // In slave mode this side's own replies are inspected too, to count the
                    // exceptions it sent.
                    AnalyzeOwnResponse(frame);
                    return;
                }
                _received++;
                _dataReceived = true;
                if (_isMaster)
                {
                    if (_isRtu)
                    {
                        AnalyzeRtuResponse(frame);
                        return;
                    }
                    AnalyzeTcpResponse(frame);
                    return;
                }
                if (_isRtu)
                {
                    AnalyzeRtuRequest(frame);
                    return;
                }
                AnalyzeTcpRequest(frame);
            }
        }

        /// <summary>
        /// Sorts one finished request by outcome: a null error means success with latencyMs,
        /// otherwise the exception that ended it. _requests is counted either way.
        /// </summary>
        public void ObserveOutcome(double latencyMs, Exception? error)
        {
            lock (_lock)
            {
                Sequence++;
                _requests++;
                if (error == null)
                {
                    _successes++;
                    _consecutiveTimeouts = 0;
                    _latencies.Add(latencyMs);
                    // Keeps only the latest 500 samples by dropping the oldest first.
                    if (_latencies.Count > 500)
                    {
                        _latencies.RemoveAt(0);
                    }
                    // Flags a reply close to the timeout: with _timeoutMs at 1000, any success
                    // above 700 ms is recorded.
                    if (latencyMs > _timeoutMs * 0.7)
                    {
                        Record(StringCache.CachedText1(), Parity2.Warning,
                            LanguageSettings.Localize(StringCache.CachedText2(), StringCache.CachedText3()),
                            string.Concat(LanguageSettings.Localize(StringCache.CachedText4(), StringCache.CachedText5()), latencyMs.ToString(StringCache.CachedText6()), LanguageSettings.Localize(StringCache.CachedText7(), StringCache.CachedText8()), _timeoutMs.ToString(), StringCache.CachedText9()),
                            LanguageSettings.Localize(StringCache.CachedText10(), StringCache.CachedText11()));
                    }
                    // Checks the user threshold at Info level only; for example, a limit of 200
                    // with a latency of 250 records an entry.
                    if (_latencyLimit > 0 && latencyMs > _latencyLimit)
                    {
                        Record(StringCache.CachedText12(), Parity2.Info,
                            LanguageSettings.Localize(StringCache.CachedText13(), StringCache.CachedText14()),
                            string.Concat(LanguageSettings.Localize(StringCache.CachedText15(), StringCache.CachedText16()), latencyMs.ToString(StringCache.CachedText6()), LanguageSettings.Localize(StringCache.CachedText17(), StringCache.CachedText18()), _latencyLimit.ToString(), StringCache.CachedText9()),
                            LanguageSettings.Localize(StringCache.CachedText19(), StringCache.CachedText20()));
                    }
                    return;
                }

                switch (error)
                {
                    // ValidationException is counted as a timeout here.
                    case ValidationException:
                    {
                        _timeouts++;
                        _consecutiveTimeouts++;
                        if (_dataReceived)
                        {
                            _timeoutAfterData = true;
                        }
                        // In RTU, a timeout after bytes had arrived gets a separate critical entry
                        // in addition to the generic timeout entry.
                        if (_isRtu && _timeoutAfterData)
                        {
                            Record(StringCache.CachedText21(), Parity2.Critical,
                                LanguageSettings.Localize(StringCache.CachedText22(), StringCache.CachedText23()),
                                LanguageSettings.Localize(StringCache.CachedText24(), StringCache.CachedText25()),
                                LanguageSettings.Localize(StringCache.CachedText26(), StringCache.CachedText27()));
                        }
                        // The level escalates on the third consecutive timeout: the first two
                        // record Warning, the third and later record Critical, and the detail then
                        // adds the run length. Since Record only raises levels, the entry stays
                        // Critical until Configure.
                        bool repeated = _consecutiveTimeouts >= 3;
                        Record(StringCache.CachedText28(), repeated ? Parity2.Critical : Parity2.Warning,
                            repeated
                                ? LanguageSettings.Localize(StringCache.CachedText31(), StringCache.CachedText32())
                                : LanguageSettings.Localize(StringCache.CachedText29(), StringCache.CachedText30()),
                            string.Concat(_timeouts.ToString(), LanguageSettings.Localize(StringCache.CachedText33(), StringCache.CachedText34()), _requests.ToString(), LanguageSettings.Localize(StringCache.CachedText35(), StringCache.CachedText36()),
                                repeated
                                    ? string.Concat(StringCache.CachedText38(), _consecutiveTimeouts.ToString(), LanguageSettings.Localize(StringCache.CachedText39(), StringCache.CachedText40()))
                                    : StringCache.CachedText37()),
                            _isRtu
                                ? LanguageSettings.Localize(StringCache.CachedText43(), StringCache.CachedText44())
                                : LanguageSettings.Localize(StringCache.CachedText41(), StringCache.CachedText42()));
                        return;
                    }
                    // A device exception reply ends a timeout run and is reported with the device
                    // as its source.
                    case DeviceException slaveException:
                        _slaveExceptions++;
                        _consecutiveTimeouts = 0;
                        ReportException((byte)slaveException.ExceptionCode, (byte)slaveException.FunctionCode, true);
                        return;
                    case MismatchException protocolException:
                        _protocolErrors++;
                        _consecutiveTimeouts = 0;
                        // The key includes the message, so each distinct protocol error message
                        // gets its own entry and its own advice.
                        Record(string.Concat(StringCache.CachedText45(), protocolException.Message), Parity2.Critical,
                            LanguageSettings.Localize(StringCache.CachedText46(), StringCache.CachedText47()),
                            protocolException.Message,
                            GetProtocolAdvice(protocolException.Message));
                        return;
                    // IO errors leave the consecutive-timeout run unchanged.
                    case IOException ioException:
                        _ioErrors++;
                        Record(StringCache.CachedText48(), Parity2.Critical,
                            LanguageSettings.Localize(StringCache.CachedText49(), StringCache.CachedText50()),
                            ioException.Message,
                            _isRtu
                                ? LanguageSettings.Localize(StringCache.CachedText53(), StringCache.CachedText54())
                                : LanguageSettings.Localize(StringCache.CachedText51(), StringCache.CachedText52()));
                        return;
                    // Any other exception type gets one entry per type name, at Warning, with the
                    // default advice text.
                    default:
                        Record(string.Concat(StringCache.CachedText55(), error.GetType().Name), Parity2.Warning,
                            string.Concat(LanguageSettings.Localize(StringCache.CachedText56(), StringCache.CachedText57()), error.GetType().Name),
                            error.Message,
                            StringCache.CachedText0());
                        return;
                }
            }
        }

        /// <summary>
        /// Uses one shared key for frame-size problems, so too-short and incomplete responses merge
        /// into a single entry.
        /// </summary>
        private void AddFrameWarning(string detail)
        {
            Record(StringCache.CachedText58(), Parity2.Warning,
                LanguageSettings.Localize(StringCache.CachedText59(), StringCache.CachedText60()),
                detail,
                LanguageSettings.Localize(StringCache.CachedText61(), StringCache.CachedText62()));
        }

        /// <summary>
        /// Checks one received RTU frame against the last request in this order: unsolicited, echo,
        /// length, trailing bytes, CRC, unit, function. Length and CRC failures stop the analysis;
        /// unit and function mismatches are recorded and checking goes on.
        /// </summary>
        private void AnalyzeRtuResponse(byte[] frame)
        {
            // If there is no request, or the last one is older than three timeouts (3000 ms at the
            // default 1000), no request is waiting for this frame.
            if (_lastRequest == null || (DateTime.Now - _lastRequestTime).TotalMilliseconds > _timeoutMs * 3)
            {
                Record(StringCache.CachedText63(), Parity2.Warning,
                    LanguageSettings.Localize(StringCache.CachedText64(), StringCache.CachedText65()),
                    string.Concat(frame.Length.ToString(), LanguageSettings.Localize(StringCache.CachedText66(), StringCache.CachedText67())),
                    LanguageSettings.Localize(StringCache.CachedText68(), StringCache.CachedText69()));
                return;
            }
            byte[] request = _lastRequest;
            // A frame that begins with the exact request bytes is treated as this side's own
            // request echoed back.
            if (StartsWith(frame, request))
            {
                _echoes++;
                Record(StringCache.CachedText70(), Parity2.Warning,
                    LanguageSettings.Localize(StringCache.CachedText71(), StringCache.CachedText72()),
                    string.Concat(LanguageSettings.Localize(StringCache.CachedText73(), StringCache.CachedText74()), request.Length.ToString(), LanguageSettings.Localize(StringCache.CachedText75(), StringCache.CachedText76())),
                    LanguageSettings.Localize(StringCache.CachedText77(), StringCache.CachedText78()));
                if (frame.Length == request.Length)
                {
                    return;
                }
                // Drops the echoed prefix and analyzes the rest as the real reply; for example, 8
                // echoed bytes followed by a 9-byte reply leaves 9 bytes.
                frame = frame.AsSpan(request.Length).ToArray();
            }
            // An RTU frame with fewer than 4 bytes (unit, function and two CRC bytes) cannot be
            // valid.
            if (frame.Length < 4)
            {
                AddFrameWarning(string.Concat(LanguageSettings.Localize(StringCache.CachedText79(), StringCache.CachedText80()), frame.Length.ToString(), StringCache.CachedText81()));
                return;
            }
            // A result of 0 means the length cannot be read from the frame, which skips both
            // length checks.
            int expected = ExpectedResponseLength(frame);
            // Extra bytes after a frame whose first expected bytes pass the CRC are reported and
            // cut off, so the CRC and header checks below see only the frame itself.
            if (expected > 0 && frame.Length > expected && Toolkit.Framing.VerifyCrc(frame, expected))
            {
                Record(StringCache.CachedText82(), Parity2.Warning,
                    LanguageSettings.Localize(StringCache.CachedText83(), StringCache.CachedText84()),
                    string.Concat(LanguageSettings.Localize(StringCache.CachedText85(), StringCache.CachedText86()), expected.ToString(), LanguageSettings.Localize(StringCache.CachedText87(), StringCache.CachedText88()), frame.Length.ToString(), LanguageSettings.Localize(StringCache.CachedText37(), StringCache.CachedText89())),
                    LanguageSettings.Localize(StringCache.CachedText90(), StringCache.CachedText91()));
                frame = frame.AsSpan(0, expected).ToArray();
            }
            else if (expected > 0 && frame.Length < expected)
            {
                // A frame shorter than its declared length is incomplete; for example, function 3
                // with byte count 4 expects 9 bytes.
                AddFrameWarning(string.Concat(LanguageSettings.Localize(StringCache.CachedText92(), StringCache.CachedText93()), expected.ToString(), LanguageSettings.Localize(StringCache.CachedText94(), StringCache.CachedText95()), frame.Length.ToString(), StringCache.CachedText37()));
                return;
            }
            // Runs the CRC over the whole frame, possibly trimmed above; a failure here ends the
            // analysis.
            if (!Toolkit.Framing.VerifyCrc(frame, frame.Length))
            {
                _crcErrors++;
                Record(StringCache.CachedText96(), Parity2.Critical,
                    LanguageSettings.Localize(StringCache.CachedText97(), StringCache.CachedText98()),
                    string.Concat(_crcErrors.ToString(), LanguageSettings.Localize(StringCache.CachedText99(), StringCache.CachedText100())),
                    LanguageSettings.Localize(StringCache.CachedText101(), StringCache.CachedText102()));
                return;
            }
            // A unit mismatch is recorded, but analysis goes on to the function check.
            if (frame[0] != request[0])
            {
                Record(StringCache.CachedText103(), Parity2.Critical,
                    LanguageSettings.Localize(StringCache.CachedText104(), StringCache.CachedText105()),
                    string.Concat(LanguageSettings.Localize(StringCache.CachedText106(), StringCache.CachedText107()), request[0].ToString(), LanguageSettings.Localize(StringCache.CachedText108(), StringCache.CachedText109()), frame[0].ToString(), StringCache.CachedText37()),
                    LanguageSettings.Localize(StringCache.CachedText110(), StringCache.CachedText111()));
            }
            // Clears bit 7, which Modbus sets on exception replies, so an exception to the same
            // function still matches the request.
            byte function = (byte)(frame[1] & 127);
            if (function != request[1])
            {
                Record(StringCache.CachedText112(), Parity2.Critical,
                    LanguageSettings.Localize(StringCache.CachedText113(), StringCache.CachedText114()),
                    string.Concat(LanguageSettings.Localize(StringCache.CachedText115(), StringCache.CachedText116()), request[1].ToString(StringCache.CachedText117()), LanguageSettings.Localize(StringCache.CachedText118(), StringCache.CachedText119()), function.ToString(StringCache.CachedText117()), StringCache.CachedText37()),
                    LanguageSettings.Localize(StringCache.CachedText120(), StringCache.CachedText121()));
            }
        }

        /// <summary>
        /// Checks a received Modbus TCP frame: first the MBAP header fields, then the transaction
        /// and unit id against the last request, then a gateway exception. Only a frame that is too
        /// short stops early; every other problem is recorded and checking goes on.
        /// </summary>
        private void AnalyzeTcpResponse(byte[] frame)
        {
            // Needs the 7-byte MBAP header plus at least one function byte.
            if (frame.Length < 8)
            {
                Record(StringCache.CachedText122(), Parity2.Critical,
                    LanguageSettings.Localize(StringCache.CachedText123(), StringCache.CachedText124()),
                    LanguageSettings.Localize(StringCache.CachedText125(), StringCache.CachedText126()) + frame.Length.ToString() + LanguageSettings.Localize(StringCache.CachedText127(), StringCache.CachedText128()),
                    LanguageSettings.Localize(StringCache.CachedText129(), StringCache.CachedText130()));
                return;
            }
            // Reads big-endian header fields: bytes 2-3 hold the protocol id and bytes 4-5 the
            // length.
            int protocolId = frame[2] << 8 | frame[3];
            int length = frame[4] << 8 | frame[5];
            if (protocolId != 0)
            {
                Record(StringCache.CachedText131(), Parity2.Critical,
                    LanguageSettings.Localize(StringCache.CachedText132(), StringCache.CachedText133()),
                    StringCache.CachedText134() + protocolId.ToString() + StringCache.CachedText37(),
                    LanguageSettings.Localize(StringCache.CachedText135(), StringCache.CachedText136()));
            }
            // The length field counts the unit id and the PDU, meaning everything after byte 5, so
            // an 11-byte frame must carry length 5.
            if (length != frame.Length - 6)
            {
                Record(StringCache.CachedText137(), Parity2.Critical,
                    LanguageSettings.Localize(StringCache.CachedText138(), StringCache.CachedText139()),
                    LanguageSettings.Localize(StringCache.CachedText140(), StringCache.CachedText141()) + length.ToString() + LanguageSettings.Localize(StringCache.CachedText142(), StringCache.CachedText143()) + (frame.Length - 6).ToString() + StringCache.CachedText37(),
                    LanguageSettings.Localize(StringCache.CachedText144(), StringCache.CachedText145()));
            }
            // Compares only when the stored request holds a full header through the unit id at
            // byte 6.
            if (_lastRequest != null && _lastRequest.Length >= 7)
            {
                int transactionId = frame[0] << 8 | frame[1];
                int expectedId = _lastRequest[0] << 8 | _lastRequest[1];
                if (transactionId != expectedId)
                {
                    Record(StringCache.CachedText146(), Parity2.Warning,
                        LanguageSettings.Localize(StringCache.CachedText147(), StringCache.CachedText148()),
                        LanguageSettings.Localize(StringCache.CachedText149(), StringCache.CachedText93()) + expectedId.ToString() + LanguageSettings.Localize(StringCache.CachedText150(), StringCache.CachedText151()) + transactionId.ToString() + StringCache.CachedText37(),
                        LanguageSettings.Localize(StringCache.CachedText152(), StringCache.CachedText153()));
                }
                if (frame[6] != _lastRequest[6])
                {
                    Record(StringCache.CachedText154(), Parity2.Warning,
                        LanguageSettings.Localize(StringCache.CachedText155(), StringCache.CachedText156()),
                        LanguageSettings.Localize(StringCache.CachedText157(), StringCache.CachedText158()) + _lastRequest[6].ToString() + LanguageSettings.Localize(StringCache.CachedText159(), StringCache.CachedText160()) + frame[6].ToString() + StringCache.CachedText37(),
                        LanguageSettings.Localize(StringCache.CachedText161(), StringCache.CachedText162()));
                }
            }
            // Looks for the exception bit on the function byte together with exception code 11,
            // the Modbus code for a gateway target device that failed to respond.
            if (frame.Length >= 9 && (frame[7] & 128) != 0 && frame[8] == 11)
            {
                Record(StringCache.CachedText163(), Parity2.Critical,
                    LanguageSettings.Localize(StringCache.CachedText164(), StringCache.CachedText165()),
                    LanguageSettings.Localize(StringCache.CachedText166(), StringCache.CachedText167()),
                    LanguageSettings.Localize(StringCache.CachedText168(), StringCache.CachedText169()));
            }
        }

        /// <summary>
        /// Adds the gap since the previous accepted request; the first call only stores the time,
        /// so n calls give n-1 intervals. For example, requests at 0, 100 and 300 ms give a sum of
        /// 300 over 2 intervals, an average of 150 ms.
        /// </summary>
        private void TrackPollInterval()
        {
            DateTime now = DateTime.Now;
            if (_lastPoll != default(DateTime))
            {
                _pollIntervalSum += (now - _lastPoll).TotalMilliseconds;
                _pollIntervals++;
            }
            _lastPoll = now;
        }

        /// <summary>
        /// Checks a request received in slave RTU mode for size, then CRC, then unit address. Only
        /// requests that pass all three count as valid and feed the poll-interval average.
        /// </summary>
        private void AnalyzeRtuRequest(byte[] frame)
        {
            if (frame.Length < 4)
            {
                Record(StringCache.CachedText58(), Parity2.Warning,
                    LanguageSettings.Localize(StringCache.CachedText170(), StringCache.CachedText171()),
                    string.Concat(LanguageSettings.Localize(StringCache.CachedText79(), StringCache.CachedText80()), frame.Length.ToString(), StringCache.CachedText81()),
                    LanguageSettings.Localize(StringCache.CachedText172(), StringCache.CachedText173()));
                return;
            }
            // Unlike responses, trailing bytes after a CRC-valid prefix of the expected length are
            // dropped silently before the CRC check.
            int expected = ExpectedRequestLength(frame);
            byte[] request = expected > 0 && frame.Length > expected && Toolkit.Framing.VerifyCrc(frame, expected) ? frame.AsSpan(0, expected).ToArray() : frame;
            if (!Toolkit.Framing.VerifyCrc(request, request.Length))
            {
                _crcErrors++;
                Record(StringCache.CachedText96(), Parity2.Critical,
                    LanguageSettings.Localize(StringCache.CachedText174(), StringCache.CachedText175()),
                    string.Concat(_crcErrors.ToString(), LanguageSettings.Localize(StringCache.CachedText176(), StringCache.CachedText177())),
                    LanguageSettings.Localize(StringCache.CachedText178(), StringCache.CachedText179()));
                return;
            }
            byte unit = request[0];
            // Unit 0 is the Modbus broadcast address and is accepted along with this unit's own
            // id.
            if (unit != _unitId && unit != 0)
            {
                // Counts each foreign unit, then lists the five most frequent as unit and count
                // for the detail text.
                _foreignUnits[unit] = _foreignUnits.TryGetValue(unit, out int count) ? count + 1 : 1;
                string units = string.Join(StringCache.CachedText38(), _foreignUnits
                    .OrderByDescending(p => p.Value)
                    .Take(5)
                    .Select(p => p.Key.ToString() + StringCache.CachedText214() + p.Value.ToString() + StringCache.CachedText741()));
                // While no request has matched yet, foreign traffic is recorded as Warning; once
                // any request has matched, it is only Info.
                bool noneMatched = _validRequests == 0;
                Record(StringCache.CachedText180(), noneMatched ? Parity2.Warning : Parity2.Info,
                    noneMatched
                        ? LanguageSettings.Localize(StringCache.CachedText183(), StringCache.CachedText184())
                        : LanguageSettings.Localize(StringCache.CachedText181(), StringCache.CachedText182()),
                    string.Concat(LanguageSettings.Localize(StringCache.CachedText185(), StringCache.CachedText186()), units, LanguageSettings.Localize(StringCache.CachedText187(), StringCache.CachedText188()), _unitId.ToString(), StringCache.CachedText37()),
                    noneMatched
                        ? LanguageSettings.Localize(StringCache.CachedText191(), StringCache.CachedText192())
                        : LanguageSettings.Localize(StringCache.CachedText189(), StringCache.CachedText190()));
                return;
            }
            _validRequests++;
            TrackPollInterval();
        }

        /// <summary>
        /// Checks a request received in slave TCP mode. Frames under 8 bytes are ignored without an
        /// entry, and a nonzero protocol id is recorded but does not stop the request from
        /// counting.
        /// </summary>
        private void AnalyzeTcpRequest(byte[] frame)
        {
            if (frame.Length < 8)
            {
                return;
            }
            if ((frame[2] << 8 | frame[3]) != 0)
            {
                Record(StringCache.CachedText131(), Parity2.Critical,
                    LanguageSettings.Localize(StringCache.CachedText193(), StringCache.CachedText194()),
                    StringCache.CachedText134() + (frame[2] << 8 | frame[3]).ToString() + StringCache.CachedText37(),
                    LanguageSettings.Localize(StringCache.CachedText195(), StringCache.CachedText196()));
            }
            // With _anyUnit, every unit id is accepted. The poll interval below is tracked whether
            // or not the unit matched.
            if (!_anyUnit && frame[6] != _unitId)
            {
                Record(StringCache.CachedText154(), Parity2.Warning,
                    LanguageSettings.Localize(StringCache.CachedText197(), StringCache.CachedText198()),
                    LanguageSettings.Localize(StringCache.CachedText199(), StringCache.CachedText200()) + frame[6].ToString() + LanguageSettings.Localize(StringCache.CachedText201(), StringCache.CachedText202()) + _unitId.ToString() + LanguageSettings.Localize(StringCache.CachedText203(), StringCache.CachedText204()),
                    LanguageSettings.Localize(StringCache.CachedText205(), StringCache.CachedText206()));
            }
            else
            {
                _validRequests++;
            }
            TrackPollInterval();
        }

        /// <summary>
        /// Inspects this side's own slave reply for an exception. RTU strips the unit byte and two
        /// CRC bytes, so a 5-byte frame gives a 2-byte PDU; TCP skips the 7-byte MBAP header.
        /// Frames that are too short give an empty PDU and are ignored.
        /// </summary>
        private void AnalyzeOwnResponse(byte[] frame)
        {
            byte[] pdu = _isRtu
                ? (frame.Length >= 4 ? frame.AsSpan(1, frame.Length - 3).ToArray() : Array.Empty<byte>())
                : (frame.Length >= 8 ? frame.AsSpan(7).ToArray() : Array.Empty<byte>());
            // An exception PDU is a function byte with bit 7 set, followed by the exception code.
            if (pdu.Length >= 2 && (pdu[0] & 128) != 0)
            {
                _exceptionResponses++;
                ReportException(pdu[1], (byte)(pdu[0] & 127), false);
            }
        }

        /// <summary>
        /// Builds an entry for one exception, either from the device (fromDevice) or sent by this
        /// side. The key combines exception and function code, so each pair is tracked separately.
        /// </summary>
        private void ReportException(byte exceptionCode, byte functionCode, bool fromDevice)
        {
            string source = fromDevice
                ? LanguageSettings.Localize(StringCache.CachedText209(), StringCache.CachedText210())
                : LanguageSettings.Localize(StringCache.CachedText207(), StringCache.CachedText208());
            string detail = source + LanguageSettings.Localize(StringCache.CachedText211(), StringCache.CachedText212()) + exceptionCode.ToString(StringCache.CachedText213()) + StringCache.CachedText214() + ModbusFrameFormatter.GetExceptionName(exceptionCode) + LanguageSettings.Localize(StringCache.CachedText215(), StringCache.CachedText216()) + functionCode.ToString(StringCache.CachedText117()) + StringCache.CachedText37();
            // Picks advice by standard exception code: 5 and 6 share one text, as do the gateway
            // codes 10 and 11, and any other code gets the default text.
            string advice = exceptionCode switch
            {
                1 => LanguageSettings.Localize(StringCache.CachedText217(), StringCache.CachedText218()),
                2 => fromDevice
                    ? LanguageSettings.Localize(StringCache.CachedText221(), StringCache.CachedText222())
                    : LanguageSettings.Localize(StringCache.CachedText219(), StringCache.CachedText220()),
                3 => LanguageSettings.Localize(StringCache.CachedText223(), StringCache.CachedText224()),
                4 => LanguageSettings.Localize(StringCache.CachedText225(), StringCache.CachedText226()),
                5 or 6 => LanguageSettings.Localize(StringCache.CachedText227(), StringCache.CachedText228()),
                10 or 11 => LanguageSettings.Localize(StringCache.CachedText229(), StringCache.CachedText230()),
                _ => StringCache.CachedText0(),
            };
            // Codes 1, 2 and 11 raise the entry to Critical; all other codes raise it to Warning.
            Record(StringCache.CachedText231() + exceptionCode.ToString() + StringCache.CachedText232() + functionCode.ToString(),
                exceptionCode == 2 || exceptionCode == 1 || exceptionCode == 11 ? Parity2.Critical : Parity2.Warning,
                LanguageSettings.Localize(StringCache.CachedText233(), StringCache.CachedText234()) + exceptionCode.ToString(StringCache.CachedText213()) + StringCache.CachedText235() + ModbusFrameFormatter.GetExceptionName(exceptionCode),
                detail,
                advice);
        }

        /// <summary>
        /// Picks advice by matching substrings of the exception message; the first match in this
        /// order wins, so the order matters when a message holds several.
        /// </summary>
        private static string GetProtocolAdvice(string message)
        {
            if (message.Contains(StringCache.CachedText236()))
            {
                return LanguageSettings.Localize(StringCache.CachedText237(), StringCache.CachedText238());
            }
            if (message.Contains(StringCache.CachedText239()))
            {
                return LanguageSettings.Localize(StringCache.CachedText240(), StringCache.CachedText241());
            }
            if (message.Contains(StringCache.CachedText242()))
            {
                return LanguageSettings.Localize(StringCache.CachedText243(), StringCache.CachedText244());
            }
            if (message.Contains(StringCache.CachedText154()))
            {
                return LanguageSettings.Localize(StringCache.CachedText245(), StringCache.CachedText246());
            }
            if (message.Contains(StringCache.CachedText247()))
            {
                return LanguageSettings.Localize(StringCache.CachedText248(), StringCache.CachedText249());
            }
            return LanguageSettings.Localize(StringCache.CachedText250(), StringCache.CachedText251());
        }

        /// <summary>
        /// Compares byte by byte; returns false when data is shorter than the prefix and true for
        /// an empty prefix.
        /// </summary>
        private static bool StartsWith(byte[] data, byte[] prefix)
        {
            if (data.Length < prefix.Length)
            {
                return false;
            }
            for (int i = 0; i < prefix.Length; i++)
            {
                if (data[i] != prefix[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the expected RTU response length read from its header, or 0 when unknown.
        /// Exception replies are 5 bytes: unit, function, code and CRC. Reads 1-4 and 23 carry a
        /// byte count at index 2, so a byte count of 6 gives 5+6=11. Writes 5, 6, 15 and 16 are 8
        /// bytes; function 22 is 10.
        /// </summary>
        private static int ExpectedResponseLength(byte[] frame)
        {
            if (frame.Length < 2)
            {
                return 0;
            }
            byte function = frame[1];
            if ((function & 128) != 0)
            {
                return 5;
            }
            return function switch
            {
                1 or 2 or 3 or 4 or 23 => frame.Length >= 3 ? 5 + frame[2] : 0,
                5 or 6 or 15 or 16 => 8,
                22 => 10,
                _ => 0,
            };
        }

        /// <summary>
        /// Returns the expected RTU request length, or 0 when unknown. Functions 1-6 are fixed
        /// 8-byte requests. Functions 15 and 16 add the byte count at index 6 to 9 header and CRC
        /// bytes, so 4 data bytes give 13. Function 22 is 10.
        /// </summary>
        private static int ExpectedRequestLength(byte[] frame)
        {
            if (frame.Length < 2)
            {
                return 0;
            }
            return frame[1] switch
            {
                >= 1 and <= 6 => 8,
                15 or 16 => frame.Length >= 7 ? 9 + frame[6] : 0,
                22 => 10,
                _ => 0,
            };
        }

        /// <summary>
        /// Merges a finding into the entry for its key; the caller must hold _lock. The level only
        /// goes up, while the texts are replaced by the latest call and the count and last-seen
        /// time advance on every call.
        /// </summary>
        private void Record(string key, Parity2 level, string title, string detail, string advice)
        {
            if (!_entries.TryGetValue(key, out LogEntry? entry))
            {
                entry = new LogEntry { Key = key };
                _entries[key] = entry;
            }
            if (level > entry.Level)
            {
                entry.Level = level;
            }
            entry.Title = title;
            entry.Detail = detail;
            entry.Advice = advice;
            entry.Count++;
            entry.LastSeen = DateTime.Now;
        }

        /// <summary>
        /// Returns copies sorted by level, then newest first, so callers can read them outside the
        /// lock without seeing later updates.
        /// </summary>
        public List<LogEntry> Snapshot()
        {
            lock (_lock)
            {
                return _entries.Values
                    .OrderByDescending(e => e.Level)
                    .ThenByDescending(e => e.LastSeen)
                    .Select(e => new LogEntry
                    {
                        Key = e.Key,
                        Level = e.Level,
                        Title = e.Title,
                        Detail = e.Detail,
                        Advice = e.Advice,
                        Count = e.Count,
                        LastSeen = e.LastSeen
                    })
                    .ToList();
            }
        }

        /// <summary>
        /// Sums up the overall state as the highest entry level plus a hint. With no traffic at all
        /// it returns Info; with traffic but no entries, Ok; any worst level other than Critical or
        /// Warning also maps to Ok.
        /// </summary>
        public (Parity2 Worst, string Hint) GetHealth()
        {
            lock (_lock)
            {
                if (_requests == 0 && _received == 0 && _sent == 0)
                {
                    return (Parity2.Info, LanguageSettings.Localize(StringCache.CachedText252(), StringCache.CachedText253()));
                }
                Parity2 worst = _entries.Count == 0 ? Parity2.Ok : _entries.Values.Max(e => e.Level);
                return worst switch
                {
                    Parity2.Critical => (worst, LanguageSettings.Localize(StringCache.CachedText254(), StringCache.CachedText255())),
                    Parity2.Warning => (worst, LanguageSettings.Localize(StringCache.CachedText256(), StringCache.CachedText257())),
                    _ => (Parity2.Ok, LanguageSettings.Localize(StringCache.CachedText258(), StringCache.CachedText259())),
                };
            }
        }

        /// <summary>
        /// Builds a one-string summary whose fields depend on master or slave mode.
        /// </summary>
        public string BuildReport()
        {
            lock (_lock)
            {
                if (_isMaster)
                {
                    // Takes min, average and max over the kept latencies, at most the last 500
                    // successes.
                    string latency = _latencies.Count == 0
                        ? StringCache.CachedText262()
                        : _latencies.Min().ToString(StringCache.CachedText6()) + StringCache.CachedText260() + _latencies.Average().ToString(StringCache.CachedText6()) + StringCache.CachedText260() + _latencies.Max().ToString(StringCache.CachedText6()) + StringCache.CachedText261();
                    // Gives the percentage of finished requests that succeeded, or 0 when there
                    // are none; for example, 45 of 50 gives 90.
                    double successRate = _requests == 0 ? 0d : 100d * _successes / _requests;
                    return LanguageSettings.Localize(StringCache.CachedText263(), StringCache.CachedText264())
                        + _requests.ToString()
                        + StringCache.CachedText265()
                        + LanguageSettings.Localize(StringCache.CachedText266(), StringCache.CachedText267())
                        + _successes.ToString()
                        + StringCache.CachedText214()
                        + successRate.ToString(StringCache.CachedText268())
                        + StringCache.CachedText269()
                        + _timeouts.ToString()
                        + StringCache.CachedText265()
                        + LanguageSettings.Localize(StringCache.CachedText270(), StringCache.CachedText271())
                        + _slaveExceptions.ToString()
                        + StringCache.CachedText265()
                        + LanguageSettings.Localize(StringCache.CachedText272(), StringCache.CachedText273())
                        + (_protocolErrors + _crcErrors).ToString()
                        + (_echoes > 0 ? StringCache.CachedText265() + LanguageSettings.Localize(StringCache.CachedText274(), StringCache.CachedText275()) + _echoes.ToString() : StringCache.CachedText0())
                        + StringCache.CachedText265()
                        + LanguageSettings.Localize(StringCache.CachedText276(), StringCache.CachedText277())
                        + latency;
                }
                // Averages the gaps between accepted requests recorded by TrackPollInterval; this
                // needs at least two accepted requests.
                string interval = _pollIntervals == 0
                    ? StringCache.CachedText262()
                    : (_pollIntervalSum / _pollIntervals).ToString(StringCache.CachedText6()) + StringCache.CachedText261();
                return LanguageSettings.Localize(StringCache.CachedText278(), StringCache.CachedText279())
                    + _received.ToString()
                    + StringCache.CachedText265()
                    + LanguageSettings.Localize(StringCache.CachedText280(), StringCache.CachedText281())
                    + _validRequests.ToString()
                    + StringCache.CachedText265()
                    + LanguageSettings.Localize(StringCache.CachedText282(), StringCache.CachedText283())
                    + _sent.ToString()
                    + StringCache.CachedText265()
                    + LanguageSettings.Localize(StringCache.CachedText284(), StringCache.CachedText285())
                    + _exceptionResponses.ToString()
                    + StringCache.CachedText265()
                    + LanguageSettings.Localize(StringCache.CachedText286(), StringCache.CachedText287())
                    + _crcErrors.ToString()
                    + StringCache.CachedText265()
                    + LanguageSettings.Localize(StringCache.CachedText288(), StringCache.CachedText289())
                    + interval;
            }
        }
    }
}

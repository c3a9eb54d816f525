/*
 * Serves one accepted TCP connection as an HTTP-style request/response session.
 * RunReceiveLoopAsync checks the peer against the allow and deny lists, wraps the stream in a
 * buffered writer and calls ProcessRequestAsync once per request. It stops when a request ends the
 * connection or the per-connection request cap is reached. Each request resets per-request state,
 * reads the request line and header lines byte by byte, reads any body, then offers the session to
 * a chain of external handlers before falling back to a file under RootFolder. Handlers reply
 * through the Send* methods, which write a header block via WriteResponseHeader and
 * WriteCommonHeaders and then write the body straight to the underlying stream; keepAlive,
 * bodyLengthKnown and closeConnection decide whether the connection is reused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using App.Text;
using Toolkit;
namespace Transport
{
    public sealed class ClientSession
    {
        /// <summary>
        /// The four ReplyKind values are the kind argument that WriteResponseHeader switches on;
        /// any other kind writes no first line, only the shared header lines.
        /// </summary>
        public const int ReplyKindPlain = 0;

        public const int ReplyKindLinked = 1;

        public const int ReplyKindSigned = 2;

        public const int ReplyKindRedirect = 3;

        /// <summary>
        /// Accepted connection; its stream is used unless customStream is set, and it is closed
        /// when RunReceiveLoopAsync ends.
        /// </summary>
        private readonly TcpClient client;

        /// <summary>
        /// Set only by the two-argument constructor; when non-null it replaces the network stream
        /// for both reading and writing, while endpoints, timeouts and closing still go through
        /// client.
        /// </summary>
        private readonly Stream customStream;

        /// <summary>
        /// Created only in RunReceiveLoopAsync, so every write method assumes the receive loop has
        /// started; text goes through its buffer, while bodies go to BaseStream directly.
        /// </summary>
        private StreamWriter writer;

        /// <summary>
        /// When false, UpdateKeepAlive always turns keep-alive off, so each connection serves one
        /// request.
        /// </summary>
        private bool enabled = true;

        /// <summary>
        /// Applied as the socket receive timeout from the second request on, and advertised in
        /// whole seconds in the keep-alive header (5000 gives 5).
        /// </summary>
        private int timeoutMs = 5000;

        /// <summary>
        /// Caps requests per connection in RunReceiveLoopAsync (the default 100 allows exactly 100)
        /// and is also written into the keep-alive header line.
        /// </summary>
        private int maxHeaderLines = 100;

        /// <summary>
        /// Per-request flag set by UpdateKeepAlive from the header lines and the request line.
        /// </summary>
        private bool keepAlive;

        /// <summary>
        /// True once the header block declared a body length or an empty body; without it the end
        /// of the body is not marked, so the connection is not reused.
        /// </summary>
        private bool bodyLengthKnown;

        /// <summary>
        /// Set by paths that write an unframed or incomplete body (envelopes, short file reads,
        /// rejected uploads); makes the loop stop after the current request.
        /// </summary>
        private bool closeConnection;

        /// <summary>
        /// Set for requests whose method matches the second method prefix; while true, WriteText,
        /// WriteBytes, SendEnvelope and the file body loop write nothing, though header blocks are
        /// still written.
        /// </summary>
        private bool isClosed;

        public bool IsClosed
        {
            get
            {
                return this.isClosed;
            }
        }

        /// <summary>
        /// Default upload cap in bytes (8 × 1024 × 1024) for ReadBodyAsync; static, so it is shared
        /// by every session.
        /// </summary>
        public static int MaxUploadBytes = 8388608;

        /// <summary>
        /// Per-path upload caps that override MaxUploadBytes; keys are matched exactly against
        /// RequestPath as parsed from the request line, before any suffix stripping or mapping.
        /// </summary>
        public static Dictionary<string, int> PerTypeLimits = new Dictionary<string, int>();

        /// <summary>
        /// Header lines of the current request as parsed by HeaderCollection.ParseHeader; replaced
        /// with a fresh instance for each request.
        /// </summary>
        private HeaderCollection settings;

        /// <summary>
        /// Query string, form fields and non-file multipart fields of the current request, all
        /// merged into one collection.
        /// </summary>
        private QueryParams variables;

        private string receivedText;

        private byte[] receivedBytes = new byte[0];

        /// <summary>
        /// Multipart parts that carry a file name; they are kept whole instead of being turned into
        /// Variables.
        /// </summary>
        private List<MimePart> deferredItems = new List<MimePart>();

        private string requestPath;

        /// <summary>
        /// Raw first line of the request with control bytes removed by ReadLine.
        /// </summary>
        private string commandLine;

        /// <summary>
        /// Remote endpoint text from EndPoint.ToString; NormalizeHost strips the port before it is
        /// compared or resolved.
        /// </summary>
        private string clientId;

        /// <summary>
        /// Filled from the local endpoint's port in RunReceiveLoopAsync.
        /// </summary>
        private int remotePort;

        private HandlerRegistry router;

        private MessageRouter.MessageHandler callback;

        private DailyCounterStore listener;

        private string prefix;

        private string rootFolder;

        /// <summary>
        /// Passed as maxAge when the fallback path serves a file; reset to 0 for each request.
        /// </summary>
        private int extraValue;

        private bool isLogging;

        private bool isBinary;

        private bool isCompressed;

        private bool isDisabled;

        /// <summary>
        /// Both lists hold host strings compared by IsClientAllowed after NormalizeHost; an empty
        /// allow list admits every host not on the deny list.
        /// </summary>
        private readonly List<string> allowList;

        private readonly List<string> denyList;

        /// <summary>
        /// Extra lines built by AddHeaderLine; written after footerLines in each header block and
        /// cleared for each request.
        /// </summary>
        private readonly List<string> headerLines = new List<string>();

        /// <summary>
        /// Extra name/value lines built by AddFooterLine; they are written inside the header block,
        /// before headerLines.
        /// </summary>
        private readonly List<string> footerLines = new List<string>();

        /// <summary>
        /// Set by the two-argument constructor; makes IsTrustedAgent return true, which changes
        /// Protocol and the attributes AddHeaderLine appends.
        /// </summary>
        private bool useLegacyMode;

        public bool Enabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }

        public int TimeoutMs
        {
            get { return this.timeoutMs; }
            set { this.timeoutMs = value; }
        }

        public int MaxHeaderLines
        {
            get { return this.maxHeaderLines; }
            set { this.maxHeaderLines = value; }
        }

        public HeaderCollection Settings
        {
            get { return this.settings; }
            private set { this.settings = value; }
        }

        public QueryParams Variables
        {
            get { return this.variables; }
            private set { this.variables = value; }
        }

        public string ReceivedText
        {
            get { return this.receivedText; }
            private set { this.receivedText = value; }
        }

        public byte[] ReceivedBytes
        {
            get { return this.receivedBytes; }
            private set { this.receivedBytes = value; }
        }

        public List<MimePart> DeferredItems
        {
            get { return this.deferredItems; }
            private set { this.deferredItems = value; }
        }

        /// <summary>
        /// The public setter lets handlers steer the reply URL: SendPlainCommand and
        /// SendSecureCommand store a path here so BuildRedirectUrl picks it up.
        /// </summary>
        public string RequestPath
        {
            get { return this.requestPath; }
            set { this.requestPath = value; }
        }

        public string CommandLine
        {
            get { return this.commandLine; }
            private set { this.commandLine = value; }
        }

        public string ClientId
        {
            get { return this.clientId; }
            private set { this.clientId = value; }
        }

        public int RemotePort
        {
            get { return this.remotePort; }
            private set { this.remotePort = value; }
        }

        public HandlerRegistry Router
        {
            get { return this.router; }
            set { this.router = value; }
        }

        public MessageRouter.MessageHandler Callback
        {
            get { return this.callback; }
            set { this.callback = value; }
        }

        public DailyCounterStore Listener
        {
            get { return this.listener; }
            set { this.listener = value; }
        }

        public string Prefix
        {
            get { return this.prefix; }
            set { this.prefix = value; }
        }

        public string RootFolder
        {
            get { return this.rootFolder; }
            set { this.rootFolder = value; }
        }

        public int ExtraValue
        {
            get { return this.extraValue; }
            set { this.extraValue = value; }
        }

        public bool IsLogging
        {
            get { return this.isLogging; }
            set { this.isLogging = value; }
        }

        public bool IsBinary
        {
            get { return this.isBinary; }
            set { this.isBinary = value; }
        }

        public bool IsCompressed
        {
            get { return this.isCompressed; }
            set { this.isCompressed = value; }
        }

        public bool IsDisabled
        {
            get { return this.isDisabled; }
            set { this.isDisabled = value; }
        }

        public List<string> AllowList
        {
            get { return this.allowList; }
        }

        public List<string> DenyList
        {
            get { return this.denyList; }
        }

        /// <summary>
        /// The Current* and LoggingActive properties are plain aliases of the properties above and
        /// share their storage.
        /// </summary>
        public QueryParams CurrentVariables
        {
            get { return this.Variables; }
        }

        public HeaderCollection CurrentSettings
        {
            get { return this.Settings; }
        }

        public string CurrentRequestPath
        {
            get { return this.RequestPath; }
            set { this.RequestPath = value; }
        }

        public string CurrentRootFolder
        {
            get { return this.RootFolder; }
            set { this.RootFolder = value; }
        }

        public string CurrentPrefix
        {
            get { return this.Prefix; }
        }

        public int CurrentExtraValue
        {
            get { return this.ExtraValue; }
            set { this.ExtraValue = value; }
        }

        public bool LoggingActive
        {
            get { return this.IsLogging; }
        }

        /// <summary>
        /// Builds a session over the client's own stream; string fields start empty rather than
        /// null so the Length and EndsWith calls in request handling do not meet null.
        /// </summary>
        public ClientSession(TcpClient client)
        {
            this.client = client;
            this.customStream = null;
            this.IsLogging = false;
            this.Settings = new HeaderCollection();
            this.Variables = new QueryParams();
            this.ReceivedText = string.Empty;
            this.RequestPath = string.Empty;
            this.CommandLine = string.Empty;
            this.ClientId = string.Empty;
            this.RemotePort = 0;
            this.Prefix = string.Empty;
            this.RootFolder = string.Empty;
            this.allowList = new List<string>();
            this.denyList = new List<string>();
        }

        /// <summary>
        /// Same as the one-argument constructor, but reads and writes through stream instead of the
        /// client's stream and turns on UseLegacyMode.
        /// </summary>
        public ClientSession(TcpClient client, Stream stream)
        {
            this.client = client;
            this.customStream = stream;
            this.UseLegacyMode = true;
            this.IsLogging = false;
            this.Settings = new HeaderCollection();
            this.Variables = new QueryParams();
            this.ReceivedText = string.Empty;
            this.RequestPath = string.Empty;
            this.CommandLine = string.Empty;
            this.ClientId = string.Empty;
            this.RemotePort = 0;
            this.Prefix = string.Empty;
            this.RootFolder = string.Empty;
            this.allowList = new List<string>();
            this.denyList = new List<string>();
        }

        /// <summary>
        /// Buffers text in the writer; nothing reaches the client until FlushWriter or a header
        /// block flushes. Dropped while isClosed.
        /// </summary>
        public void WriteText(string text)
        {
            if (this.isClosed)
            {
                return;
            }
            if (this.IsLogging)
            {
                Logger.LogDebugTagged(StringTable.GetString526() + text);
            }
            this.writer.Write(text);
        }

        /// <summary>
        /// Writes straight to the underlying stream, skipping the writer's buffer, so any text
        /// still buffered must be flushed first or it would arrive after these bytes;
        /// WriteCommonHeaders flushes at its end for this reason.
        /// </summary>
        public void WriteBytes(byte[] data, int count)
        {
            if (this.isClosed)
            {
                return;
            }
            if (this.IsLogging)
            {
                Logger.LogDebugTagged(StringTable.GetString527() + count.ToString());
            }
            this.writer.BaseStream.Write(data, 0, count);
        }

        /// <summary>
        /// Async twin of WriteBytes with the same isClosed and ordering rules.
        /// </summary>
        public async Task WriteBytesAsync(byte[] data, int count)
        {
            if (this.isClosed)
            {
                return;
            }
            if (this.IsLogging)
            {
                Logger.LogDebugTagged(StringTable.GetString527() + count.ToString());
            }
            await this.writer.BaseStream.WriteAsync(data, 0, count);
        }

        public void FlushWriter()
        {
            this.writer.Flush();
        }

        public async Task FlushWriterAsync()
        {
            await this.writer.FlushAsync();
        }

        /// <summary>
        /// SendText, SendBytes and Flush2 forward unchanged to WriteText, WriteBytes and
        /// FlushWriter.
        /// </summary>
        public void SendText(string text)
        {
            this.WriteText(text);
        }

        public void SendBytes(byte[] data, int count)
        {
            this.WriteBytes(data, count);
        }

        public void Flush2()
        {
            this.FlushWriter();
        }

        /// <summary>
        /// Writes a complete header block for a body of length bytes; a length of 0 here counts as
        /// unknown (emptyBody false), which leaves bodyLengthKnown false and stops keep-alive.
        /// </summary>
        public void SendResponse(string contentType, int length, int kind, int maxAge)
        {
            this.WriteResponseHeader(contentType, (long) length, kind, maxAge, false);
        }

        public void SendResponse(string contentType, long length, int kind, int maxAge)
        {
            this.WriteResponseHeader(contentType, length, kind, maxAge, false);
        }

        /// <summary>
        /// Writes the first line chosen by kind, the content-type line, a caching line, a length
        /// line, then the shared lines from WriteCommonHeaders, which flushes. Kinds 1 and 2 add a
        /// line with the URL from BuildRedirectUrl right after the first line. The body is left to
        /// the caller.
        /// </summary>
        private void WriteResponseHeader(string contentType, long length, int kind, int maxAge, bool emptyBody)
        {
            switch (kind)
            {
            case 0:
                this.writer.WriteLine(StringTable.GetString528());
                break;
            case 1:
                this.writer.WriteLine(StringTable.GetString529());
                this.writer.WriteLine(this.BuildRedirectUrl());
                break;
            case 2:
                this.writer.WriteLine(StringTable.GetString530());
                this.writer.WriteLine(this.BuildRedirectUrl());
                break;
            case 3:
                this.writer.WriteLine(StringTable.GetString531());
                break;
            }
            this.writer.WriteLine(StringTable.GetString532() + contentType);
            // A positive maxAge is written as a number; zero or negative selects the other fixed
            // line instead.
            if (maxAge > 0)
            {
                this.writer.WriteLine(StringTable.GetString533() + maxAge.ToString());
            }
            else
            {
                this.writer.WriteLine(StringTable.GetString534());
            }
            // Three outcomes: a positive length is declared; zero with emptyBody declares an empty
            // body; zero without it leaves the end of the body to the connection closing. Only the
            // first two allow the connection to be reused.
            if (length > 0L)
            {
                this.writer.WriteLine(StringTable.GetString535() + length.ToString());
                this.bodyLengthKnown = true;
            }
            else
            {
                if (emptyBody)
                {
                    this.writer.WriteLine(StringTable.GetString536());
                    this.bodyLengthKnown = true;
                }
                else
                {
                    this.bodyLengthKnown = false;
                }
            }
            this.WriteCommonHeaders();
        }

        private void SendEmptyResponse(string contentType, int kind, int maxAge)
        {
            this.WriteResponseHeader(contentType, 0L, kind, maxAge, true);
        }

        /// <summary>
        /// Ends every header block: a fixed line, footerLines, headerLines, the connection line,
        /// then the blank line that separates headers from body. The final flush makes the headers
        /// leave before any body bytes written to BaseStream.
        /// </summary>
        private void WriteCommonHeaders()
        {
            this.writer.WriteLine(StringTable.GetString537());
            for (int i = 0; i < this.footerLines.Count; i++)
            {
                this.writer.WriteLine(this.footerLines[i]);
            }
            for (int j = 0; j < this.headerLines.Count; j++)
            {
                this.writer.WriteLine(this.headerLines[j]);
            }
            // ProcessRequestAsync re-checks this same condition after the body is sent, so a later
            // change such as a short file read ends the loop even after this line was written.
            // Example: TimeoutMs 5000 and MaxHeaderLines 100 put 5 and 100 into the second line.
            if (this.keepAlive && this.bodyLengthKnown && (!this.closeConnection))
            {
                this.writer.WriteLine(StringTable.GetString538());
                this.writer.WriteLine(StringTable.GetString539() + (this.TimeoutMs / 1000).ToString() + StringTable.GetString540() + this.MaxHeaderLines);
            }
            else
            {
                this.writer.WriteLine(StringTable.GetString541());
            }
            this.writer.WriteLine(string.Empty);
            this.writer.Flush();
        }

        /// <summary>
        /// Builds the URL for kinds 1 and 2 from Protocol, Prefix (read from a request header) and
        /// RequestPath, then appends up to two values from Variables, each escaped with
        /// Uri.EscapeDataString. Empty values are left out; the first pair appended gets '?' and
        /// the next '&amp;', so when only the second value is set it gets '?'.
        /// </summary>
        private string BuildRedirectUrl()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(StringTable.GetString542()).Append(this.Protocol).Append(StringTable.GetString543());
            stringBuilder.Append(this.Prefix);
            stringBuilder.Append(this.RequestPath);
            List<string> list = new List<string>();
            string firstValue = this.Variables.GetValue(StringTable.GetString544());
            string secondValue = this.Variables.GetValue(StringTable.GetString545());
            if (firstValue.Length > 0)
            {
                list.Add(StringTable.GetString546() + Uri.EscapeDataString(firstValue));
            }
            if (secondValue.Length > 0)
            {
                list.Add(StringTable.GetString547() + Uri.EscapeDataString(secondValue));
            }
            for (int i = 0; i < list.Count; i++)
            {
                if (i == 0)
                {
                    stringBuilder.Append('?');
                }
                else
                {
                    stringBuilder.Append('&');
                }
                stringBuilder.Append(list[i]);
            }
            return stringBuilder.ToString();
        }

        public void SendFormatted(string contentType, int length, int kind, int maxAge)
        {
            this.SendResponse(contentType, length, kind, maxAge);
        }

        /// <summary>
        /// With true: writes a short header block with the closing connection line, then an
        /// envelope as the unframed body, and marks the connection to close. With false: writes the
        /// same first line with an explicitly empty body, so keep-alive stays possible; request
        /// handling uses this form when a path, file or method cannot be served.
        /// </summary>
        public void SetAuthenticated(bool value)
        {
            if (value)
            {
                this.writer.WriteLine(StringTable.GetString548());
                this.writer.WriteLine(StringTable.GetString541());
                this.writer.WriteLine(string.Empty);
                this.SendEnvelope(StringTable.GetString549());
                this.writer.Flush();
                this.bodyLengthKnown = false;
                this.closeConnection = true;
                return;
            }
            this.writer.WriteLine(StringTable.GetString548());
            this.writer.WriteLine(StringTable.GetString536());
            this.bodyLengthKnown = true;
            this.WriteCommonHeaders();
        }

        public void SetAuthenticated2(bool value)
        {
            this.SetAuthenticated(value);
        }

        /// <summary>
        /// Writes a full response with a numeric status and reason. The body is encoded as UTF-8
        /// first so the length line gives the byte count, not the character count. Any exception is
        /// swallowed, so callers are not told whether it was sent.
        /// </summary>
        public void SendBinaryPayload(int status, string reason, string contentType, string body)
        {
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                this.writer.WriteLine(StringTable.GetString550() + status.ToString() + StringTable.LookupString15() + reason);
                this.writer.WriteLine(StringTable.GetString532() + contentType);
                this.writer.WriteLine(StringTable.GetString534());
                this.writer.WriteLine(StringTable.GetString535() + bytes.Length.ToString());
                this.bodyLengthKnown = true;
                this.WriteCommonHeaders();
                // The headers were already flushed by WriteCommonHeaders; an empty body writes
                // nothing more, and WriteBytes drops the body while isClosed.
                if (bytes.Length != 0)
                {
                    this.WriteBytes(bytes, bytes.Length);
                    this.FlushWriter();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends json as text with the GetString455 content type; always returns true.
        /// </summary>
        public bool SendStatusObject(int status, string reason, JsonWriter json)
        {
            this.SendBinaryPayload(status, reason, StringTable.GetString455(), json.ToString());
            return true;
        }

        /// <summary>
        /// Writes a text block holding the message, the request line, then every variable and every
        /// header line through their Save methods. No length is declared, so closeConnection is set
        /// to end the connection after this request.
        /// </summary>
        public void SendEnvelope(string message)
        {
            if (this.isClosed)
            {
                return;
            }
            this.closeConnection = true;
            this.writer.WriteLine(StringTable.GetString551());
            this.writer.WriteLine(StringTable.GetString552() + message + StringTable.GetString553());
            this.writer.WriteLine(StringTable.GetString554());
            this.writer.WriteLine(StringTable.GetString555() + this.CommandLine);
            this.writer.WriteLine(StringTable.GetString556());
            this.Variables.Save(this.writer);
            this.writer.WriteLine(StringTable.GetString557());
            this.Settings.Save(this.writer);
            this.writer.WriteLine(StringTable.GetString558());
            this.writer.Flush();
        }

        public void SendEnvelope2(string message)
        {
            this.SendEnvelope(message);
        }

        /// <summary>
        /// Reads one line a byte at a time so no byte past the line end is consumed; the body after
        /// the header lines stays in the stream for ReadBodyAsync. Bytes 0–31, carriage return
        /// included, are dropped and each other byte becomes one char. End of stream before a line
        /// feed, or any read error, returns null and discards the partial line.
        /// </summary>
        private static string ReadLine(Stream stream)
        {
            try
            {
                StringBuilder stringBuilder = new StringBuilder(256);
                int value;
                while ((value = stream.ReadByte()) > -1)
                {
                    if (value == 10)
                    {
                        return stringBuilder.ToString();
                    }
                    if (value > 31)
                    {
                        stringBuilder.Append((char)value);
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Runs the whole connection. The peer is checked before any byte is read, so a rejected
        /// client gets no response and is just closed in finally. IOExceptions are logged only when
        /// IsLogging; every other exception is logged.
        /// </summary>
        public async Task RunReceiveLoopAsync()
        {
            Stream stream = null;
            try
            {
                EndPoint remoteEndPoint = this.client.Client.RemoteEndPoint;
                this.ClientId = string.Empty;
                if (remoteEndPoint != null)
                {
                    this.ClientId = remoteEndPoint.ToString() ?? string.Empty;
                }
                // RemotePort comes from the local endpoint, that is, the port on this side of the
                // connection.
                IPEndPoint localEndPoint = this.client.Client.LocalEndPoint as IPEndPoint;
                this.RemotePort = 0;
                if (localEndPoint != null)
                {
                    this.RemotePort = localEndPoint.Port;
                }
                if (!this.IsClientAllowed())
                {
                    return;
                }
                stream = this.client.GetStream();
                if (this.customStream != null)
                {
                    stream = this.customStream;
                }
                // Latin-1 writes each char below 256 as one byte; leaveOpen is true, leaving the
                // stream's lifetime to client.Close, and AutoFlush is off so header lines are
                // batched until WriteCommonHeaders flushes.
                this.writer = new StreamWriter(stream, Encoding.Latin1, 4096, true)
                {
                    AutoFlush = false
                };
                this.writer.NewLine = StringTable.LookupString37();
                int requestCount = 0;
                while (true)
                {
                    // The first request waits with the socket's existing timeout; later ones, on a
                    // kept-alive connection, wait at most TimeoutMs.
                    if (requestCount > 0)
                    {
                        this.client.ReceiveTimeout = this.TimeoutMs;
                    }
                    // requestCount + 1 counts the request just handled, so with MaxHeaderLines 100
                    // the hundredth request ends the loop even if it allowed keep-alive.
                    if (!await this.ProcessRequestAsync(stream) || requestCount + 1 >= this.MaxHeaderLines)
                    {
                        break;
                    }
                    requestCount++;
                }
            }
            catch (Exception ex)
            {
                if (!(ex is IOException) || this.IsLogging)
                {
                    Logger.LogMessage(ex.ToString());
                }
            }
            finally
            {
                // writer is still null when the client was rejected before it was created, hence
                // the null-conditional.
                this.writer?.Flush();
                this.client.Close();
            }
        }

        /// <summary>
        /// Handles one request and returns true only if the connection may carry another. Order
        /// matters: state is reset, the request line and header lines are read, keep-alive is
        /// decided, the method picks how the target and body are parsed, and only then is the
        /// session offered to handlers.
        /// </summary>
        private async Task<bool> ProcessRequestAsync(Stream stream)
        {
            this.ResetRequest();
            string line = ClientSession.ReadLine(stream);
            this.CommandLine = string.Empty;
            if (line != null)
            {
                this.CommandLine = line;
            }
            if (this.IsLogging)
            {
                Logger.LogErrorTagged(StringTable.CachedText1584() + this.ClientId + StringTable.CachedText1585() + this.CommandLine);
            }
            // Null (end of stream) and an empty line both end the connection without writing
            // anything.
            if (this.CommandLine.Length == 0)
            {
                if (this.IsLogging)
                {
                    Logger.LogMessage(StringTable.CachedText1586() + this.ClientId + StringTable.CachedText1587());
                }
                return false;
            }
            if (this.IsLogging)
            {
                Logger.LogMessage(StringTable.CachedText1586() + this.ClientId + StringTable.GetString570() + this.CommandLine);
            }
            string headerLine;
            // Header lines are read until a blank line or end of stream; a stream that ends
            // mid-headers still goes on with what was read.
            while ((headerLine = ClientSession.ReadLine(stream)) != null && headerLine.Trim().Length != 0)
            {
                this.Settings.ParseHeader(headerLine);
                if (this.IsLogging)
                {
                    Logger.LogDebugTagged(StringTable.CachedText1588() + headerLine);
                }
            }
            this.UpdateKeepAlive();
            // The method is matched by prefix on the trimmed, uppercased line against three table
            // strings; the first two share ParseRequestLine and the second also mutes body output
            // through isClosed.
            string method = this.CommandLine.TrimStart().ToUpperInvariant();
            if (method.StartsWith(StringTable.GetString622()))
            {
                this.ParseRequestLine(this.CommandLine);
            }
            else
            {
                if (method.StartsWith(StringTable.CachedText1589()))
                {
                    this.ParseRequestLine(this.CommandLine);
                    this.isClosed = true;
                }
                else
                {
                    // Any other method gets the empty-body reply from SetAuthenticated(false) and
                    // ends the connection.
                    if (!method.StartsWith(StringTable.CachedText1590()))
                    {
                        if (this.IsLogging)
                        {
                            Logger.LogDebugTagged(StringTable.CachedText1591() + this.ClientId + StringTable.GetString570() + this.CommandLine);
                        }
                        this.SetAuthenticated(false);
                        return false;
                    }
                    // The third method has its target parsed with a different default path and is
                    // the only one whose body is read; a rejected or unparsable length returns
                    // false after its error response.
                    this.ParsePostRequestLine(this.CommandLine);
                    if (!(await this.ReadBodyAsync(stream)))
                    {
                        return false;
                    }
                }
            }
            // Two path rewrites happen before dispatch: one suffix maps to the same default path
            // ParseRequestLine uses, and another suffix is cut off (eight characters) and
            // remembered in versioned, which later blocks the ExtraValue override below.
            if (this.RequestPath.EndsWith(StringTable.GetString639(), StringComparison.OrdinalIgnoreCase))
            {
                this.RequestPath = StringTable.GetString563();
            }
            bool versioned = false;
            if (this.RequestPath.EndsWith(StringTable.CachedText1592(), StringComparison.Ordinal))
            {
                versioned = true;
                this.RequestPath = this.RequestPath.Substring(0, this.RequestPath.Length - 8);
            }
            // The alias is resolved before DomainMapper.ApplyMapping runs, so any change the
            // mapper makes to the session does not alter command; Prefix is read from a request
            // header for BuildRedirectUrl.
            string command = CommandRouter.ResolveAlias(this.RequestPath);
            this.Prefix = this.Settings.GetValue(StringTable.CachedText1593());
            DomainMapper.ApplyMapping(this);
            bool handled = false;
            // Handlers are tried in a fixed order and the first to return true wins: Callback, an
            // event named by a request variable, CommandRouter with the alias, then Router and
            // MessageRouter with the path. Listener only records; its call does not affect
            // handled.
            if (this.Listener != null)
            {
                this.Listener.RecordForEnvelope(this);
            }
            if (this.Callback != null)
            {
                handled = this.Callback(this);
            }
            string eventName = this.Variables.GetValue(StringTable.GetCachedString775());
            if ((!handled) && eventName.Length > 0)
            {
                handled = EventRouter.Publish(eventName, this);
            }
            if (!handled)
            {
                handled = CommandRouter.Dispatch(command, this);
            }
            if (!handled && this.Router != null)
            {
                handled = this.Router.Dispatch(this.RequestPath, this);
            }
            if (!handled)
            {
                handled = MessageRouter.Dispatch(this.RequestPath, this);
            }
            // Fallback when no handler answered. command doubles as the content type: the
            // GetString421 value serves the mapped file through SendLocalFile, and any other value
            // goes to ServeFileAsync.
            if (!handled)
            {
                if (command == StringTable.GetString421())
                {
                    this.SendLocalFile(StringTable.GetString421(), this.RequestPath, 0, this.ExtraValue);
                }
                else
                {
                    // Commands with this prefix get ExtraValue 31536000 as maxAge unless the path
                    // carried the stripped suffix.
                    if (!versioned && command.StartsWith(StringTable.CachedText1594(), StringComparison.Ordinal))
                    {
                        this.ExtraValue = 31536000;
                    }
                    await this.ServeFileAsync(command);
                }
            }
            // Re-evaluated after the response, so anything that set closeConnection or left the
            // length unknown while sending ends the loop.
            return this.keepAlive && this.bodyLengthKnown && (!this.closeConnection);
        }

        /// <summary>
        /// A connection-header match on GetString561 wins first and disables keep-alive; otherwise
        /// a request line containing GetString560 enables it; otherwise the header must contain
        /// GetString562. All matches are substring and case-insensitive.
        /// </summary>
        private void UpdateKeepAlive()
        {
            if (!this.Enabled)
            {
                this.keepAlive = false;
                return;
            }
            string connection = this.Settings.GetValue(StringTable.GetString559());
            bool modernProtocol = this.CommandLine.IndexOf(StringTable.GetString560(), StringComparison.OrdinalIgnoreCase) >= 0;
            if (connection.IndexOf(StringTable.GetString561(), StringComparison.OrdinalIgnoreCase) >= 0)
            {
                this.keepAlive = false;
                return;
            }
            if (modernProtocol)
            {
                this.keepAlive = true;
                return;
            }
            this.keepAlive = (connection.IndexOf(StringTable.GetString562(), StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Replaces collections with new instances rather than clearing them, so objects a handler
        /// kept from an earlier request are left untouched. ClientId, RemotePort, the lists and the
        /// handler properties are not reset; isClosed is, so a muted request does not mute the next
        /// one.
        /// </summary>
        private void ResetRequest()
        {
            this.Settings = new HeaderCollection();
            this.Variables = new QueryParams();
            this.ReceivedText = string.Empty;
            this.ReceivedBytes = new byte[0];
            this.DeferredItems = new List<MimePart>();
            this.RequestPath = string.Empty;
            this.CommandLine = string.Empty;
            this.Prefix = string.Empty;
            this.RootFolder = string.Empty;
            this.ExtraValue = 0;
            this.IsBinary = false;
            this.IsCompressed = false;
            this.IsDisabled = false;
            this.headerLines.Clear();
            this.footerLines.Clear();
            this.bodyLengthKnown = false;
            this.closeConnection = false;
            this.keepAlive = false;
            this.isClosed = false;
        }

        /// <summary>
        /// Blocks the calling thread until the connection ends.
        /// </summary>
        public void RunReceiveLoop()
        {
            this.RunReceiveLoopAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Takes the text between the first space and the last space as the target. Example: 'M
        /// /a/b?x=1 V' gives RequestPath '/a/b' and query 'x=1'; with only two tokens the whole
        /// rest is the target. A '?' at index 0 is not taken as a query start, and a line with no
        /// space leaves RequestPath empty from ResetRequest.
        /// </summary>
        private void ParseRequestLine(string line)
        {
            int firstSpace = line.IndexOf(' ');
            if (firstSpace < 0)
            {
                return;
            }
            string rest = line.Substring(firstSpace + 1).TrimStart();
            int lastSpace = rest.LastIndexOf(' ');
            string target = rest;
            if (lastSpace > 0)
            {
                target = rest.Substring(0, lastSpace);
            }
            int queryStart = target.IndexOf('?');
            if (queryStart > 0)
            {
                this.Variables.ParseQuery(target.Substring(queryStart + 1));
                target = target.Substring(0, queryStart);
            }
            this.RequestPath = target;
            if (target.Length == 0)
            {
                this.RequestPath = StringTable.GetString563();
            }
        }

        /// <summary>
        /// Identical to ParseRequestLine except that an empty target becomes GetString564 instead
        /// of GetString563.
        /// </summary>
        private void ParsePostRequestLine(string line)
        {
            int firstSpace = line.IndexOf(' ');
            if (firstSpace < 0)
            {
                return;
            }
            string rest = line.Substring(firstSpace + 1).TrimStart();
            int lastSpace = rest.LastIndexOf(' ');
            string target = rest;
            if (lastSpace > 0)
            {
                target = rest.Substring(0, lastSpace);
            }
            int queryStart = target.IndexOf('?');
            if (queryStart > 0)
            {
                this.Variables.ParseQuery(target.Substring(queryStart + 1));
                target = target.Substring(0, queryStart);
            }
            this.RequestPath = target;
            if (target.Length == 0)
            {
                this.RequestPath = StringTable.GetString564();
            }
        }

        /// <summary>
        /// A missing or non-numeric length answers 411 and ends the connection; zero or negative
        /// means no body. The cap is MaxUploadBytes unless PerTypeLimits has the exact path.
        /// Example: a declared 9,000,000 bytes against the default 8,388,608 answers 413 without
        /// reading the body, then closes.
        /// </summary>
        private async Task<bool> ReadBodyAsync(Stream stream)
        {
            string lengthText = this.Settings.GetValue(StringTable.CachedText1571());
            int length = 0;
            if (!int.TryParse(lengthText, out length))
            {
                Logger.LogLine(StringTable.CachedText1572() + this.ClientId + StringTable.CachedText1573());
                this.closeConnection = true;
                this.SendBinaryPayload(411, StringTable.CachedText1574(), StringTable.CachedText1563(), StringTable.CachedText1575());
                return false;
            }
            if (length <= 0)
            {
                return true;
            }
            int limit = ClientSession.MaxUploadBytes;
            int pathLimit;
            if (ClientSession.PerTypeLimits.TryGetValue(this.RequestPath, out pathLimit))
            {
                limit = pathLimit;
            }
            if (length > limit)
            {
                Logger.LogLine(StringTable.CachedText1576() + this.ClientId + StringTable.CachedText1577() + this.RequestPath + StringTable.GetString570() + length.ToString() + StringTable.CachedText1578() + limit.ToString());
                this.closeConnection = true;
                this.SendBinaryPayload(413, StringTable.CachedText1579(), StringTable.CachedText1563(), StringTable.CachedText1580());
                return false;
            }
            // The buffer is sized to the declared length; a client that stops early leaves
            // totalRead smaller, and only the bytes actually read are kept and decoded.
            byte[] buffer = new byte[length];
            int totalRead = 0;
            while (totalRead < length)
            {
                int bytesRead = await stream.ReadAsync(buffer, totalRead, length - totalRead);
                if (bytesRead == 0)
                {
                    break;
                }
                totalRead += bytesRead;
            }
            this.ReceivedBytes = new byte[totalRead];
            Array.Copy(buffer, this.ReceivedBytes, totalRead);
            // ReceivedText is decoded as UTF-8 whatever the declared content type; ReceivedBytes
            // keeps the raw bytes for multipart parsing.
            this.ReceivedText = Encoding.UTF8.GetString(buffer, 0, totalRead);
            if (this.IsLogging)
            {
                Logger.LogDebugTagged(StringTable.CachedText1581() + this.ReceivedText);
            }
            // The content-type header decides further parsing: one match feeds the text to
            // ParseQuery, the other splits multipart parts; anything else leaves only ReceivedText
            // and ReceivedBytes.
            if (this.Settings.ValueContains(StringTable.GetString398(), StringTable.CachedText1582()))
            {
                this.Variables.ParseQuery(this.ReceivedText);
                return true;
            }
            if (this.Settings.ValueContains(StringTable.GetString398(), StringTable.CachedText1583()))
            {
                this.ParseMultipartBody();
            }
            return true;
        }

        /// <summary>
        /// Needs a boundary from the content-type header; without one it logs and leaves the body
        /// unparsed. Parts with a file name go to DeferredItems, the rest become Variables under
        /// the part's name.
        /// </summary>
        private void ParseMultipartBody()
        {
            string boundary = MultipartParser.ExtractBoundary(this.Settings.GetValue(StringTable.GetString398()));
            if (boundary.Length == 0)
            {
                Logger.LogLine(StringTable.GetString565() + this.ClientId);
                return;
            }
            List<MimePart> parts = MultipartParser.ParseParts(this.ReceivedBytes, boundary);
            for (int i = 0; i < parts.Count; i++)
            {
                MimePart part = parts[i];
                if (part.HasFileName)
                {
                    this.DeferredItems.Add(part);
                }
                else
                {
                    this.Variables.SetValue(part.Name, part.GetContentText());
                }
            }
            if (this.IsLogging)
            {
                Logger.LogDebugTagged(StringTable.GetString566() + parts.Count.ToString() + StringTable.GetString567() + this.DeferredItems.Count.ToString() + StringTable.GetString568());
            }
        }

        /// <summary>
        /// contentType is the resolved command from ProcessRequestAsync. An unset RootFolder, a
        /// path outside it and a missing file all get the same empty-body reply from
        /// SetAuthenticated(false).
        /// </summary>
        private async Task ServeFileAsync(string contentType)
        {
            string path;
            if (!this.TryMapPath(this.RequestPath, out path) || !File.Exists(path))
            {
                if (this.IsLogging)
                {
                    Logger.LogMessage(StringTable.CachedText1570() + this.RequestPath + StringTable.LookupString273());
                }
                this.SetAuthenticated(false);
            }
            else
            {
                await this.SendFileAsync(path, contentType, null);
            }
        }

        /// <summary>
        /// The root gets a trailing separator so '/srv/site' cannot prefix-match '/srv/site2';
        /// leading slashes are trimmed so Path.Combine does not treat the path as rooted and drop
        /// the root; GetFullPath resolves '..' before the containment check. Example: root
        /// '/srv/site' with '/../etc/x' resolves to '/srv/etc/x' and fails. Paths that make
        /// GetFullPath throw return false.
        /// </summary>
        private bool TryMapPath(string relativePath, out string fullPath)
        {
            fullPath = string.Empty;
            if (this.RootFolder.Length == 0)
            {
                return false;
            }
            try
            {
                string rootPath = Path.GetFullPath(this.RootFolder);
                if (!rootPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                {
                    rootPath += Path.DirectorySeparatorChar;
                }
                string localPath = relativePath.TrimStart(new char[]
                {
                    '/'
                }).Replace('/', Path.DirectorySeparatorChar);
                string combinedPath = Path.GetFullPath(Path.Combine(rootPath, localPath));
                // Windows file names are case-insensitive, so the containment test is too;
                // elsewhere it is ordinal.
                StringComparison comparison = StringComparison.Ordinal;
                if (OperatingSystem.IsWindows())
                {
                    comparison = StringComparison.OrdinalIgnoreCase;
                }
                if (!combinedPath.StartsWith(rootPath, comparison))
                {
                    Logger.LogDebugTagged(StringTable.GetString569() + this.ClientId + StringTable.GetString570() + relativePath);
                    return false;
                }
                fullPath = combinedPath;
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Streams a file, honouring a single byte range; an open failure answers with
        /// SetAuthenticated(false), and every path returns true. Extra lines are added through
        /// AddFooterLine before WriteResponseHeader so they land in the header block; a non-empty
        /// nomeScarico is passed through SanitizeFileName into one of them.
        /// </summary>
        public async Task<bool> SendFileAsync(string filePath, string contentType, string nomeScarico)
        {
            FileStream fileStream;
            try
            {
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, ClientSession.ChunkSize, true);
            }
            catch (Exception ex)
            {
                if (this.IsLogging)
                {
                    Logger.LogMessage(StringTable.CachedText1558() + filePath + StringTable.LookupString158() + ex.Message);
                }
                this.SetAuthenticated(false);
                return true;
            }
            using (fileStream)
            {
                try
                {
                    long fullLength = fileStream.Length;
                    long rangeStart = 0L;
                    long rangeEnd = fullLength - 1L;
                    int rangeResult = ClientSession.ParseRange(this.Settings.GetValue(StringTable.CachedText1559()), fullLength, out rangeStart, out rangeEnd);
                    // An unsatisfiable range answers 416 with a line carrying the full length and
                    // no body.
                    if (rangeResult < 0)
                    {
                        this.AddFooterLine(StringTable.CachedText1560(), StringTable.CachedText1561() + fullLength.ToString());
                        this.SendBinaryPayload(416, StringTable.CachedText1562(), StringTable.CachedText1563(), string.Empty);
                        return true;
                    }
                    this.AddFooterLine(StringTable.CachedText1564(), StringTable.CachedText1565());
                    if (nomeScarico != null && nomeScarico.Length > 0)
                    {
                        this.AddFooterLine(StringTable.CachedText1566(), StringTable.CachedText1567() + ClientSession.SanitizeFileName(nomeScarico) + StringTable.GetString592());
                    }
                    // Example: a 1000-byte file with no range gives 0..999 and length 1000; an
                    // empty file gives 0..-1 and length 0, which is declared as an empty body. A
                    // range uses kind 3 plus a line holding start, end and total.
                    long length = rangeEnd - rangeStart + 1L;
                    if (rangeResult > 0)
                    {
                        this.AddFooterLine(StringTable.CachedText1560(), StringTable.CachedText1568() + rangeStart.ToString() + StringTable.GetCachedString1039() + rangeEnd.ToString() + StringTable.GetString564() + fullLength.ToString());
                        this.WriteResponseHeader(contentType, length, 3, this.ExtraValue, length == 0L);
                    }
                    else
                    {
                        this.WriteResponseHeader(contentType, length, 0, this.ExtraValue, length == 0L);
                    }

                    if (!this.isClosed && length > 0L)
                    {
                        // Flushes the buffered header lines before writing raw bytes to
                        // BaseStream; otherwise the body would go out before the headers.
                        await this.writer.FlushAsync();
                        fileStream.Seek(rangeStart, SeekOrigin.Begin);
                        byte[] buf = new byte[ClientSession.ChunkSize];
                        long remaining = length;
                        // Copies at most ChunkSize bytes per step. If the file shrinks and reads
                        // come up short, fewer bytes than declared were sent, so closeConnection
                        // makes the connection close instead of being reused.
                        while (remaining > 0L)
                        {
                            int readSize = ClientSession.ChunkSize;
                            if (remaining < (long)readSize)
                            {
                                readSize = (int)remaining;
                            }
                            int bytesRead = await fileStream.ReadAsync(buf, 0, readSize);
                            if (bytesRead <= 0)
                            {
                                break;
                            }
                            await this.writer.BaseStream.WriteAsync(buf, 0, bytesRead);
                            remaining -= (long)bytesRead;
                        }
                        if (remaining > 0L)
                        {
                            this.closeConnection = true;
                        }
                    }
                    await this.FlushWriterAsync();
                }
                catch (Exception ex)
                {
                    // A failure mid-stream leaves the response incomplete, so the connection is
                    // closed.
                    this.closeConnection = true;
                    if (this.IsLogging)
                    {
                        Logger.LogMessage(StringTable.CachedText1569() + filePath + StringTable.LookupString158() + ex.Message);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns 0 to send the whole file, 1 for a partial range in rangeStart..rangeEnd, or -1
        /// when no byte can be served. Only one range is handled; a comma, a bad number or a
        /// missing dash falls back to 0. After the first six characters are skipped, on 1000 bytes:
        /// '-200' gives 800..999; '100-199' gives 100..199; '100-5000' is clipped to 100..999;
        /// '1000-' gives -1; '200-100' gives 0.
        /// </summary>
        private static int ParseRange(string header, long fullLength, out long rangeStart, out long rangeEnd)
        {
            rangeStart = 0L; rangeEnd = fullLength - 1L;
            if (header == null || header.Length == 0) return 0;
            string s = header.Trim();
            if (!s.StartsWith(StringTable.GetString571(), StringComparison.OrdinalIgnoreCase)) return 0;
            s = s.Substring(6).Trim();
            if (s.IndexOf(',') >= 0) return 0;
            int dash = s.IndexOf('-');
            if (dash < 0) return 0;
            string startStr = s.Substring(0, dash).Trim();
            string endStr = s.Substring(dash + 1).Trim();
            long start, end;
            if (startStr.Length == 0)
            {
                if (!long.TryParse(endStr, out end) || end <= 0L) return 0;
                // A suffix range on an empty file can match nothing, hence -1; a suffix longer
                // than the file selects the whole file.
                if (fullLength == 0L) return -1;
                if (end > fullLength) end = fullLength;
                rangeStart = fullLength - end; rangeEnd = fullLength - 1L;
                return 1;
            }
            if (!long.TryParse(startStr, out start) || start < 0L) return 0;
            if (start >= fullLength) return -1;
            rangeStart = start; rangeEnd = fullLength - 1L;
            if (endStr.Length > 0)
            {
                if (!long.TryParse(endStr, out end) || end < start) return 0;
                if (end < fullLength - 1L) rangeEnd = end;
            }
            return 1;
        }

        /// <summary>
        /// Replaces control characters, double quote, backslash, slash and anything above '~' (all
        /// non-ASCII included) with '_'. Example: a"b/c.txt becomes a_b_c.txt.
        /// </summary>
        private static string SanitizeFileName(string name)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (c < ' ' || c == '"' || c == '\\' || c == '/' || c > '~')
                {
                    stringBuilder.Append('_');
                }
                else
                {
                    stringBuilder.Append(c);
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Indents the JSON with the table string, encodes it as UTF-8 and sends it with its exact
        /// byte length, kind 0 and maxAge 0; an empty result would be sent with an unknown length.
        /// </summary>
        public bool SendMessage(JsonWriter message)
        {
            string s = JsonWriter.Indent(message.ToString(), StringTable.GetString572());
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            this.SendResponse(StringTable.GetString455(), bytes.Length, 0, 0);
            this.WriteBytes(bytes, bytes.Length);
            this.FlushWriter();
            return true;
        }

        /// <summary>
        /// Same framing as SendMessage for the payload's text, using the GetString421 content type.
        /// </summary>
        public bool SendPayload(HtmlWriter payload)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(payload.ToString());
            this.SendResponse(StringTable.GetString421(), bytes.Length, 0, 0);
            this.WriteBytes(bytes, bytes.Length);
            this.FlushWriter();
            return true;
        }

        public bool SendPayloadDirect(HtmlWriter payload)
        {
            return this.SendPayload(payload);
        }

        /// <summary>
        /// Sets RequestPath and sends an empty-body kind 1 reply whose URL line is built from it;
        /// SendSecureCommand is the same with kind 2.
        /// </summary>
        public bool SendPlainCommand(string path)
        {
            this.RequestPath = path;
            this.SendEmptyResponse(StringTable.GetString421(), 1, 0);
            return true;
        }

        public bool SendSecureCommand(string path)
        {
            this.RequestPath = path;
            this.SendEmptyResponse(StringTable.GetString421(), 2, 0);
            return true;
        }

        /// <summary>
        /// Uses GetString564, the same default the third method's parser gives an empty target.
        /// </summary>
        public bool SendDefaultCommand()
        {
            return this.SendPlainCommand(StringTable.GetString564());
        }

        public bool UseLegacyMode
        {
            get
            {
                return this.useLegacyMode;
            }
            set
            {
                this.useLegacyMode = value;
            }
        }

        /// <summary>
        /// Ignores blank names; a null value becomes LookupString2. In both name and value every
        /// GetString573 and LookupString38 is replaced with LookupString2 before they are joined
        /// with GetString570.
        /// </summary>
        public void AddFooterLine(string name, string value)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }
            string text = value ?? StringTable.LookupString2();
            text = text.Replace(StringTable.GetString573(), StringTable.LookupString2()).Replace(StringTable.LookupString38(), StringTable.LookupString2());
            this.footerLines.Add(name.Replace(StringTable.GetString573(), StringTable.LookupString2()).Replace(StringTable.LookupString38(), StringTable.LookupString2()) + StringTable.GetString570() + text);
        }

        /// <summary>
        /// Builds a name=value line with a fixed attribute, adds GetString576 when UseSecureCookies
        /// is true, and adds GetString577 with maxAge only when maxAge is 0 or more, so a negative
        /// maxAge omits it. Name and value are appended unaltered.
        /// </summary>
        public void AddHeaderLine(string name, string value, int maxAge)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(StringTable.GetString574()).Append(name).Append('=').Append(value);
            stringBuilder.Append(StringTable.GetString575());
            if (this.UseSecureCookies())
            {
                stringBuilder.Append(StringTable.GetString576());
            }
            if (maxAge >= 0)
            {
                stringBuilder.Append(StringTable.GetString577()).Append(maxAge);
            }
            this.headerLines.Add(stringBuilder.ToString());
        }

        /// <summary>
        /// Parses one header as ';'-separated key=value pairs and returns the trimmed value of the
        /// first key equal to name, case-sensitive. Entries without '=' or with an empty key are
        /// skipped. Example: 'a=1; b = 2' with name 'b' returns '2'; no match gives an empty
        /// string.
        /// </summary>
        public string FindSetting(string name)
        {
            string header = this.Settings.GetValue(StringTable.GetString578());
            if (string.IsNullOrEmpty(header))
            {
                return string.Empty;
            }
            string[] array = header.Split(new char[]
            {
                ';'
            });
            for (int i = 0; i < array.Length; i++)
            {
                string entry = array[i].Trim();
                int separator = entry.IndexOf('=');
                if (separator > 0)
                {
                    string key = entry.Substring(0, separator).Trim();
                    if (string.Equals(key, name, StringComparison.Ordinal))
                    {
                        return entry.Substring(separator + 1).Trim();
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// True exactly when IsTrustedAgent is, so legacy sessions always get the extra attribute.
        /// </summary>
        private bool UseSecureCookies()
        {
            return this.IsTrustedAgent;
        }

        /// <summary>
        /// Legacy mode always counts as trusted. Otherwise, only when AllowAgentOverride is on, the
        /// first comma-separated token of a request header is compared case-insensitively with
        /// GetString580, the same value Protocol returns when this is true.
        /// </summary>
        public bool IsTrustedAgent
        {
            get
            {
                if (this.UseLegacyMode)
                {
                    return true;
                }
                if (ClientSession.AllowAgentOverride)
                {
                    string forwardedProtocol = this.Settings.GetValue(StringTable.GetString579());
                    int comma = forwardedProtocol.IndexOf(',');
                    if (comma >= 0)
                    {
                        forwardedProtocol = forwardedProtocol.Substring(0, comma);
                    }
                    if (forwardedProtocol.Trim().Equals(StringTable.GetString580(), StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Used by BuildRedirectUrl as the scheme part of the URL; follows IsTrustedAgent.
        /// </summary>
        public string Protocol
        {
            get
            {
                if (this.IsTrustedAgent)
                {
                    return StringTable.GetString580();
                }
                return StringTable.GetString581();
            }
        }

        /// <summary>
        /// The peer's host with any port removed, unless AllowPathOverride is on and the peer
        /// passes IsTrustedProxy; then the last entry of a forwarding header is used instead.
        /// Example: a header 'x, y' gives 'y'. An empty header or an empty last entry falls back to
        /// the peer's host.
        /// </summary>
        public string ResolvePath
        {
            get
            {
                string host = ClientSession.NormalizeHost(this.ClientId);
                if (!ClientSession.AllowPathOverride)
                {
                    return host;
                }
                if (!ClientSession.IsTrustedProxy(host))
                {
                    return host;
                }
                string forwardedFor = this.Settings.GetValue(StringTable.GetString582());
                if (string.IsNullOrEmpty(forwardedFor))
                {
                    return host;
                }
                int comma = forwardedFor.LastIndexOf(',');
                string lastHop = forwardedFor;
                if (comma >= 0)
                {
                    lastHop = forwardedFor.Substring(comma + 1);
                }
                lastHop = ClientSession.NormalizeHost(lastHop.Trim());
                if (lastHop.Length == 0)
                {
                    return host;
                }
                return lastHop;
            }
        }

        /// <summary>
        /// The two table values are compared case-sensitively, ReservedNames entries
        /// case-insensitively.
        /// </summary>
        private static bool IsTrustedProxy(string host)
        {
            if (host == StringTable.GetString583())
            {
                return true;
            }
            if (host == StringTable.GetString584())
            {
                return true;
            }
            for (int i = 0; i < ClientSession.ReservedNames.Count; i++)
            {
                if (string.Equals(ClientSession.ReservedNames[i], host, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Strips a port from endpoint text. The bracketed form '[h]:p' gives 'h' (closing &gt; 1
        /// rejects '[]'). Unbracketed text loses a port only with exactly one colon, not at index
        /// 0, followed by digits: 'name:8080' gives 'name', while 'a:b:c' and 'name:' are kept. The
        /// result then goes through StripHostPrefix.
        /// </summary>
        private static string NormalizeHost(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return string.Empty;
            }
            string host = address;
            if (address[0] == '[')
            {
                int closing = address.IndexOf(']');
                if (closing > 1)
                {
                    host = address.Substring(1, closing - 1);
                }
            }
            else
            {
                int firstColon = address.IndexOf(':');
                int lastColon = address.LastIndexOf(':');
                if (firstColon >= 0 && firstColon == lastColon && lastColon > 0 && ClientSession.IsAllDigits(address.Substring(lastColon + 1)))
                {
                    host = address.Substring(0, lastColon);
                }
            }
            return ClientSession.StripHostPrefix(host);
        }

        private static bool IsAllDigits(string text)
        {
            if (text.Length == 0)
            {
                return false;
            }
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] < '0' || text[i] > '9')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Removes the GetString585 prefix only when what remains still contains a dot; otherwise
        /// returns host unchanged.
        /// </summary>
        private static string StripHostPrefix(string host)
        {
            if (!host.StartsWith(StringTable.GetString585(), StringComparison.OrdinalIgnoreCase))
            {
                return host;
            }
            string rest = host.Substring(StringTable.GetString585().Length);
            if (rest.IndexOf('.') < 0)
            {
                return host;
            }
            return rest;
        }

        /// <summary>
        /// Serves the file mapped from RequestPath, not from source: source only selects the
        /// special default path and, when empty, an empty-body reply instead of the file. A
        /// non-empty source that cannot be mapped or found gets SetAuthenticated(false).
        /// Exceptions, read failures included, are swallowed.
        /// </summary>
        public void SendLocalFile(string contentType, string source, int kind, int maxAge)
        {
            try
            {
                if (source == StringTable.GetString564())
                {
                    this.RequestPath = StringTable.GetString563();
                }
                string path;
                if (!this.TryMapPath(this.RequestPath, out path))
                {
                    if (source.Length > 0)
                    {
                        this.SetAuthenticated(false);
                    }
                    else
                    {
                        this.SendEmptyResponse(contentType, kind, maxAge);
                    }
                }
                else
                {
                    if (source.Length > 0 && !File.Exists(path))
                    {
                        this.SetAuthenticated(false);
                    }
                    else
                    {
                        if (source.Length == 0)
                        {
                            this.SendEmptyResponse(contentType, kind, maxAge);
                        }
                        else
                        {
                            byte[] bytes = File.ReadAllBytes(path);
                            // When the GetString586 variable is set, the file is sent with an
                            // unknown length and followed by an envelope, which closes the
                            // connection; isClosed turns this off so the length-declared path is
                            // used.
                            bool wrapInEnvelope = this.Variables.GetValue(StringTable.GetString586()).Length > 0;
                            if (wrapInEnvelope && this.isClosed)
                            {
                                wrapInEnvelope = false;
                            }
                            if (wrapInEnvelope)
                            {
                                this.SendResponse(contentType, 0, kind, maxAge);
                                this.WriteBytes(bytes, bytes.Length);
                                this.SendEnvelope(StringTable.GetString587());
                                this.writer.Flush();
                            }
                            else
                            {
                                this.SendResponse(contentType, bytes.Length, kind, maxAge);
                                this.WriteBytes(bytes, bytes.Length);
                                this.FlushWriter();
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public void SendLocalFile2(string contentType, string source, int kind, int maxAge)
        {
            this.SendLocalFile(contentType, source, kind, maxAge);
        }

        /// <summary>
        /// The allow list goes first: when it has entries the host must match one. Then any
        /// deny-list match rejects. Entries are trimmed and normalized like ClientId, so
        /// 'name:8080' in a list matches peer 'name' on any port; comparison ignores case.
        /// </summary>
        private bool IsClientAllowed()
        {
            string host = ClientSession.NormalizeHost(this.ClientId);
            if (this.AllowList.Count > 0)
            {
                bool found = false;
                for (int i = 0; i < this.AllowList.Count; i++)
                {
                    if (string.Equals(ClientSession.NormalizeHost(this.AllowList[i].Trim()), host, StringComparison.OrdinalIgnoreCase))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    Logger.LogDebugTagged(StringTable.GetString588() + host + StringTable.GetString589());
                    return false;
                }
            }
            for (int j = 0; j < this.DenyList.Count; j++)
            {
                if (string.Equals(ClientSession.NormalizeHost(this.DenyList[j].Trim()), host, StringComparison.OrdinalIgnoreCase))
                {
                    Logger.LogDebugTagged(StringTable.GetString588() + host + StringTable.GetString590());
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Both overrides default to false, leaving Protocol and ResolvePath based on the
        /// connection alone; they are static and apply to every session.
        /// </summary>
        public static bool AllowAgentOverride = false;

        public static bool AllowPathOverride = false;

        /// <summary>
        /// Extra names IsTrustedProxy accepts; ChunkSize sets both the FileStream buffer and the
        /// copy buffer in SendFileAsync.
        /// </summary>
        public static List<string> ReservedNames = new List<string>();
        public static int ChunkSize = 65536;
    }
}

/*
 * Runs one SecureSession per controller. The shorter Connect overloads fill in the missing peer
 * name, alternate key, mode and passphrase, then the full overload copies the settings onto the
 * session, binds each session callback to a virtual method and calls session.Connect. The virtual
 * methods only write log lines, so a subclass overrides them to react to session events.
 * Disconnect ends the session.
 */
namespace Transport
{
    public class ConnectionController
    {
        private Transport.SecureSession session = new Transport.SecureSession();

        public void Connect(
            string host, int port)
        {
            // Peer name and alternate key both come from StringTable.LookupString2 and the mode is
            // the enum's default (zero) value. The passphrase is LookupString303, the same value
            // the five-argument overload passes.
            Connect(
                App.Text.StringTable.LookupString2(), App.Text.StringTable.LookupString2(),
                default(SecureSession.Mode2), App.Text.StringTable.LookupString303(), host, port);
        }

        public void Connect(
            string peerName, string altKey, SecureSession.Mode2 mode,
            string host, int port)
        {
            Connect(
                peerName, altKey, mode, App.Text.StringTable.LookupString303(), host, port);
        }

        public void Connect(
            string peerName, string altKey, SecureSession.Mode2 mode,
            string passphrase, string host, int port)
        {
            session.PeerName = peerName;
            session.AltKey = altKey;
            session.Mode = mode;
            session.Passphrase = passphrase;

            // Handlers are bound before session.Connect so that callbacks raised during the
            // connect reach them. Going by the code, OnError runs OnStarted, OnAuthenticated runs
            // OnAborted, OnConnected runs OnFinished and OnDisconnected runs OnFailed.
            session.OnError = OnStarted;
            session.OnAuthenticated = OnAborted;

            session.OnConnected = OnFinished;
            session.OnDisconnected = OnFailed;
            session.OnLine = OnText;
            session.OnBinary = OnDataReceived;
            session.OnFile = OnDataSent;

            session.Connect(host, port);

            // The log line is written after session.Connect returns, so it follows any handler
            // output raised during that call.
            Toolkit.Logger.LogMessage(App.Text.StringTable.LookupString304());
        }

        public void Disconnect()
        {
            session.Disconnect();
            Toolkit.Logger.LogDebugTagged(App.Text.StringTable.LookupString305());
        }

        public virtual void OnFinished()
        {
            Toolkit.Logger.LogMessage(App.Text.StringTable.LookupString306());
        }

        public virtual void OnFailed()
        {
            Toolkit.Logger.LogMessage(App.Text.StringTable.LookupString307());
        }

        public virtual void OnAborted()
        {
            Toolkit.Logger.LogMessage(App.Text.StringTable.LookupString308());
        }

        public virtual void OnStarted()
        {
            Toolkit.Logger.LogMessage(App.Text.StringTable.LookupString309());
        }

        public virtual void OnText(string text)
        {
            Toolkit.Logger.LogMessage(App.Text.StringTable.LookupString310() + text);
        }

        /// <summary>
        /// The session parameter hides the field of the same name, so the logged values come from
        /// the session passed in. Nothing is logged when PayloadLength is zero or negative;
        /// otherwise PayloadBuffer up to PayloadLength is turned into text for the log.
        /// </summary>
        public virtual void OnDataReceived(Transport.SecureSession session)
        {
            if (session.PayloadLength > 0)
            {
                string payload = Toolkit.ValueConverter.AsciiBytesToStringCount(session.PayloadBuffer, session.PayloadLength);
                Toolkit.Logger.LogMessage(
                    App.Text.StringTable.LookupString311() + session.CurrentName
                    + App.Text.StringTable.LookupString312() + session.PayloadLength.ToString()
                    + App.Text.StringTable.LookupString313() + session.LastLine + App.Text.StringTable.LookupString314() + payload);
            }
        }

        public virtual void OnDataSent(
            Transport.SecureSession session)
        {
            // Logs only for a positive FileLength, reading the file name, length, LastLine and
            // TempPath from the session passed in rather than from the field.
            if (session.FileLength > 0)
            {
                Toolkit.Logger.LogMessage(
                    App.Text.StringTable.LookupString315() + session.FileName
                    + App.Text.StringTable.LookupString312() + session.FileLength.ToString()
                    + App.Text.StringTable.LookupString313() + session.LastLine + App.Text.StringTable.LookupString316() + session.TempPath);
            }
        }
    }
}

/*
 * Runs one SecureChannel per controller. Send sets the channel's mode and passphrase, binds each
 * channel callback to a virtual logging method and starts the channel on the given port, and Stop
 * stops it. The virtual methods only write debug lines built from ConnectionSession fields, so a
 * subclass overrides them to act on sessions.
 */
namespace Transport
{
    public class MessageController
    {
        private Transport.SecureChannel channel = new Transport.SecureChannel();

        public void Send(
            int port)
        {
            // With only a port, the mode is the enum's default (zero) value and the passphrase is
            // StringTable.LookupString2. The two-argument overload passes LookupString303 instead.
            Send(
                port,
                default(SecureChannel.SecurityMode), App.Text.StringTable.LookupString2());
        }

        public void Send(
            int port, SecureChannel.SecurityMode mode)
        {
            Send(
                port,
                mode, App.Text.StringTable.LookupString303());
        }

        public void Send(
            int port, SecureChannel.SecurityMode mode, string passphrase)
        {
            channel.Mode = mode;
            channel.Passphrase = passphrase;

            // Callbacks are bound before channel.Start so that events during start-up reach them.
            // As written, Authenticated runs OnStart, Failed runs OnStop, SessionStarted runs
            // OnMessage, SessionEnded runs OnNotice, HandshakeStarted runs OnError and KeyReceived
            // runs OnFailure.
            channel.Authenticated = OnStart;
            channel.Failed = OnStop;
            channel.SessionStarted = OnMessage;
            channel.SessionEnded = OnNotice;
            channel.HandshakeStarted = OnError;
            channel.KeyReceived = OnFailure;

            // LineReceived runs OnText, Opened runs OnSend and Closed runs OnReceive, and each
            // receives the ConnectionSession the channel passes.
            channel.LineReceived = OnText;
            channel.Opened = OnSend;
            channel.Closed = OnReceive;

            channel.Start(
                port);

            // The port is logged after channel.Start returns.
            Toolkit.Logger.LogMessage(
                App.Text.StringTable.LookupString317() + port.ToString());
        }

        public void Stop()
        {
            channel.Stop();
            Toolkit.Logger.LogDebugTagged(App.Text.StringTable.LookupString318());
        }

        public virtual void OnMessage(Transport.ConnectionSession session)
        {
            // OnMessage and OnNotice write the same three fields (protocolName, banner and target)
            // behind different table labels.
            Toolkit.Logger.LogDebugTagged(
                App.Text.StringTable.LookupString319() + session.protocolName
                + App.Text.StringTable.LookupString15() + session.banner + App.Text.StringTable.LookupString183() + session.target);
        }

        public virtual void OnNotice(
            Transport.ConnectionSession session)
        {
            Toolkit.Logger.LogDebugTagged(
                App.Text.StringTable.LookupString320() + session.protocolName
                + App.Text.StringTable.LookupString15() + session.banner + App.Text.StringTable.LookupString183() + session.target);
        }

        public virtual void OnStart(
            Transport.ConnectionSession session)
        {
            Toolkit.Logger.LogDebugTagged(App.Text.StringTable.LookupString321());
        }

        public virtual void OnStop(
            Transport.ConnectionSession session)
        {
            Toolkit.Logger.LogDebugTagged(App.Text.StringTable.LookupString322());
        }

        public virtual void OnError(
            Transport.ConnectionSession session)
        {
            // Only a fixed "***" follows the table text; no field of the session is written.
            Toolkit.Logger.LogDebugTagged(App.Text.StringTable.LookupString323() + "***");
        }

        public virtual void OnFailure(
            Transport.ConnectionSession session)
        {
            Toolkit.Logger.LogDebugTagged(App.Text.StringTable.LookupString324() + "***");
        }

        public virtual void OnText(
            Transport.ConnectionSession session, string text)
        {
            Toolkit.Logger.LogDebugTagged(App.Text.StringTable.LookupString325() + text);
        }

        public virtual void OnSend(Transport.ConnectionSession session)
        {
            // AsciiBytesToString gets the pendingBytes array with no length. pendingLength is only
            // written to the log as a number beside it.
            string payload = Toolkit.ValueConverter.AsciiBytesToString(session.pendingBytes);
            Toolkit.Logger.LogDebugTagged(
                App.Text.StringTable.LookupString326() + session.path
                + App.Text.StringTable.LookupString312() + session.pendingLength.ToString()
                + App.Text.StringTable.LookupString313() + session.version + App.Text.StringTable.LookupString314() + payload);
        }

        public virtual void OnReceive(
            Transport.ConnectionSession session)
        {
            // Logs the remote address, bytesSent, version and local address from the session
            // passed in.
            Toolkit.Logger.LogDebugTagged(
                App.Text.StringTable.LookupString327() + session.remoteAddress
                + App.Text.StringTable.LookupString312() + session.bytesSent.ToString()
                + App.Text.StringTable.LookupString313() + session.version + App.Text.StringTable.LookupString316() + session.localAddress);
        }
    }
}

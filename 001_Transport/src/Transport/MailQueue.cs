/*
 * Queues outgoing plain-text mail in memory and sends it through SMTP on background threads.
 * Configure builds the SMTP client and starts a one-second repeating timer. Enqueue checks the
 * addresses, strips line breaks from header fields and appends to the shared list under queueLock.
 * Each timer tick takes the oldest item off the list and hands it to SendItem on a new thread. The
 * isSending flag is set before that thread starts and cleared when the send ends, so ticks skip
 * while a send is running. Configure must succeed before anything can be sent, and StopSending
 * disposes both the timer and the client.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Net;
using System.Text;
using System.Threading;
using App.Text;
using Toolkit;

namespace Transport
{
	public class MailQueue
	{
		private sealed class MailItem
		{
			public string Recipient = StringTable.LookupString2();

			public string FromAddress = StringTable.LookupString2();

			public string FromName = StringTable.LookupString2();

			public string Subject = StringTable.LookupString2();

			public string Body = StringTable.LookupString2();

			public string ReplyTo = StringTable.LookupString2();
		}
		/// <summary>
		///  Returns the number of queued items in the background queue.
		/// </summary>
		public int PendingCount()
		{
			lock (queueLock)
			{
				int count = queue.Count;
				return count;
			}
		}
		private readonly List<MailItem> queue = new List<MailItem>();
		private readonly object queueLock = new object();
		private SmtpClient smtpClient;
		private System.Timers.Timer? sendTimer;
		/// <summary>
		/// Volatile because the send thread writes it and the timer thread reads it.
		/// </summary>
		private volatile bool isSending;
		/// <summary>
		/// 	Configures the queued-mail client.
		/// </summary>
		public bool Configure(string host, int port, string userName, string password, bool enableSsl)
		{
			try
			{
				smtpClient = new SmtpClient();
				smtpClient.Host = host;
				smtpClient.Port = port;
				if (enableSsl)
				{
					smtpClient.EnableSsl = true;
				}
				// 30000 ms, so each Send call gives up after 30 seconds.
				smtpClient.Timeout = 30000;
				smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
				// Credentials are set only when a user name is given; otherwise the client keeps
				// its default credential settings.
				if (userName != null && userName.Length > 0)
				{
					smtpClient.UseDefaultCredentials = false;
					smtpClient.Credentials = new NetworkCredential(userName, password);
				}
				// Only one timer is ever created, so calling Configure again replaces the client
				// but keeps the running timer.
				if (sendTimer == null)
				{
					sendTimer = new System.Timers.Timer();
					sendTimer.Elapsed += OnTimerElapsed;
					sendTimer.Interval = 1000.0;
					sendTimer.AutoReset = true;
					sendTimer.Enabled = true;
				}
				return true;
			}
			catch (Exception ex)
			{
				Logger.LogMessage(StringTable.GetString355() + ex.ToString());
				return false;
			}
		}

		public void StopSending()
		{
			if (sendTimer != null)
			{
				sendTimer.Enabled = false;
				sendTimer.Dispose();
				sendTimer = null;
			}
			if (smtpClient != null)
			{
				smtpClient.Dispose();
				smtpClient = null;
			}
		}

		/// <summary>
		///  Backward-compatible overload without configured sender identity.
		/// </summary>
		public bool Enqueue(string recipient, string fromAddress, string subject, string body)
		{
			// Uses the same default value for reply-to and sender name that a new MailItem starts
			// with.
			return Enqueue(recipient, fromAddress, subject, body, StringTable.LookupString2(), StringTable.LookupString2());
		}

		/// <summary>
		///  Queues one outgoing mail message for asynchronous processing.
		/// </summary>
		public bool Enqueue(string recipient, string fromAddress, string subject, string body, string replyTo, string fromName)
		{
			bool result;
			if (recipient == null || recipient.Length == 0)
			{
				result = false;
			}
			else if (fromAddress == null || fromAddress.Length == 0)
			{
				result = false;
			}
			else
			{
				MailItem item = new MailItem();
				item.Recipient = recipient;
				item.FromAddress = fromAddress;
				item.FromName = SanitizeHeader(fromName);
				item.Subject = SanitizeHeader(subject);
				item.Body = body;
				item.ReplyTo = SanitizeHeader(replyTo);
				lock (queueLock)
				{
					queue.Add(item);
				}
				Logger.LogMessage(StringTable.GetString356() + item.Recipient + StringTable.GetString357() + item.Subject);
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Removes CR, LF and every other character below a space, then trims. For example
		/// "Hi\r\nBcc: x" becomes "HiBcc: x", so the value cannot open a new header line. Recipient
		/// and FromAddress do not pass through this method.
		/// </summary>
		private static string SanitizeHeader(string value)
		{
			string result;
			if (value == null)
			{
				result = StringTable.LookupString2();
			}
			else
			{
				char[] buffer = new char[value.Length];
				int length = 0;
				for (int index = 0; index < value.Length; index++)
				{
					char current = value[index];
					if (current != '\r' && current != '\n' && current >= ' ')
					{
						buffer[length] = current;
						length++;
					}
				}
				result = new string(buffer, 0, length).Trim();
			}
			return result;
		}

		private void OnTimerElapsed(object? sender, EventArgs e)
		{
			// While a send is running the tick returns at once and the item stays queued for a
			// later tick.
			if (isSending)
			{
				return;
			}
			MailItem? item = null;
			lock (queueLock)
			{
				if (queue.Count == 0)
				{
					return;
				}
				// Takes items oldest first. The item leaves the queue before sending, so a failed
				// send is logged and never retried.
				item = queue[0];
				queue.RemoveAt(0);
			}
			isSending = true;
			try
			{
				new Thread(new ParameterizedThreadStart(SendItem))
				{
					IsBackground = true
				}.Start(item);
			}
			catch (Exception ex)
			{
				// Clears the flag so that later ticks can continue after the thread failed to
				// start; the removed item is lost.
				isSending = false;
				Logger.LogMessage(StringTable.GetString358() + ex.Message);
			}
		}

		private void SendItem(object? state)
		{
			MailItem item = (MailItem)state;
			try
			{
				MailMessage message = new MailMessage();
				// A malformed address makes the MailAddress constructor throw, and the catch below
				// logs it.
				if (item.FromName.Length > 0)
				{
					message.From = new MailAddress(item.FromAddress, item.FromName);
				}
				else
				{
					message.From = new MailAddress(item.FromAddress);
				}
				message.To.Add(new MailAddress(item.Recipient));
				if (item.ReplyTo.Length > 0)
				{
					message.ReplyToList.Add(new MailAddress(item.ReplyTo));
				}
				message.Subject = item.Subject;
				message.SubjectEncoding = Encoding.UTF8;
				message.Body = item.Body;
				message.BodyEncoding = Encoding.UTF8;
				message.IsBodyHtml = false;
				smtpClient.Send(message);
				Logger.LogMessage(StringTable.GetString359() + item.Recipient);
			}
			catch (Exception ex)
			{
				Logger.LogMessage(StringTable.GetString360() + item.Recipient + StringTable.GetString357() + ex.Message);
			}
			finally
			{
				// Runs on success and on failure, which lets the next tick send the following
				// item.
				isSending = false;
			}
		}
	}
}

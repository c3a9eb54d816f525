using System;
using System.IO;
using System.Net.Mail;
using System.Net;
using App.Text;

namespace Transport
{
	/// <summary>
	/// Sends HTML messages, optionally with attachments, through an SMTP server.
	/// </summary>
	public class SmtpMailer
	{
		private SmtpClient client = new SmtpClient();


		/// <summary>
		/// Creates a mailer for the given SMTP server.
		/// </summary>
		/// <param name="host">SMTP server name</param>
		/// <param name="port">SMTP port required to send out message</param>
		/// <param name="userName">address to authenticate as</param>
		/// <param name="password">password to login via authentication address</param>
		/// <param name="enableSsl">whether the connection uses SSL</param>
		public SmtpMailer(string? host, int port, string userName, string password, bool enableSsl)
		{
			// Credentials are always set here, even when the user name is empty.
			client = new SmtpClient(host);
			client.Port = port;
			client.Credentials = new NetworkCredential(userName, password);
			client.EnableSsl = enableSsl;

		}
		/// <summary>
		/// Sends one HTML message.
		/// </summary>
		/// <param name="from">address of sender for mail message itself</param>
		/// <param name="to">recipient e-mail address</param>
		/// <param name="subject">subject line contained in message header</param>
		/// <param name="body">body of HTML email content</param>
		/// <param name="attachments">list of any attachments to include with the email</param>
		public void SendWithAttachments(string from, string to, string subject, string body, Attachment[]? attachments)
		{
			MailMessage message = new MailMessage();
			message.From = new MailAddress(from);
			message.Subject = subject;
			message.Body = body;
			message.IsBodyHtml = true;
			// MailAddressCollection.Add(string) accepts a comma-separated list, so "to" may name
			// several recipients.
			message.To.Add(to);
			if (attachments != null)
			{
				for (int index = 0; index < attachments.Length; index++)
				{
					message.Attachments.Add(attachments[index]);
				}
			}
			// Synchronous send: SMTP and address errors propagate to the caller.
			client.Send(message);
		}
		/// <summary>
		/// Reads the whole file into memory. Base64 grows data by 4/3; for example, a 3000-byte
		/// file gives 4000 characters, plus the prefix and suffix.
		/// </summary>
		public static string EncodeFileBase64(string path)
		{
			string prefix = StringTable.GetString361();
			string suffix = StringTable.GetString362();
			string encoded = Convert.ToBase64String(File.ReadAllBytes(path));
			return prefix + encoded + suffix;
		}
	}
}

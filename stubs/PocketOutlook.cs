// Stand-in for Microsoft.WindowsMobile.PocketOutlook, the phone's mail (a host service these
// machines don't have). OutlookSession lists the accounts named, comma separated, by the
// PHONE_MAIL_ACCOUNTS environment variable; EmailAccount.Send writes each message (account, To,
// Subject, attachments, body) as a text file into the folder named by PHONE_OUTBOX.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.WindowsMobile.PocketOutlook
{
  public class Recipient
  {
    public Recipient(string address) { Address = address; }
    /// <summary>
    /// Internal in this stub, so code outside the assembly cannot read it; the real Recipient
    /// exposes Address publicly, along with a Name.
    /// </summary>
    internal string Address { get; private set; }
  }

  public class Attachment
  {
    public Attachment(string fileName) { FileName = fileName; }
    internal string FileName { get; private set; }
  }

  public class EmailMessage
  {
    public EmailMessage()
    {
      To = new List<Recipient>();
      Attachments = new List<Attachment>();
    }
    public string Subject { get; set; }
    public string BodyText { get; set; }
    public List<Recipient> To { get; private set; }
    public List<Attachment> Attachments { get; private set; }
  }

  public class EmailAccount
  {
    internal EmailAccount(string name) { Name = name; }
    public string Name { get; private set; }

    public void Send(EmailMessage message)
    {
      string outbox = Environment.GetEnvironmentVariable("PHONE_OUTBOX");
      if (string.IsNullOrEmpty(outbox))
        throw new InvalidOperationException("PHONE_OUTBOX names no outbox folder");
      StringBuilder sb = new StringBuilder();
      sb.Append("Account: " + Name + "\r\n");
      foreach (Recipient r in message.To)
        sb.Append("To: " + r.Address + "\r\n");
      sb.Append("Subject: " + message.Subject + "\r\n");
      foreach (Attachment a in message.Attachments)
        sb.Append("Attachment: " + a.FileName + "\r\n");
      sb.Append("\r\n" + message.BodyText);
      Directory.CreateDirectory(outbox);
      File.WriteAllText(Path.Combine(outbox, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".txt"), sb.ToString());
    }
  }

  public class OutlookSession : IDisposable
  {
    public OutlookSession()
    {
      EmailAccounts = new List<EmailAccount>();
      string names = Environment.GetEnvironmentVariable("PHONE_MAIL_ACCOUNTS") ?? "";
      foreach (string name in names.Split(','))
        if (name.Trim().Length > 0)
          EmailAccounts.Add(new EmailAccount(name.Trim()));
    }
    public List<EmailAccount> EmailAccounts { get; private set; }
    /// <summary>
    /// Does nothing in this stub; the real session releases its Outlook Mobile connection here.
    /// </summary>
    public void Dispose() { }
  }
}

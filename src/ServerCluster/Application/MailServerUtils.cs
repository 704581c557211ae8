/*
 * Tests the outgoing and incoming servers of an e-mail account and lists its IMAP folders. SMTP
 * goes through SmtpClient, while IMAP is spoken directly over a TCP or TLS stream by Imap. Imap
 * signs in, hands the caller a function that sends commands, then signs out. The public methods
 * parse the untagged lines it returns with the two regular expressions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.Utils.Mail;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>Talks to the SMTP and IMAP servers of an e-mail account.</summary>
    public class MailServerUtils : IMailServerUtils
    {
        /// <summary>
        /// For a line such as * LIST (\HasNoChildren) "/" "Sent Items", group 1 is Sent Items: the
        /// flags and the quoted or NIL delimiter are skipped, and quotes around the name are
        /// dropped.
        /// </summary>
        private static readonly Regex ListLine = new Regex("^\\* LIST \\([^)]*\\) (?:\"[^\"]*\"|NIL) \"?(.*?)\"?$");
        /// <summary>
        /// Matches the untagged message count; for example, * 42 EXISTS gives 42.
        /// </summary>
        private static readonly Regex ExistsLine = new Regex("^\\* (\\d+) EXISTS");

        public IList<ImapMailFolder> LoadAllImapFolders(EmailAccount emailAccount)
        {
            return Imap(emailAccount, command => command("LIST \"\" \"*\"")
                .Select(line => ListLine.Match(line))
                .Where(match => match.Success)
                .Select(match => new ImapMailFolder { Name = match.Groups[1].Value })
                .ToList());
        }

        /// <summary>Sends a test message from the account to its own address.</summary>
        public TestResult TestSend(EmailAccount emailAccount)
        {
            return TestResult.Run(() =>
            {
                using (var client = new SmtpClient(emailAccount.SmtpServer, emailAccount.SmtpPort)
                {
                    EnableSsl = emailAccount.SmtpUseSsl,
                    Credentials = new NetworkCredential(emailAccount.UserName, emailAccount.Password)
                })
                {
                    client.Send(emailAccount.EmailAddress, emailAccount.EmailAddress, "Test message",
                        "This message was sent to test the outgoing server of the account.");
                }
                return System.Threading.Tasks.Task.FromResult("The test message was sent.");
            }).Result;
        }

        /// <summary>Signs in to the IMAP server and opens the folder.</summary>
        public TestResult TestReceive(EmailAccount emailAccount, ImapFolder imapFolder)
        {
            return TestResult.Run(() =>
            {
                // EXAMINE opens the folder read-only; First throws if the server sent no EXISTS
                // line, and that line's count is the number reported.
                var exists = Imap(emailAccount, command => command("EXAMINE " + Quote(imapFolder.Name)))
                    .Select(line => ExistsLine.Match(line)).First(match => match.Success).Groups[1].Value;
                return System.Threading.Tasks.Task.FromResult("The folder " + imapFolder.Name + " holds " + exists + " messages.");
            }).Result;
        }

        /// <summary>Signs in to the account's IMAP server, runs the work with a function that sends one command and
        /// returns its untagged answer lines (throwing when the server does not answer OK), and signs out.</summary>
        private static T Imap<T>(EmailAccount emailAccount, Func<Func<string, IList<string>>, T> work)
        {
            using (var client = new TcpClient(emailAccount.ImapServer, emailAccount.ImapPort))
            {
                Stream stream = client.GetStream();
                if (emailAccount.ImapUseSsl)
                {
                    var ssl = new SslStream(stream);
                    ssl.AuthenticateAsClient(emailAccount.ImapServer);
                    stream = ssl;
                }
                var reader = new StreamReader(stream, Encoding.UTF8);
                // The writer sends no byte order mark before the first command, ends lines with
                // CRLF as IMAP expects, and flushes each line so every command reaches the server
                // before its answer is awaited.
                var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\r\n" };
                var tag = 0;
                Func<string, IList<string>> command = text =>
                {
                    // Tags run a1, a2, a3 and carry a trailing space, so a reply starting a10 is
                    // not mistaken for the end of command a1.
                    var id = "a" + ++tag + " ";
                    writer.WriteLine(id + text);
                    var lines = new List<string>();
                    string line;
                    while (!(line = reader.ReadLine() ?? throw new IOException("The IMAP server closed the connection.")).StartsWith(id))
                    {
                        lines.Add(line);
                    }
                    // After the tag comes OK, NO or BAD; the error names only the first word of
                    // the command, so a failed LOGIN does not echo the password.
                    if (!line.Substring(id.Length).StartsWith("OK"))
                    {
                        throw new IOException("The IMAP server refused " + text.Split(' ')[0] + ": " + line.Substring(id.Length));
                    }
                    return lines;
                };
                // Discards the server's greeting line before the first command is sent.
                reader.ReadLine();
                command("LOGIN " + Quote(emailAccount.UserName) + " " + Quote(emailAccount.Password));
                var result = work(command);
                // If work throws, LOGOUT is skipped and disposing the TcpClient simply closes the
                // connection.
                command("LOGOUT");
                return result;
            }
        }

        private static string Quote(string text)
        {
            // Backslashes are doubled before quotes are escaped, so the backslash added for a
            // quote is not doubled again; a"b becomes "a\"b", and null becomes "".
            return "\"" + (text ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}

// Stand-in for the SMTP and IMAP servers of an e-mail provider, which cannot be had here: mailboxes held in
// memory; mail sent over SMTP to a known address lands in that mailbox's INBOX; IMAP signs in with the mailbox's
// password, lists its folders and opens one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace PELDEBEX.OutsideHosts
{
    public sealed class MailServer : IDisposable
    {
        private static readonly Regex Token = new Regex("\"((?:[^\"\\\\]|\\\\.)*)\"|(\\S+)");

        private readonly TcpListener _smtp;
        private readonly TcpListener _imap;
        private readonly Dictionary<string, string> _passwords = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Dictionary<string, List<string>>> _mailboxes =
            new Dictionary<string, Dictionary<string, List<string>>>(StringComparer.OrdinalIgnoreCase);

        public MailServer(int smtpPort, int imapPort)
        {
            _smtp = new TcpListener(IPAddress.Loopback, smtpPort);
            _imap = new TcpListener(IPAddress.Loopback, imapPort);
            _smtp.Start();
            _imap.Start();
            Accept(_smtp, ServeSmtp);
            Accept(_imap, ServeImap);
        }

        /// <summary>Adds a mailbox (the address is its IMAP user name) with an INBOX and the given folders.</summary>
        public void AddMailbox(string address, string password, params string[] folders)
        {
            lock (_mailboxes)
            {
                _passwords[address] = password;
                _mailboxes[address] = new[] { "INBOX" }.Concat(folders).ToDictionary(f => f, f => new List<string>());
            }
        }

        public IList<string> Messages(string address, string folder)
        {
            lock (_mailboxes)
            {
                return _mailboxes[address][folder].ToList();
            }
        }

        public void Dispose()
        {
            _smtp.Stop();
            _imap.Stop();
        }

        private static void Accept(TcpListener listener, Action<TextReader, TextWriter> serve)
        {
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = listener.AcceptTcpClient();
                        ThreadPool.QueueUserWorkItem(_ =>
                        {
                            using (client)
                            {
                                var stream = client.GetStream();
                                serve(new StreamReader(stream, Encoding.UTF8), new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\r\n" });
                            }
                        });
                    }
                }
                catch (Exception)
                {
                    // the listener was stopped
                }
            }) { IsBackground = true }.Start();
        }

        private void ServeSmtp(TextReader reader, TextWriter writer)
        {
            writer.WriteLine("220 localhost SMTP ready");
            var recipients = new List<string>();
            for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                var verb = line.Split(' ')[0].ToUpperInvariant();
                if (verb == "RCPT")
                {
                    var address = line.Substring(line.IndexOf('<') + 1).TrimEnd('>');
                    bool known;
                    lock (_mailboxes)
                    {
                        known = _mailboxes.ContainsKey(address);
                    }
                    if (known)
                    {
                        recipients.Add(address);
                    }
                    writer.WriteLine(known ? "250 OK" : "550 No such mailbox: " + address);
                }
                else if (verb == "DATA")
                {
                    // DATA is accepted here even when no recipient was accepted, and the message
                    // then goes nowhere; a real server refuses DATA without valid recipients.
                    writer.WriteLine("354 End data with <CRLF>.<CRLF>");
                    var message = new StringBuilder();
                    for (var data = reader.ReadLine(); data != null && data != "."; data = reader.ReadLine())
                    {
                        message.AppendLine(data.StartsWith("..") ? data.Substring(1) : data);
                    }
                    lock (_mailboxes)
                    {
                        recipients.ForEach(r => _mailboxes[r]["INBOX"].Add(message.ToString()));
                    }
                    recipients.Clear();
                    writer.WriteLine("250 OK");
                }
                else if (verb == "QUIT")
                {
                    writer.WriteLine("221 Bye");
                    return;
                }
                else
                {
                    // Every other command, including MAIL, AUTH and unknown ones, gets 250 OK
                    // here; a real SMTP server requires MAIL before RCPT and answers unknown
                    // commands with an error.
                    writer.WriteLine(verb == "EHLO" || verb == "HELO" ? "250 localhost" : "250 OK");
                }
            }
        }

        private void ServeImap(TextReader reader, TextWriter writer)
        {
            writer.WriteLine("* OK IMAP4rev1 ready");
            string user = null;
            for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                var words = Token.Matches(line).Cast<Match>()
                    .Select(m => m.Groups[1].Success ? Regex.Unescape(m.Groups[1].Value) : m.Groups[2].Value).ToList();
                var tag = words[0];
                var command = words.Count > 1 ? words[1].ToUpperInvariant() : "";
                lock (_mailboxes)
                {
                    if (command == "LOGIN")
                    {
                        var known = words.Count > 3 && _passwords.TryGetValue(words[2], out var password) && password == words[3];
                        user = known ? words[2] : null;
                        writer.WriteLine(tag + (known ? " OK LOGIN completed" : " NO [AUTHENTICATIONFAILED] Invalid credentials"));
                    }
                    else if (command == "LOGOUT")
                    {
                        writer.WriteLine("* BYE");
                        writer.WriteLine(tag + " OK LOGOUT completed");
                        return;
                    }
                    else if (user == null)
                    {
                        writer.WriteLine(tag + " NO Not signed in");
                    }
                    else if (command == "LIST")
                    {
                        // LIST ignores its reference and pattern arguments and lists every folder,
                        // unlike an IMAP server, which returns only names matching the pattern.
                        foreach (var folder in _mailboxes[user].Keys)
                        {
                            writer.WriteLine("* LIST (\\HasNoChildren) \"/\" \"" + folder + "\"");
                        }
                        writer.WriteLine(tag + " OK LIST completed");
                    }
                    else if ((command == "SELECT" || command == "EXAMINE") && words.Count > 2 && _mailboxes[user].TryGetValue(words[2], out var messages))
                    {
                        writer.WriteLine("* " + messages.Count + " EXISTS");
                        // Only EXISTS is reported and SELECT also answers READ-ONLY, whereas a
                        // real server sends FLAGS and UIDVALIDITY and opens SELECT read-write.
                        writer.WriteLine(tag + " OK [READ-ONLY] " + command + " completed");
                    }
                    else
                    {
                        // Commands such as CAPABILITY get NO here; real IMAP servers support
                        // CAPABILITY and answer unknown commands with BAD.
                        writer.WriteLine(tag + " NO " + command + " failed");
                    }
                }
            }
        }
    }
}

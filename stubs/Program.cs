// Starts the stand-ins of the outside hosts on the addresses the server's settings (src/App.config) name, each with a
// user of its own to try the jobs with, and prints what a user enters; stops on Enter (or SIGTERM).
using System;
using System.Configuration;
using System.Threading;

namespace PELDEBEX.OutsideHosts
{
    public static class Program
    {
        public static void Main()
        {
            var settings = ConfigurationManager.AppSettings;
            using (new LicenseServer.LicenseServer(settings["LicenseServerUrl"]))
            using (new SmsGatewayHost(settings["SmsGatewayUrl"]))
            using (var mail = new MailServer(int.Parse(settings["SmtpPort"]), int.Parse(settings["ImapPort"])))
            using (var wordPress = new WordPressHost(settings["WordPressSiteUrl"]))
            using (var microsoft365 = new Microsoft365Host(new Uri(settings["Microsoft365GraphUrl"]).GetLeftPart(UriPartial.Authority)))
            using (var google = new GoogleHost(settings["GoogleApiUrl"]))
            using (var quickBooks = new QuickBooksHost(settings["QuickBooksBaseUrl"], settings["QuickBooksOAuthConsumerKey"], settings["QuickBooksOAuthConsumerSecret"]))
            {
                mail.AddMailbox("admin@example.com", "secret", "Archive");
                wordPress.AddUser("admin", "secret", "Administrator");
                var code = microsoft365.SignIn("admin@example.com", "Administrator");
                microsoft365.AddCalendar("admin@example.com", "Calendar");
                microsoft365.AddMailFolder("admin@example.com", "Inbox");
                var refreshToken = google.Consent("admin@example.com");
                google.AddCalendar("admin@example.com", "Work");
                google.AddLabel("admin@example.com", "Clients");
                var (accessToken, accessTokenSecret, realmId) = quickBooks.Connect("Example Ltd");
                Console.WriteLine("Microsoft 365 authorization code: " + code);
                Console.WriteLine("Google refresh token: " + refreshToken);
                Console.WriteLine("QuickBooks Online token: {{\"AccessToken\":\"{0}\",\"AccessTokenSecret\":\"{1}\",\"RealmId\":\"{2}\"}}", accessToken, accessTokenSecret, realmId);
                Console.WriteLine("Stand-ins running. Press Enter or send SIGTERM to stop.");
                if (Console.ReadLine() == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }
        }
    }
}

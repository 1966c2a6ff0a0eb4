using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>The mail server's Maildir (.run/mail), where the mail the site sends arrives.</summary>
    public static class Mailbox
    {
        public static readonly string Folder = Environment.GetEnvironmentVariable("CBS_MAIL_DIR")
            ?? Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../.run/mail"));

        /// <summary>The first message that contains the text, waiting for it to arrive (mail often goes through a background job).</summary>
        public static string WaitFor(string text, int seconds = 60)
        {
            for (var waited = 0; waited < seconds * 2; waited++)
            {
                var found = Directory.Exists(Path.Combine(Folder, "new"))
                    ? Directory.GetFiles(Path.Combine(Folder, "new")).Select(File.ReadAllText).FirstOrDefault(m => m.Contains(text))
                    : null;
                if (found != null)
                {
                    return found;
                }
                Thread.Sleep(500);
            }
            return null;
        }

        /// <summary>The body of a message as WaitFor returns it, decoded when it came base64-encoded.</summary>
        public static string Body(string message)
        {
            var parts = message.Replace("\r\n", "\n").Split(new[] { "\n\n" }, 2, StringSplitOptions.None);
            return parts[0].Contains("Content-Transfer-Encoding: base64")
                ? System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(parts[1].Replace("\n", "")))
                : parts[1];
        }
    }
}

/*
 * Starts an external mail-server script, waits for port 587 to accept, sends text through the
 * suggestion form and checks the server's printed message for recipient, subject and body. The
 * output arrives on another thread into a shared StringBuilder, so reads and writes lock it. The
 * server process is killed in finally, even when an assertion fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace EscProgrammer.Tests
{
    /// <summary>
    /// The suggestion box sends through the mail-server stand-in in stubs/smtp, which this test
    /// starts; mail.teamnovak.example must map to 127.0.0.1 (.ci/run adds the hosts line).
    /// </summary>
    public class SuggestionTests
    {
        private static string RepoFolder()
        {
            // Walks up from the test binaries until a folder holds stubs; if none does, Parent
            // becomes null and the loop throws.
            DirectoryInfo folder = new(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs")))
            {
                folder = folder.Parent;
            }
            return folder.FullName;
        }

        private static bool Listening()
        {
            try
            {
                using TcpClient client = new("127.0.0.1", 587);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        [Fact]
        public void SuggestionReachesTheMailServer()
        {
            StringBuilder printed = new();
            using Process server = new();
            server.StartInfo = new ProcessStartInfo("sh", Path.Combine(RepoFolder(), "stubs", "smtp", "mail-server.sh"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // Data is null when the stream ends, which appends an empty line.
            server.OutputDataReceived += (sender, e) => { lock (printed) { printed.AppendLine(e.Data); } };
            server.Start();
            // Asynchronous reading can only begin after Start.
            server.BeginOutputReadLine();
            try
            {
                Assert.True(Ui.WaitFor(Listening, 10));
                FrmSuggBox box = new();
                Ui.Field<TextBox>(box, "textSuggBoxInput").Text = "Please add a reverse delay setting.";

                // Any message box raised by the click runs its own loop, where the closer captures
                // its text; a null Text means none appeared.
                using (Ui.Shown shown = Ui.CloseMessageBox())
                {
                    Ui.Field<Button>(box, "suggBoxSendbutton").PerformClick();
                    Assert.Null(shown.Text);
                }

                // END MESSAGE shows that the whole message has been printed.
                Assert.True(Ui.WaitFor(() => { lock (printed) { return printed.ToString().Contains("END MESSAGE"); } }, 10));
                string message = printed.ToString();
                Assert.Contains("To: " + Properties.Settings.Default.suggestionEmail, message);
                Assert.Contains("Subject: Suggestion  :  ", message);
                Assert.Contains("Please add a reverse delay setting.", message);
                // After a successful send, the form disposes itself.
                Assert.True(box.IsDisposed);
            }
            finally
            {
                server.Kill();
            }
        }
    }
}

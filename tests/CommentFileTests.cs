/*
 * Checks the comment file round trip over FTP. A local pyftpdlib server serves a temporary folder
 * holding COMMENT.txt, and the view model first opens the file and then saves it. Once the server
 * is gone, the same calls must fall back to a default text and keep the unsaved edit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using WindGUIv4.LOGIC;
using Xunit;

namespace WindTests
{
    public class CommentFileTests
    {
        /// <summary>Debian's pyftpdlib stands in for the module's FTP server on 127.0.0.1:21.</summary>
        static Process StartFtp(string folder)
        {
            Process ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m pyftpdlib -i 127.0.0.1 -p 21 -u windlade -P \"<FTP_PASSWORD>\" -d \"" + folder + "\" -w")
            { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            // Both redirected streams are read asynchronously, so the child's pipes keep draining
            // and the server cannot stall on full output buffers.
            ftp.BeginErrorReadLine();
            ftp.BeginOutputReadLine();
            // Returns only once port 21 accepts a TCP connection, which the first FTP call needs;
            // WaitFor fails the test after ten seconds.
            Module.WaitFor(() =>
            {
                try
                {
                    using (new TcpClient("127.0.0.1", 21)) return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }, 10000);
            return ftp;
        }

        [Fact]
        public void CommentFileIsReadFromAndWrittenToTheModule()
        {
            string folder = Path.Combine(Path.GetTempPath(), "windlade-ftp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "COMMENT.txt"), "Orgel St. Marien");
            ModulViewModel vm = new ModulViewModel("127.0.0.1");
            // The view's bindings listen to the view model, which CommentText needs.
            vm.PropertyChanged += (sender, e) => { };
            Process ftp = StartFtp(folder);
            try
            {
                vm.ExecuteCmdOpenCmdFile(null);
                Assert.Equal("Orgel St. Marien", vm.CommentText);
                Assert.True(vm.IsCommentWindowVisible);

                vm.CommentText = "Hauptwerk gestimmt";
                vm.ExecuteCmdFileSave(null);
                Assert.Equal("Hauptwerk gestimmt", File.ReadAllText(Path.Combine(folder, "COMMENT.txt")));
                Assert.False(vm.IsCommentWindowVisible);
            }
            finally
            {
                // Kill is followed by WaitForExit, so the process has ended before its folder is
                // deleted recursively.
                ftp.Kill();
                ftp.WaitForExit();
                Directory.Delete(folder, true);
            }

            // With the server stopped the read fails, so the view model is expected to show its
            // placeholder text instead.
            vm.ExecuteCmdOpenCmdFile(null);
            Assert.Equal("Noch kein Kommentar vorhanden", vm.CommentText);
            // A failed upload keeps the edited text in the open window.
            vm.CommentText = "Pedal neu belegt";
            vm.ExecuteCmdFileSave(null);
            Assert.True(vm.IsCommentWindowVisible);
            Assert.Equal("Pedal neu belegt", vm.CommentText);
        }
    }
}

// Stand-in for the cloud services: the TLS certificate of an https stand-in on 127.0.0.1. Mono's HttpListener
// serves TLS with ~/.config/.mono/httplistener/{port}.cer/.pvk; the certificate is made with Mono's makecert
// and added to the current user's Mono trust store with cert-sync, so clients accept it.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace CloudServices
{
    public static class LocalCertificate
    {
        private static readonly object Gate = new object();
        private static bool _trusted;

        public static void Ensure(int port)
        {
            lock (Gate)
            {
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
                Directory.CreateDirectory(folder);
                // One certificate serves every port and every process: cert-sync leaves the store holding just the
                // certificates it is given, so each process trusts the same one once. The first process to move its
                // new certificate into place makes the one that all use.
                var shared = Path.Combine(folder, "127.0.0.1");
                if (!Directory.Exists(shared))
                {
                    var made = shared + "." + Process.GetCurrentProcess().Id;
                    Directory.CreateDirectory(made);
                    Run("makecert", $"-r -n CN=127.0.0.1 -sv \"{made}/cert.pvk\" \"{made}/cert.cer\"");
                    try
                    {
                        Directory.Move(made, shared);
                    }
                    catch (IOException) when (Directory.Exists(shared))
                    {
                        Directory.Delete(made, true);
                    }
                }

                if (!_trusted)
                {
                    var pem = shared + "." + Process.GetCurrentProcess().Id + ".pem";
                    File.WriteAllText(pem, "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(File.ReadAllBytes(shared + "/cert.cer"), Base64FormattingOptions.InsertLineBreaks) + "\n-----END CERTIFICATE-----\n", Encoding.ASCII);
                    Run("cert-sync", $"--user \"{pem}\"");
                    File.Delete(pem);
                    _trusted = true;
                }

                File.Copy(shared + "/cert.cer", Path.Combine(folder, port + ".cer"), true);
                File.Copy(shared + "/cert.pvk", Path.Combine(folder, port + ".pvk"), true);
            }
        }

        private static void Run(string tool, string arguments)
        {
            using var process = Process.Start(new ProcessStartInfo(tool, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException($"{tool} {arguments} failed: {process.StandardError.ReadToEnd()}");
            }
        }
    }
}

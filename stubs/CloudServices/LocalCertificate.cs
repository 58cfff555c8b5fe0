// Stand-in for the cloud services: the TLS certificate of an https stand-in on 127.0.0.1. Mono's HttpListener
// serves TLS with ~/.config/.mono/httplistener/{port}.cer/.pvk; the certificate is made with Mono's makecert, its
// subject naming the port (the store files certificates by subject), and added with every other port's to the current
// user's Mono trust store with cert-sync, so clients accept it.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace CloudServices
{
    public static class LocalCertificate
    {
        private static readonly object Gate = new object();

        public static void Ensure(int port)
        {
            lock (Gate)
            {
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
                Directory.CreateDirectory(folder);
                var cer = Path.Combine(folder, port + ".cer");
                var pvk = Path.Combine(folder, port + ".pvk");
                var subject = $"CN=127.0.0.1, OU=Port {port}";
                if (!File.Exists(cer) || !File.Exists(pvk) || !new X509Certificate(cer).Subject.Contains($"OU=Port {port}"))
                {
                    Run("makecert", $"-r -n \"{subject}\" -sv \"{pvk}\" \"{cer}\"");
                }

                var pem = Path.Combine(folder, port + ".pem");
                File.WriteAllText(pem, "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(File.ReadAllBytes(cer), Base64FormattingOptions.InsertLineBreaks) + "\n-----END CERTIFICATE-----\n", Encoding.ASCII);
                // cert-sync makes the store hold exactly the bundle's certificates, so the bundle names every port's.
                var bundle = Path.Combine(folder, "bundle.crt");
                File.WriteAllText(bundle, string.Concat(Directory.GetFiles(folder, "*.pem").Select(File.ReadAllText)), Encoding.ASCII);
                Run("cert-sync", $"--user \"{bundle}\"");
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

/*
 * Decides whether a process id belongs to an acceptable executable. ExternalProcessValidator
 * resolves the id to the file of its main module, asks the injected trust verifier to accept that
 * file's embedded signature, and then requires the signer's simple name to appear in the allow
 * list. Each failed stage logs a warning with its own message and returns false.
 * ProcessValidatorStub returns the same fixed answer for any id, so callers can skip the checks.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Security;

namespace Melvitia.Server.Core.Validators
{
    public class ProcessValidatorStub : IProcessValidator
    {
        private readonly bool _validateResult;

        public ProcessValidatorStub(bool validateResult)
        {
            _validateResult = validateResult;
        }

        public bool Validate(int processId)
        {
            return _validateResult;
        }
    }

    public class ExternalProcessValidator : IProcessValidator
    {
        public const string ERROR_PROCESS_NOT_VALID = "Process {processId} is not valid";
        public const string ERROR_PROCESS_NOT_RUNNING = "Process {processId} is not running";
        public const string ERROR_PROCESS_NOT_TRUSTED = "Process {processId} is not trusted";
        public const string ERROR_PROCESS_NOT_SIGNED_BY_AUTODESK = "Process {processId} is not signed by Autodesk";
        private readonly string[] _allowList;

        private readonly ITrustVerifier _trustVerifier;
        private readonly ILogger _logger;

        public ExternalProcessValidator(ITrustVerifier trustVerifier, string[] allowList, ILogger logger)
        {
            _trustVerifier = trustVerifier;
            _allowList = allowList;
            // A null logger leaves _logger null; every log call below uses ?. so validation still
            // runs without logging.
            _logger = logger?.CreateContextLogger(["ExternalProcessValidator"]);
        }

        public bool Validate(int processId)
        {
            // Zero and negative ids are rejected before any process lookup is attempted.
            if (processId <= 0)
            {
                _logger?.Warning(ERROR_PROCESS_NOT_VALID, processId);
                return false;
            }

            string fileName;
            try
            {
                fileName = GetFileNameFromProcId(processId);
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is ArgumentException) // these are thrown if the process has exited
            {
                _logger?.Warning(ERROR_PROCESS_NOT_RUNNING, processId);
                return false;
            }
            catch (System.ComponentModel.Win32Exception) // the main module of the process could not be read
            {
                _logger?.Warning(ERROR_PROCESS_NOT_VALID, processId);
                return false;
            }

            // The trust verifier runs first, so the allow-list check only reads signer details
            // from a file whose embedded signature was already accepted.
            if (!CheckDigitalSignature(fileName))
            {
                _logger?.Warning(ERROR_PROCESS_NOT_TRUSTED, processId);
                return false;
            }

            if (!CheckCertificate(fileName))
            {
                _logger?.Warning(ERROR_PROCESS_NOT_SIGNED_BY_AUTODESK, processId);
                return false;
            }

            return true;
        }

        private static string GetFileNameFromProcId(int procId)
        {
            // The Process object is disposed once the path is read; GetProcessById throws
            // ArgumentException when no process has the id, one of the cases Validate maps to "not
            // running".
            using (var proc = System.Diagnostics.Process.GetProcessById(procId))
            {
                return proc.MainModule.FileName;
            }
        }

        private bool CheckCertificate(string filename)
        {
            using (X509Certificate certificate = X509Certificate.CreateFromSignedFile(filename))
            using (var certificate2 = new X509Certificate2(certificate))
            {
                // The name is taken from the subject (false selects subject, not issuer) and
                // matched ordinally ignoring case, so an allow entry that differs only in letter
                // case still matches.
                var name = certificate2.GetNameInfo(X509NameType.SimpleName, false);

                return _allowList.Contains(name, StringComparer.OrdinalIgnoreCase);
            }
        }

        private bool CheckDigitalSignature(string filename)
        {
            return _trustVerifier.VerifyEmbeddedSignature(filename);
        }
    }
}

/*
 * Builds a feedback page address and opens it. GetFeedbackPageUri starts from a base URI, keeps
 * that URI's existing query, and adds the user's name, email address and locale plus three
 * localized strings from Resources. ShowFeedbackPage then passes the finished absolute URI to
 * Process.Start.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Web;
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Utilities
{
    public static class SendFeedbackPageLauncher
    {
        private const string _nameKey = "name";
        private const string _emailAddressKey = "emailAddress";
        private const string _localIdentifierKey = "localeIdentifier";
        private const string _uservoiceCustomStringsSatisfactionSuccessBodyKey = "uservoiceCustomStringsSatisfactionSuccessBody";
        private const string _errorMessageKey = "errorMessage";
        private const string _privacyStatementBodyKey = "privacyStatementBody";

        private static string GetFeedbackPageUri(string sendFeedbackPageUri, string sendFeedbackPageUrl, string name, string emailAddress, string localeIdentifier)
        {
            var uservoiceCustomStringsSatisfactionSuccessBody = Resources.SendFeedbackUservoiceCustomStringsatisfactionSuccessBodyValue;
            var errorMessage = Resources.SendFeedbackDialogErrorText;
            // The second parameter is never added as its own key; it only appears inside the
            // privacy statement text, formatted with the current culture.
            var privacyStatementBody = string.Format(CultureInfo.CurrentCulture, Resources.SendFeedbackPrivacyStatementBody, sendFeedbackPageUrl);

            var sendFeedbackPageUriBuilder = new UriBuilder(sendFeedbackPageUri);
            // Parsing the existing query first keeps any parameters already on the base URI. The
            // indexer assignments below replace same-named keys instead of adding duplicates, and
            // the collection's ToString url-encodes the values.
            var queryString = HttpUtility.ParseQueryString(sendFeedbackPageUriBuilder.Query);
            queryString[_nameKey] = name;
            queryString[_emailAddressKey] = emailAddress;
            queryString[_localIdentifierKey] = localeIdentifier;
            queryString[_uservoiceCustomStringsSatisfactionSuccessBodyKey] = uservoiceCustomStringsSatisfactionSuccessBody;
            queryString[_errorMessageKey] = errorMessage;
            queryString[_privacyStatementBodyKey] = privacyStatementBody;

            sendFeedbackPageUriBuilder.Query = queryString.ToString();
            return sendFeedbackPageUriBuilder.Uri.AbsoluteUri;
        }

        public static void ShowFeedbackPage(string sendFeedbackPageUrl, string privacyPolicyUri, string name, string emailAddress, string localeIdentifier)
        {
            // GetFeedbackPageUri takes its arguments in this order, so the first argument becomes
            // the base URI and the second is used only inside the privacy statement text.
            Process.Start(GetFeedbackPageUri(sendFeedbackPageUrl, privacyPolicyUri, name, emailAddress, localeIdentifier));
        }
    }
}

/*
 * Extension methods that turn HttpWebRequest and HttpWebResponse objects into readable text for
 * logging. ToRaw builds request text from the start line and headers, and GetHttpWebRequestText
 * wraps that with a UTC timestamp and an optional body. GetHttpWebResponseText formats the status
 * line, headers and body. Bodies are cut to 256 characters in several places, and most methods
 * catch their own exceptions, either ignoring them or reporting them through a Result with Code
 * -1.
 */
using Autodesk.Model.Results;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace OSS_SDK
{
    public static class HttpExtensions
    {
        /// <summary>
        /// Returns the method and URI on one line, then one "key: value" line per header and a
        /// closing blank line.
        /// </summary>
        public static string ToRaw(this HttpWebRequest request, bool LogBody = false)
        {
            var writer = new StringWriter();
            WriteStartLine(request, writer);
            WriteHeaders(request, writer);
            return writer.ToString();
        }
        private static void WriteStartLine(this HttpWebRequest request, StringWriter writer)
        {
            writer.Write(request.Method);
            writer.WriteLine(" " + request.RequestUri);
        }
        private static void WriteHeaders(this HttpWebRequest request, StringWriter writer)
        {
            try
            {
                foreach (var key in request.Headers.AllKeys)
                {
                    writer.WriteLine(string.Format("{0}: {1}", key, request.Headers[key]));
                }
                // If reading the headers throws, the remaining headers and this closing blank line
                // are skipped.
                writer.WriteLine();
            }
            catch (Exception)
            {
            }
        }
        private static void WriteBody(this HttpWebRequest request, StringWriter writer)
        {
            try
            {
                var reader = new StreamReader(request.GetRequestStream());
                try
                {
                    var body = reader.ReadToEnd();
                    if (body.Length > 256) { body = body.Substring(0, 256); }
                    writer.WriteLine(body);
                }
                finally
                {
                    reader.BaseStream.Position = 0;
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Reads the response stream as text and returns at most its first 256 characters, or an
        /// empty string if reading fails before assignment.
        /// </summary>
        public static string GetResponseBody(this HttpWebResponse response)
        {
            string Body = "";
            try
            {
                var reader = new StreamReader(response.GetResponseStream());
                try
                {
                    Body = reader.ReadToEnd();
                    if (Body.Length > 256) { Body = Body.Substring(0, 256); }
                }
                finally
                {
                    // If the stream cannot seek, setting Position throws. The outer catch swallows
                    // that, and the text already read is still returned.
                    reader.BaseStream.Position = 0;
                }
            }
            catch (Exception) { }
            return Body;
        }
        /// <summary>
        /// Builds a log entry of two blank lines, a UTC timestamp, a blank line, the raw request,
        /// then Body.
        /// </summary>
        public static Result GetHttpWebRequestText(this HttpWebRequest Request, string Body = "")
        {
            Result Result = new Result();
            try
            {
                StringBuilder ResultBuilder = new StringBuilder();
                ResultBuilder.AppendLine();
                ResultBuilder.AppendLine();
                ResultBuilder.AppendLine(DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
                ResultBuilder.AppendLine();
                string _request = Request.ToRaw();
                ResultBuilder.Append(_request);
                // A null Body throws here and the catch sets Code to -1. A 300-character Body
                // keeps only its first 256 characters.
                if (Body.Length > 256) { Body = Body.Substring(0, 256); }
                ResultBuilder.Append(Body);
                Result.Description = ResultBuilder.ToString();
            }
            catch (Exception ex)
            {
                Result.Code = -1;
                Result.Description = ex.Message;
            }
            return Result;
        }
        public static Result GetHttpWebResponseText(this HttpWebResponse Response, string Body = "")
        {
            Result Result = new Result();
            try
            {
                StringBuilder ResultBuilder = new StringBuilder();
                // The first line is the numeric status and its description, e.g. "404 Not Found".
                ResultBuilder.AppendLine($"{(int)Response.StatusCode} {Response.StatusDescription}");
                string headerKey = "";
                for (int i = 0; i < Response.Headers.AllKeys.Length; i++)
                {
                    headerKey = Response.Headers.AllKeys[i];
                    ResultBuilder.Append(headerKey);
                    ResultBuilder.Append(" ");
                    // Each header becomes one line of its name and every value, each followed by a
                    // space.
                    foreach (string value in Response.Headers.GetValues(headerKey))
                    {
                        ResultBuilder.Append(value);
                        ResultBuilder.Append(" ");
                    }
                    ResultBuilder.AppendLine();
                }
                // Unlike the request text, Body is appended here without truncation.
                ResultBuilder.AppendLine(Body);
                Result.Description = ResultBuilder.ToString();
            }
            catch (Exception ex)
            {
                Result.Code = -1;
                Result.Description = ex.Message;
            }
            return Result;
        }
    }
}

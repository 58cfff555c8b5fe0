using System;
using System.Net;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Xunit;

namespace Melvitia.Common.Utilities.Tests
{
    public class ExpectedHttpExceptionTests
    {
        private sealed class Formatter : IExpectedExceptionDisplayFormatter
        {
            public string GetMessage(HttpErrorType errorType, string errorCode, string internalErrorCode, Exception innerException)
                => $"{errorType}/{errorCode}/{internalErrorCode}";
        }

        private static readonly HttpRequestInfo Request = new HttpRequestInfo("GET https://127.0.0.1/items/1", "L2FS", new Uri("https://127.0.0.1/items/1"));

        [Fact]
        public void ResponseErrorCarriesStatusServiceAndFormattedMessage()
        {
            var inner = new InvalidOperationException("404 from service");
            var ex = new ExpectedHttpException(Request, HttpResponseInfo.FromResponseError(HttpStatusCode.NotFound, "{\"code\":\"NOT_FOUND\"}", "NOT_FOUND"), inner, new Formatter());

            Assert.Equal("ErrorResponse/404/NOT_FOUND", ex.Message);
            Assert.Equal("404", ex.ErrorCode);
            Assert.Equal("L2FS", ex.ErrorSource);
            Assert.Equal(HttpErrorType.ErrorResponse, ex.HttpErrorType);
            Assert.Equal("NOT_FOUND", ex.InternalErrorCode);
            Assert.Equal("https://127.0.0.1/items/1", ex.Endpoint!.ToString());
            Assert.Same(inner, ex.InnerException);
            Assert.IsAssignableFrom<IExpectedHttpException>(ex);
            // A wrapping exception reads the HTTP details back from Data.
            Assert.Equal("NOT_FOUND", ex.Data["HttpExpectedException.InternalErrorCode"]);
            Assert.Equal("L2FS", ex.Data["HttpExpectedException.Service"]);
        }

        [Fact]
        public void RequestErrorIsNumberedAfterTheFailureStatusAndFallsBackToTheInnerMessage()
        {
            var inner = new WebException("timed out", WebExceptionStatus.Timeout);
            var ex = new ExpectedHttpException(Request, HttpResponseInfo.FromRequestError(WebExceptionStatus.Timeout), inner);

            Assert.Equal(HttpErrorType.WebExceptionStatus, ex.HttpErrorType);
            Assert.Equal("14", ex.ErrorCode);
            Assert.Null(ex.HttpResponse);
            Assert.Equal("timed out", ex.Message);
        }

        [Fact]
        public void MappedKindsKeepTheirOwnMessage()
        {
            var ex = new LockException(Request, HttpResponseInfo.FromResponseError(HttpStatusCode.Forbidden, null, "ERR_LOCK_ITEM_LOCKED"), null, "The file is locked.");

            Assert.IsAssignableFrom<ExpectedHttpException>(ex);
            Assert.Equal("The file is locked.", ex.Message);
            Assert.Equal("403", ex.ErrorCode);
        }

        [Fact]
        public void RefusedTokenIsAnAuthenticationError()
        {
            var withHttp = new InvalidTokenExpectedHttpException(Request, HttpResponseInfo.FromResponseError(HttpStatusCode.Unauthorized, null, "AUTH-INVALID-TOKEN"), null, "Sign in again.");
            var plain = new InvalidTokenExpectedException("Sign in again.");

            Assert.True(withHttp.IsAuthenticationError);
            Assert.True(plain.IsAuthenticationError);
            Assert.IsAssignableFrom<IInvalidTokenException>(withHttp);
            Assert.IsAssignableFrom<IInvalidTokenException>(plain);
            Assert.Equal("401", withHttp.ErrorCode);
        }

        [Theory]
        [InlineData("AUTH-INVALID-TOKEN", true)]
        [InlineData("token_expired", true)]
        [InlineData("ERR_LOCK_ITEM_LOCKED", false)]
        [InlineData("TOKEN", false)]
        [InlineData("", false)]
        public void InvalidTokenCodesAreRecognised(string code, bool expected)
        {
            Assert.Equal(expected, HttpResponseInfo.ContainsInvalidTokenAuthError(code));
        }

        [Fact]
        public void TagSetsJoinWithoutRepeats()
        {
            Assert.Equal(new[] { "ServerCall", "Permissions" }, Tags.ServerCall.With(Tags.Permissions).With(Tags.ServerCall));
        }
    }
}

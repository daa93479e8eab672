/*
 * Represents a failed service call in one of two shapes: an unexpected HTTP status in Code, or a
 * transport failure in WebException, which IsWebException tells apart. The generic subclass adds
 * the deserialized body of a 400 response. In the transport shape, Code keeps its default value of
 * 0.
 */
using System;
using System.Net;

namespace Milerel.ZalvoTo.Mobile.Core
{
    public class NetworkException : Exception
    {
        public WebException WebException { get; private set; }

        public HttpStatusCode Code { get; private set; }
        public NetworkException(HttpStatusCode code)
        {
            Code = code;
        }

        public NetworkException(WebException webException) : base()
        {
            WebException = webException;
        }

        public bool IsWebException => WebException != null;
    }

    public class NetworkException<T> : NetworkException
    {
        public T AdditionalData { get; private set; }
        public NetworkException(HttpStatusCode code, T data) : base(code)
        {
            AdditionalData = data;
        }
    }
}

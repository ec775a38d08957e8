/*
 * A WebClient whose requests declare a fixed Content-Length given at construction, send the body
 * without buffering, close the connection after each request and use HTTP/1.0.
 */
using System;
using System.Net;

namespace DravoTia
{
    public class TimeoutWebClient : WebClient
    {
        int contentLength;
        public TimeoutWebClient(int contentLengthL)
        {
            contentLength=contentLengthL;
        }
        protected override WebRequest GetWebRequest(Uri address)
        {
            HttpWebRequest httpWebReq = (HttpWebRequest)base.GetWebRequest(address);

            // disable 100 continue
            httpWebReq.ContentLength = contentLength;
            // With buffering off, the caller must write exactly contentLength bytes.
            httpWebReq.AllowWriteStreamBuffering = false;
            httpWebReq.KeepAlive = false;
            httpWebReq.ProtocolVersion = HttpVersion.Version10;
            return httpWebReq;
        }
    }
}

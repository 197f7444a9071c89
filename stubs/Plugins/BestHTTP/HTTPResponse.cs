// Stands in for BestHTTP's HTTPResponse: the status, headers and body of an answer.
using System;
using System.Collections.Generic;
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse : IDisposable
    {
        private readonly Dictionary<string, List<string>> headers;
        private string dataAsText;

        internal HTTPResponse(int statusCode, string message, byte[] data, Dictionary<string, List<string>> headers)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data;
            this.headers = headers;
        }

        public int StatusCode { get; private set; }

        public string Message { get; private set; }

        public byte[] Data { get; private set; }

        public bool IsSuccess
        {
            get { return StatusCode >= 200 && StatusCode < 300; }
        }

        public string DataAsText
        {
            get
            {
                if (Data == null) return string.Empty;
                if (dataAsText == null) dataAsText = Encoding.UTF8.GetString(Data);
                return dataAsText;
            }
        }

        // The first value of the named header (case-insensitive), or null when it is absent.
        public string GetFirstHeaderValue(string name)
        {
            List<string> values;
            if (headers.TryGetValue(name, out values) && values.Count > 0) return values[0];
            return null;
        }

        // Nothing to free: the body is held in memory.
        public void Dispose()
        {
        }
    }
}

namespace Dorbetor
{
    using System.Collections.Generic;

    /// <summary>
    /// One request: url relative to Http.base_url, and the callbacks for its reply.
    /// loaded gets the body of a 2xx reply; error gets the HTTP status of any other reply, 200
    /// when the timeout ran out (the callers retry these with a longer timeout) and 0 when the
    /// server could not be reached.
    /// </summary>
    public class HttpHandler
    {
        public enum Method
        {
            GET,
            POST,
        }

        public delegate void Loaded(byte[] data);
        public delegate void Error(int error_code, HttpHandler handle);

        public string url;
        public Method method = Method.GET;
        public Dictionary<string, string> headers;
        public byte[] body;
        /// <summary>Seconds; -1 leaves it to the transport.</summary>
        public int timeout = -1;
        /// <summary>Milliseconds to wait before sending (PlayerData.Basic.delayTime).</summary>
        public int delayTime;
        public Loaded loaded;
        public Error error;

        public HttpHandler()
        {
        }

        public HttpHandler(string url, Method method, Dictionary<string, string> headers = null, int timeout = -1, byte[] body = null, Loaded loaded = null, Error error = null)
        {
            this.url = url;
            this.method = method;
            this.headers = headers;
            this.timeout = timeout;
            this.body = body;
            this.loaded = loaded;
            this.error = error;
        }
    }
}

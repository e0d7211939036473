/*
 * A WebClient that applies a timeout in milliseconds to every request it creates, defaulting to a
 * value read from Flags.
 */
namespace Downloads
{
    internal sealed class TimeoutWebClient : System.Net.WebClient
    {
        private int timeout;

        public TimeoutWebClient() : base()
        {
            Timeout = Flags.Get(1004);
        }

        public TimeoutWebClient(int timeout) : base()
        {
            Timeout = timeout;
        }
        public int Timeout
        {
            get
            {
                return timeout;
            }
            set
            {
                timeout = value;
            }
        }
        /// <summary>
        /// Creates the request directly instead of calling the base method, so the client's timeout
        /// and credentials must both be copied onto each request here.
        /// </summary>
        protected override System.Net.WebRequest GetWebRequest(System.Uri address)
        {
            System.Net.WebRequest request = System.Net.WebRequest.Create(address);
            request.Timeout = Timeout;
            request.Credentials = Credentials;
            return request;
        }
    }
}

namespace Downloads
{
    internal sealed class TimeoutWebClient : System.Net.WebClient
    {
        private int timeout;

        public TimeoutWebClient() : base()
        {
            WebClientConfigurator.Configure(this, Flags.Get(1004));
        }

        public TimeoutWebClient(int Timeout) : base()
        {
            WebClientConfigurator.Configure(this, Timeout);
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
        protected override System.Net.WebRequest GetWebRequest(System.Uri address)
        {
            System.Net.WebRequest request = RequestFactory.Create(this, address);
            MarkerThirtyNine.ApplyCredentials(request, CredentialProvider.Get(this));
            return request;
        }
    }
}

using System;
using System.Net;

namespace Downloads
{
    // The helpers that TimeoutWebClient calls.
    internal static class WebClientConfigurator
    {
        internal static void Configure(TimeoutWebClient client, int timeout)
        {
            client.Timeout = timeout;
        }
    }

    internal static class RequestFactory
    {
        /// <summary>
        /// Makes the request for the address with the client's timeout.
        /// </summary>
        internal static WebRequest Create(TimeoutWebClient client, Uri address)
        {
            WebRequest request = WebRequest.Create(address);
            request.Timeout = client.Timeout;
            return request;
        }
    }

    internal static class CredentialProvider
    {
        internal static ICredentials Get(WebClient client)
        {
            return client.Credentials;
        }
    }

    internal static class MarkerThirtyNine
    {
        internal static void ApplyCredentials(WebRequest request, ICredentials credentials)
        {
            request.Credentials = credentials;
        }
    }
}

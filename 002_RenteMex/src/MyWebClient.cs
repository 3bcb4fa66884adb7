/*
 * WebClient whose every request first installs a certificate callback that accepts a server only
 * when TLS reports no policy errors.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace RenteMex
{
    public class MyWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            // ServicePointManager is process-wide, so this callback covers every request in the
            // process, not only this client's.
            ServicePointManager.ServerCertificateValidationCallback = delegate(object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; };
            return base.GetWebRequest(address);
        }
    }
}

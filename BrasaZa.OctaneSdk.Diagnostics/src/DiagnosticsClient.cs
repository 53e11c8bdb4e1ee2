/*
 * Opens a diagnostics data stream by sending a credentialed web request to hostname plus resource.
 * It tries http first and, if that throws a WebException, makes one more attempt over https. The
 * response and its stream are kept in fields so that Close can dispose both, which means Open must
 * have succeeded before Close is called.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using BrasaZa.OctaneSdk.Diagnostics.Interfaces;

namespace BrasaZa.OctaneSdk.Diagnostics
{
    public class DiagnosticsClient : IDiagnosticsClient
    {
      #region Private Fields

      /// <summary>
      /// The response object is held so it can be disposed along with its stream in Close.
      /// </summary>
      private WebResponse _response;
      private Stream _responseStream;

      #endregion

      #region Interface Methods

      /// <summary>
      /// Retrieves a stream containing the diagnosis data.
      /// </summary>
      public async Task<Stream> Open(string hostname, string resource, string username, string password)
      {
        try
        {
          var request = (HttpWebRequest)WebRequest.Create(new Uri("http://" + hostname + resource));
          request.PreAuthenticate = true;
          request.Credentials = new NetworkCredential(username, password);

          _response = await request.GetResponseAsync()
            .ConfigureAwait(false);
          _responseStream = _response.GetResponseStream();
        }
        catch (WebException)
        {
          // A failure on the https attempt is not caught here and goes to the caller.
          var request = (HttpWebRequest)WebRequest.Create(new Uri("https://" + hostname + resource));
          request.PreAuthenticate = true;
          request.Credentials = new NetworkCredential(username, password);

          _response = await request.GetResponseAsync()
            .ConfigureAwait(false);
          _responseStream = _response.GetResponseStream();
        }

        return _responseStream;
      }

      public void Close()
      {
        _responseStream.Dispose();
        _response.Dispose();
      }

      #endregion
    }
}

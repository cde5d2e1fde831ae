/*
 * Runs a Dropbox sign-in through the system browser, with a local HTTP listener catching the
 * redirect. InitializeService stores the DropboxService and resets the listener.
 * ConfigureDropboxAsync then starts listening, opens the authorize page and waits for a callback.
 * OnGetContext reads the code query parameter, trades it for tokens through
 * ExchangeCodeForAccessToken and answers the browser with a fixed HTML page. The token is
 * serialized to JSON and handed to the DropboxService for caching, while the single shared
 * instance keeps the listener and service between calls.
 */
using WeltaTra.Constants;
using WeltaTra.Services;
using WeltaTra.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Platform;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace WeltaTra.Services
{
    public class WebAuthService
    {
        private System.Net.HttpListener httpListener;
        private DropboxService DbService;


        /// <summary>
        /// Created eagerly and shared, so the listener and service set by InitializeService are the
        /// ones later calls use.
        /// </summary>
        private static readonly WebAuthService _instance = new WebAuthService();

        public static WebAuthService Instance
        {
            get { return _instance; }
        }

        public void InitializeService(object service, string type)
        {
            // Only the Dropbox type stores the service; any other type leaves the previous
            // DbService in place.
            if (type.Equals(CustomDriveService.AuthType.Dropbox.ToString()))
            {
                DbService = service as DropboxService;
            }

            // A running listener is stopped and closed before being replaced, so the old one no
            // longer waits for requests.
            if (httpListener != null)
            {
                if (httpListener.IsListening)
                {
                    httpListener.Stop();
                    httpListener.Close();
                }
            }

            httpListener = new System.Net.HttpListener();
        }

        public void ConfigureDropboxAsync()
        {
            try
            {

                // InitializeService must have run first; with a null listener the exception is
                // only logged and no browser opens.
                if (httpListener.IsListening)
                {
                    httpListener.Stop();
                }
                httpListener = new System.Net.HttpListener();

                httpListener.Prefixes.Add(KeyConstants.DropLocalHost);
                httpListener.Start();
                // The same verifier is sent here as code_challenge with the plain method and later
                // as code_verifier, so both values must stay equal for the token request to
                // succeed.
                Launcher.OpenAsync($"{DropboxConstants.DROPBOX_AUTHORIZE_URL}?client_id={DropboxConstants.DROPBOX_CLIENT_ID}&response_type=code&token_access_type=offline&redirect_uri={Uri.EscapeDataString(KeyConstants.DropboxRedirectUri)}&code_challenge={KeyConstants.DropCodeVerifier}&code_challenge_method=plain");
                // OnGetContext gets this listener back through AsyncState rather than reading the
                // field.
                httpListener.BeginGetContext(OnGetContext, httpListener);
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }
        }

        private async void OnGetContext(IAsyncResult result)
        {
            System.Net.HttpListenerResponse response = null;
            var listener = (System.Net.HttpListener)result.AsyncState;
            string code = null;

            try
            {
                var context = listener.EndGetContext(result);
                var request = context.Request;
                response = context.Response;

                var queryParams = System.Web.HttpUtility.ParseQueryString(request.Url.Query);
                // A missing code parameter yields null, which skips the token exchange but still
                // answers the browser.
                code = queryParams.Get(KeyConstants.ParamCode);

                if (!string.IsNullOrEmpty(code))
                {
                    await ExchangeCodeForAccessToken(code);
                }

                string responseString = KeyConstants.WEBHTML;
                byte[] buffer = Encoding.UTF8.GetBytes(responseString);
                response.ContentLength64 = buffer.Length;
                var output = response.OutputStream;

                output.Write(buffer, 0, buffer.Length);
                output.Close();
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }
            finally
            {
                response = null;
            }

            // A request without a code arms the listener again so the real redirect can still
            // arrive; once a code was handled, or listening ended, the listener is shut down.
            if (string.IsNullOrEmpty(code) && listener.IsListening)
            {
                listener.BeginGetContext(OnGetContext, listener);
                return;
            }

            httpListener.Stop();

            httpListener.Close();
        }

        private async Task ExchangeCodeForAccessToken(string code)
        {
            try
            {
                var formContent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string,string>(KeyConstants.ParamCode, code),
                    new KeyValuePair<string, string>(KeyConstants.ParamGrantType,"authorization_code"),
                    new KeyValuePair<string, string>(KeyConstants.ParamClientId,DropboxConstants.DROPBOX_CLIENT_ID),
                    new KeyValuePair<string, string>(KeyConstants.ParamRedirectUri,KeyConstants.DropboxRedirectUri),
                    new KeyValuePair<string, string>(KeyConstants.ParamCodeVerifier,KeyConstants.DropCodeVerifier),

                });

                var response = await new HttpClient().PostAsync(KeyConstants.DropDirectAPIURl, formContent);

                // The reply is read as dynamic, so a missing field only fails at runtime and is
                // logged by the catch below.
                dynamic result = JsonConvert.DeserializeObject(await response.Content.ReadAsStringAsync());

                if (result != null)
                {
                    TokenInfo token = new TokenInfo()
                    {
                        AccessToken = result.access_token,
                        RefreshToken = result.refresh_token,
                        AccessTokenExpiration = DateTime.Now.AddSeconds((double)result.expires_in)
                    };

                    var serialisedToken = JsonConvert.SerializeObject(token);
                    // DbService is set only by an InitializeService call with the Dropbox type.
                    DbService.CacheDropbox(serialisedToken);
                }
            }
            catch (Exception ex)
            {
                LanreviaLogHandler.LogHandler.LogError(ex);
            }
        }


    }
}

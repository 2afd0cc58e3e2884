using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Threading.Tasks;

namespace LicenceApiClient
{
    public class WebApiClient
    {
        /// <summary>
        /// Gets or sets the API root URL.
        /// </summary>
        public static string ApiRoot;

        /// <summary>
        /// Gets or sets the HTTP client.
        /// </summary>
        public static HttpClient Client = new HttpClient();

        /// <summary>
        /// Initializes the HTTP client.
        /// </summary>
        public static void Initialize(string apiRoot, string host = "api.licence-host.example", string port = "443")
        {
            // The client is built only once, on the licence server that the setting names; later
            // calls keep it, whatever address, key or version they pass.
            if (Client.BaseAddress is null)
            {
                string uri = CommServerAPIKey.API_Url;
                uri = uri.Replace("http://", "http://");
                uri = uri.Replace("https://", "https://");
                // Only a "http:\" prefix is changed here; the two lines above replace each scheme
                // with itself and leave the string unchanged.
                uri = uri.Replace("http:\\", "https://");
                Client = new HttpClient(new HttpClientHandler()
                {
                    ClientCertificateOptions = ClientCertificateOption.Manual,
                    ServerCertificateCustomValidationCallback =
                        (httpRequestMessage, cert, cetChain, policyErrors) =>
                        {
                            // A certificate passes only if the platform reports no chain, name or
                            // availability errors.
                            return policyErrors == SslPolicyErrors.None;
                        }
                });
                Client.BaseAddress = new Uri(uri);
                Client.DefaultRequestHeaders.Accept.Clear();
                Client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // Adds an explicit Host header equal to the host used in BaseAddress.
                Client.DefaultRequestHeaders.Add("Host", Client.BaseAddress.Authority);
            }
            ApiRoot = Client.BaseAddress.ToString();
        }



        /// <summary>
        /// Pings the web API to check the connection.
        /// </summary>
        public static async Task<string> Ping()
        {
            try
            {
                // Unlike the other calls, this path is relative to BaseAddress and not prefixed
                // with ApiRoot. The body is returned whatever the status code.
                HttpResponseMessage response = await Client.GetAsync("Ping/").ConfigureAwait(false);
                return await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                // A failure to connect comes back as the exception message, not as an exception.
                return ex.Message;
            }
        }




        /// <summary>
        /// Checks the licence using the provided licence request.
        /// </summary>
        /// <param name="licenceRequest">The licence request.</param>
        public static async Task<string?> CheckLicence(LicenceRequest licenceRequest)
        {
            string? result = "Err";

            try
            {
                HttpResponseMessage response = await Client.PostAsJsonAsync(ApiRoot, licenceRequest).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    result = await response.Content.ReadAsStringAsync();
                    // Turns escape sequences in the body, such as \" or \n, back into characters,
                    // so an escaped JSON string reads as plain text.
                    result = System.Text.RegularExpressions.Regex.Unescape(result);
                }
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, becomes the result.
                result = ex.ToString();
            }

            return result;
        }


        /// <summary>
        /// Gets a list of all licenses using the provided filename.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public static async Task<string> GetAllLicenses(string filename)
        {
            // The body is returned whatever the status code, and the methods below do the same;
            // network errors are not caught.
            return await (await Client.GetAsync(ApiRoot + "GetAllLicenses/" + filename).ConfigureAwait(false)).Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Gets the server licence using the provided filename.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public static async Task<CalsaTorServer.Modelle.ServerLicModel?> GetServerLic(string filename)
        {
            return await (await Client.GetAsync(ApiRoot + "GetServerLic/" + filename).ConfigureAwait(false)).Content.ReadAsAsync<CalsaTorServer.Modelle.ServerLicModel>();
        }

        /// <summary>
        /// Posts a server licence using the provided model.
        /// </summary>
        /// <param name="serverLicModel">The server licence model.</param>
        public static async Task<string> PostServerLic(CalsaTorServer.Modelle.ServerLicModel serverLicModel)
        {
            return await (await Client.PostAsJsonAsync(ApiRoot, serverLicModel).ConfigureAwait(false)).Content.ReadAsStringAsync();
        }



        /// <summary>
        /// Adds a new licence item.
        /// </summary>
        /// <param name="li">The licence item.</param>
        public static async Task<string> AddLicenceItem(LicenceItem li)
        {
            return await (await Client.PutAsJsonAsync(ApiRoot, li).ConfigureAwait(false)).Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Posts a list of licence items.
        /// </summary>
        /// <param name="licenceItems">The list of licence items.</param>
        public static async Task<string> PostLicenceItems(List<LicenceItem> licenceItems)
        {
            return await (await Client.PostAsJsonAsync(ApiRoot, licenceItems).ConfigureAwait(false)).Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Deletes a licence item with the specified ID.
        /// </summary>
        public static async Task<bool> DeleteLicenceItem(string licenseID)
        {
            // Only the status code is used; the response body is ignored.
            return (await Client.DeleteAsync(ApiRoot + "DeleteLicenceItem/" + licenseID).ConfigureAwait(false)).IsSuccessStatusCode;
        }

        /// <summary>
        /// Gets the last versions from the server.
        /// </summary>
        public static async Task<string> GetLastVersions()
        {
            return await (await Client.GetAsync(ApiRoot + "LastVersions").ConfigureAwait(false)).Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Gets the last version from the specified path.
        /// </summary>
        /// <param name="path">The path.</param>
        public static async Task<string> GetLastVersion(string path)
        {
            // Backslashes are swapped for '*' so a Windows path fits in one URL segment; the
            // server is expected to map '*' back. For example, "a\b" becomes "a*b".
            path = path.Replace(@"\", "*");
            return await (await Client.GetAsync(ApiRoot + "LastVersion/" + path).ConfigureAwait(false)).Content.ReadAsStringAsync();
        }

    }
}

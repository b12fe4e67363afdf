/*
 * Provides one GET helper and one POST helper. Each returns the response body text on a success
 * status and null otherwise, and attaches an Authorization header when a token is given. Every
 * call creates and disposes its own HttpClient.
 */
using System.Threading.Tasks;
using System.Net.Http;
using System;
namespace Ide.Server
{
    static class ApiClient
    {
        public static async Task<string> MakeGetCallAsync(string url, string token, string tokenType = null)
        {
            using (var httpClient = new HttpClient())
            {
                // A User-Agent header is sent on every request.
                httpClient.DefaultRequestHeaders.Add("User-Agent", "Other");
                if (token != null)
                {
                    // The scheme falls back to Bearer. For example, token "abc" with tokenType
                    // null sends "Authorization: Bearer abc". With a null token, no header is
                    // added.
                    httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(tokenType ?? "Bearer", token);
                }
                HttpResponseMessage response = await httpClient.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    return content;
                }
                // A non-success status gives null with no status detail. Network failures surface
                // as exceptions from the awaited calls.
                return null;
            }
        }
        public static async Task<string> MakePostCallAsync(string url, StringContent payload, string token, string tokenType = null)
        {
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Add("User-Agent", "Other");

                if (token != null)
                {
                    httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(tokenType ?? "Bearer", token);
                }
                // The request's content type and encoding come from the StringContent the caller
                // built.
                HttpResponseMessage response = await httpClient.PostAsync(url, payload);
                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    return content;
                }
                return null;
            }
        }
    }
}

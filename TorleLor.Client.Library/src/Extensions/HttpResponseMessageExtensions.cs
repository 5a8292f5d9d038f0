/*
 * Tells whether a response succeeded with status 204, meaning it has no body to read.
 */
using System.Net;

namespace TorleLor.Client.Library.Extensions
{
    public static class HttpResponseMessageExtensions
    {
        public static bool HasNoContent(this System.Net.Http.HttpResponseMessage message) => message.IsSuccessStatusCode && message.StatusCode == HttpStatusCode.NoContent;
    }
}

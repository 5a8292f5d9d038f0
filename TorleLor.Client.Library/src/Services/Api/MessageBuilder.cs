/*
 * Static helpers that create HttpRequestMessage objects for GET, POST, DELETE or any given method,
 * with a relative URI and optional content.
 */
using System;
using System.Net.Http;

namespace TorleLor.Client.Library.Services.Api
{
    public static class MessageBuilder
    {
        public static HttpRequestMessage BuildGetMessage(string url)
        {
            return BuildMessage(HttpMethod.Get, url);
        }
        public static HttpRequestMessage BuildPostMessage(string url, HttpContent? content = null)
        {
            return BuildMessage(HttpMethod.Post, url, content);
        }
        public static HttpRequestMessage BuildDeleteMessage(string url)
        {
            return BuildMessage(HttpMethod.Delete, url);
        }

        public static HttpRequestMessage BuildMessage(HttpMethod method, string url, HttpContent? content = null)
        {
            // Must always be a relative URI
            return BuildMessage(method, new Uri(url, UriKind.Relative), content);
        }

        public static HttpRequestMessage BuildMessage(HttpMethod method, Uri uri, HttpContent? content = null)
        {
            var message = new HttpRequestMessage(method, uri)
            {
                Content = content
            };

            return message;
        }
    }
}

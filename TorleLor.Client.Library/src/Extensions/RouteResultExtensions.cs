/*
 * Builds HTTP request messages from a RouteResult, which carries an HTTP method, a route and
 * optional content.
 */
using Microsoft.AspNetCore.WebUtilities;
using TorleLor.Client.Library.Services.Api;
using System.Net.Http.Json;

namespace TorleLor.Client.Library.Extensions
{
    public static class RouteResultExtensions
    {
        public static RouteResult AddJsonContent(this RouteResult result, object content)
        {
            var jsonContent = JsonContent.Create(content);
            return AddJsonContent(result, jsonContent);
        }

        public static RouteResult AddJsonContent(this RouteResult result, System.Net.Http.Json.JsonContent content)
        {
            return AddContent(result, content);
        }

        /// <summary>
        /// A null content also clears HasContent, so passing null removes any body that was
        /// attached before.
        /// </summary>
        public static RouteResult AddContent(this RouteResult result, HttpContent? content)
        {
            result.Content = content;
            result.HasContent = content != null;

            return result;
        }
        
        public static System.Net.Http.HttpRequestMessage BuildMessage(this RouteResult result, HttpContent? content = null)
        {
            var (method, route) = result;
            // Content already stored on the RouteResult takes precedence over the content
            // argument, which is used only when nothing was attached.
            if (result.HasContent) content = result.Content;

            return MessageBuilder.BuildMessage(method, route, content);
        }

        /// <summary>
        /// Builds a new RouteResult from only the method and the extended route, so content
        /// attached earlier is not passed on. Append query data before adding content.
        /// </summary>
        public static RouteResult AppendQueryData(this RouteResult result, Dictionary<string, string> queries) => new(result.HttpMethod, QueryHelpers.AddQueryString(result.Route, queries));

        public static RouteResult AppendQueryData(this RouteResult result, string key, string? data) => new(result.HttpMethod, QueryHelpers.AddQueryString(result.Route, key, data));
    }
}

using System;
using System.Collections.Specialized;
using Microsoft.AspNetCore.Components;
using System.Web;

namespace briberia.Core
{
    /// <summary>
    /// Extension methods for Blazor's NavigationManager
    /// </summary>
    public static class NavigationManagerExtensionMethods
    {
        /// <summary>
        /// Gets a collection (NameValueCollection) of querystring (paramater name, value)
        /// </summary>
        /// <param name="navigationManager">NavigationManager object</param>
        /// <returns>NameValueCollection containing querystring (paramater name, value)</returns>
        public static NameValueCollection QueryString(this NavigationManager navigationManager)
        {
            // ParseQueryString skips the leading '?' and URL-decodes values. The collection is
            // rebuilt on every call.
            NameValueCollection collection = HttpUtility.ParseQueryString(new Uri(navigationManager.Uri).Query);

            return collection;
        }

        /// <summary>
        /// Gets the value of a parameter in the querystring. 
        /// If the parameter is not found, null is returned
        /// </summary>
        /// <param name="navigationManager">NavigationManager object</param>
        /// <param name="key">Name of the parameter to find</param>
        /// <returns>The value of the parameter is found. Otherwise, null</returns>
        public static string? QueryString(this NavigationManager navigationManager, string key)
        {
            // Key lookup ignores case. A repeated key returns its values comma-joined, e.g.
            // ?a=1&a=2 gives "1,2".
            return navigationManager.QueryString()[key];
        }
    }
}

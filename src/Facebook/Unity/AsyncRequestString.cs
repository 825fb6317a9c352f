/*
 * Sends one HTTP request per component instance and reports it as a GraphResult. A static Post,
 * Get or Request call adds the component through ComponentFactory and configures it with chained
 * setters in the same call, before Unity runs the Start coroutine. Start builds either a GET URL
 * from the form data or a POST form, then waits for the download. It then invokes the callback,
 * disposes the request and destroys the component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    internal class AsyncRequestString : MonoBehaviour
    {
        private System.Uri url;
        private HttpMethod method;
        private IDictionary<string,string> formData;
        private WWWForm query;
        private FacebookDelegate<IGraphResult> callback;

        /// <summary>
        /// Post and Get pass a Dictionary, so they bind to the IDictionary overload of Request and
        /// never set the WWWForm query.
        /// </summary>
        internal static void Post(
            System.Uri url,
            Dictionary<string, string> formData = null,
            FacebookDelegate<IGraphResult> callback = null)
        {
            Request(
                url,
                HttpMethod.POST,
                formData,
                callback);
        }

        internal static void Get(
            System.Uri url,
            Dictionary<string, string> formData = null,
            FacebookDelegate<IGraphResult> callback = null)
        {
            Request(
                url,
                HttpMethod.GET,
                formData,
                callback);
        }

        /// <summary>
        /// This overload supplies a prebuilt form, but GET requests ignore it because Start reads
        /// only formData on that path.
        /// </summary>
        internal static void Request(
            System.Uri url,
            HttpMethod method,
            WWWForm query = null,
            FacebookDelegate<IGraphResult> callback = null)
        {
            ComponentFactory.AddComponent<AsyncRequestString>()
                .SetUrl(url)
                .SetMethod(method)
                .SetQuery(query)
                .SetCallback(callback);
        }

        internal static void Request(
            System.Uri url,
            HttpMethod method,
            IDictionary<string, string> formData = null,
            FacebookDelegate<IGraphResult> callback = null)
        {
            ComponentFactory.AddComponent<AsyncRequestString>()
                .SetUrl(url)
                .SetMethod(method)
                .SetFormData(formData)
                .SetCallback(callback);
        }

        internal IEnumerator Start()
        {
            WWW www;
            if (this.method == HttpMethod.GET)
            {
                // Picks the separator so parameters append to any existing query string, and every
                // pair ends with "&". Example: a URL without "?" and {a: "x y"} gives "?a=x%20y&".
                string urlParams = this.url.AbsoluteUri.Contains("?") ? "&" : "?";
                if (this.formData != null)
                {
                    foreach (var kvp in this.formData)
                    {
                        urlParams += string.Format(
                            "{0}={1}&",
                            System.Uri.EscapeDataString(kvp.Key),
                            System.Uri.EscapeDataString(kvp.Value));
                    }
                }

                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers["User-Agent"] = Constants.GraphApiUserAgent;
                www = new WWW(this.url + urlParams, null, headers);
            }
            else
            {
                // Every non-GET method is sent as a form post, and a form is created when none was
                // supplied.
                if (this.query == null)
                {
                    this.query = new WWWForm();
                }

                if (this.method == HttpMethod.DELETE)
                {
                    // DELETE is expressed as an extra method=delete field on the posted form
                    // rather than as a separate HTTP verb.
                    this.query.AddField("method", "delete");
                }

                if (this.formData != null)
                {
                    foreach (var kvp in this.formData)
                    {
                        this.query.AddField(kvp.Key, kvp.Value);
                    }
                }

                this.query.headers["User-Agent"] = Constants.GraphApiUserAgent;
                www = new WWW(this.url.AbsoluteUri, this.query);
            }

            // Suspends the coroutine until the request finishes, whether it succeeded or failed.
            yield return www;

            if (this.callback != null)
            {
                this.callback(new GraphResult(www));
            }

            www.Dispose();
            Destroy(this);
        }

        internal AsyncRequestString SetUrl(System.Uri url)
        {
            this.url = url;
            return this;
        }

        internal AsyncRequestString SetMethod(HttpMethod method)
        {
            this.method = method;
            return this;
        }

        internal AsyncRequestString SetFormData(IDictionary<string, string> formData)
        {
            this.formData = formData;
            return this;
        }

        internal AsyncRequestString SetQuery(WWWForm query)
        {
            this.query = query;
            return this;
        }

        internal AsyncRequestString SetCallback(FacebookDelegate<IGraphResult> callback)
        {
            this.callback = callback;
            return this;
        }
    }
}

/*
 * Sends GET and POST requests asynchronously through one shared static HttpClient and returns the
 * response body as a string, or null when the status is not a success or any exception occurs.
 * GetAsync and PostAsync each build an HttpRequestMessage, copy the caller's headers onto it with
 * ApplyRequestHeaders, and pass it to HttpInternal. HttpInternal combines the caller's
 * cancellation token with a per-call timeout and logs non-success responses. The client itself has
 * no timeout, so that per-call token is the only time limit on a request.
 */
using System;
using System.Collections.Specialized;
using System.Net.Http;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using App.Text;
using Toolkit;

namespace Transport;

public class AsyncHttp
{
    // HttpClient is thread-safe and intended for reuse across the application lifetime.
    // A single instance lets connections be pooled and reused across engine threads.
    private static readonly HttpClient BasicClient = CreateBasicClient();
    private static HttpClient CreateBasicClient()
    {
        // Basic client uses generic HTTP connections that should be reused.
        return new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
    }

    // Applies request-specific headers on both new and reused pooled clients.
    private static void ApplyRequestHeaders(HttpRequestMessage request, NameValueCollection? requestValues)
    {
        if (requestValues == null) return;
        for (int i = 0; i < requestValues.Count; i++)
        {
            string? key = requestValues.GetKey(i);
            string? value = requestValues.Get(i);
            // Entries with a null or empty name are skipped, but their values are not.
            if (string.IsNullOrEmpty(key)) continue;
            // Request headers reject content-level names such as the content type, so those go to
            // the content headers instead; on a GET the content is null and such a header is
            // dropped.
            if (!request.Headers.TryAddWithoutValidation(key!, value))
            {
                request.Content?.Headers.TryAddWithoutValidation(key!, value);
            }
        }
    }

    /// <summary>
    /// timeout is in milliseconds: 0 cancels at once, -1 waits indefinitely, and other negative
    /// values make CancelAfter throw, which the public callers turn into null.
    /// </summary>
    private static async Task<string?> HttpInternal(HttpRequestMessage request, int timeout, string logSuffix, CancellationToken cancellationToken)
    {
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        // Add/remove timeout behavior for this we have to create a linked token
        cts.CancelAfter(timeout);
        // ResponseContentRead buffers the whole body before SendAsync completes, so the timeout
        // token also covers the download and the later read works from memory.
        using var response = await BasicClient.SendAsync(request, HttpCompletionOption.ResponseContentRead, cts.Token).ConfigureAwait(false);

        // On a non-2xx status the body is not read; the log line carries logSuffix, the numeric
        // status, the reason phrase and the URL.
        if (!response.IsSuccessStatusCode)
        {
            Logger.LogMessage(
                $"{StringTable.CachedText1547()}{logSuffix}{StringTable.CachedText1548()}{(int)response.StatusCode}{StringTable.GetCachedString1022()}{response.ReasonPhrase}{StringTable.CachedText1549()}{request.RequestUri?.ToString()}");
            return null;
        }

        string html = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        return html;
    }

    #region Http
    public static async Task<string?> GetAsync(string url, NameValueCollection? requestValues = null, int timeout = 10000, CancellationToken cancellationToken = default)
    {
        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            ApplyRequestHeaders(request, requestValues);
            return await HttpInternal(request, timeout, StringTable.CachedText1550(), cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Timeouts and caller cancellation arrive here as exceptions, so they also produce
            // null; callers cannot tell them apart from other failures.
            Logger.LogExceptionDetails(StringTable.CachedText1551(), ex);
            return null;
        }
    }

    public static async Task<string?> PostAsync(string url, string bodytext, NameValueCollection? requestValues = null, int timeout = 10000, CancellationToken cancellationToken = default)
    {
        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, url);
            // Content is attached before the headers are applied, so content-level headers in
            // requestValues have somewhere to fall back to.
            request.Content = new StringContent(bodytext, Encoding.UTF8, StringTable.GetString455());
            ApplyRequestHeaders(request, requestValues);
            return await HttpInternal(request, timeout, StringTable.CachedText1552(), cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            Logger.LogExceptionDetails(StringTable.CachedText1553(), ex);
            return null;
        }
    }

    #endregion
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using App.Text;
using Toolkit;

namespace Transport;

/// <summary>
/// Blocking counterpart of AsyncHttp. The short overloads use a fixed timeout of 10000 ms, which is
/// 10 seconds.
/// </summary>
public class SyncHttp
{
    // HttpClient is thread-safe and intended for reuse across the application
    // lifetime. A single shared instance lets connections be pooled and reused
    // and it avoids the socket-exhaustion problem of allocating a new client
    // for every request. Per-request settings such as timeouts are applied on
    // the HttpRequestMessage / CancellationToken instead of on the client.
    static readonly HttpClient sharedClient = CreateClient();

    static HttpClient CreateClient()
    {
        // No global timeout: each request carries its own timeout budget.
        HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        return client;
    }

    // Copies the NameValueCollection of custom headers onto the request.
    static void ApplyHeaders(HttpRequestMessage request, NameValueCollection? headers)
    {
        if (headers == null) return;
        for (int i = 0; i < headers.Count; i++)
        {
            string? key = headers.GetKey(i);
            string? value = headers.Get(i);
            // Unlike AsyncHttp, an entry with a null value is skipped here rather than sent.
            if (key == null || value == null) continue;
            // Request headers first, then the content headers as a fallback.
            if (!request.Headers.TryAddWithoutValidation(key, value)
                && request.Content != null)
            {
                // A name refused by both collections, or refused with no content present, is
                // silently dropped.
                request.Content.Headers.TryAddWithoutValidation(key, value);
            }
        }
    }

    // Sends the request with a per-call cancellation timeout and returns the body as a string.
    static string ExecuteAsString(HttpRequestMessage request, int timeout)
    {
        using CancellationTokenSource cts = new CancellationTokenSource(timeout);
        using HttpResponseMessage response = sharedClient.Send(request, HttpCompletionOption.ResponseContentRead, cts.Token);
        using Stream stream = response.Content.ReadAsStream(cts.Token);
        using StreamReader reader = new StreamReader(stream, Encoding.UTF8);
        // The token bounds the send, the buffering and the stream read. The body is decoded as
        // UTF-8 unless a byte order mark in the body says otherwise.
        return reader.ReadToEnd();
    }

    // Builds a content object for POST/PATCH from raw bytes, with optional content type.
    static ByteArrayContent CreateByteContent(byte[] data, string? contentType)
    {
        ByteArrayContent content = new ByteArrayContent(data);
        // A null or empty contentType leaves the content without a Content-Type header.
        if (contentType != null && contentType.Length > 0)
        {
            // Prefer the typed header; fall back to raw header add for unusual values.
            if (System.Net.Http.Headers.MediaTypeHeaderValue.TryParse(contentType, out System.Net.Http.Headers.MediaTypeHeaderValue? parsed))
            {
                content.Headers.ContentType = parsed;
            }
            else
            {
                content.Headers.TryAddWithoutValidation(StringTable.GetString398(), contentType);
            }
        }
        return content;
    }

    // Shared body-based request (POST/PATCH). Returns a fallback string on failure instead of null.
    static string SendBody(HttpMethod method, string url, NameValueCollection? headers, string? contentType, byte[] bodyBytes, int timeout, string tracePrefix)
    {
        // Failures are logged with tracePrefix and return StringTable.LookupString2() instead of
        // null, so callers of the POST and PATCH helpers always get a string.
        try
        {
            using HttpRequestMessage request = new HttpRequestMessage(method, url);
            // The content must exist before ApplyHeaders runs, or content headers from the
            // collection would be lost.
            request.Content = CreateByteContent(bodyBytes, contentType);
            ApplyHeaders(request, headers);
            return ExecuteAsString(request, timeout);
        }
        catch (Exception ex)
        {
            Logger.LogExceptionDetails(StringTable.GetString399() + tracePrefix + StringTable.GetString400(), ex);
            return StringTable.LookupString2();
        }
    }

    #region GET requests

    /// <summary>
    /// Basic simple way to make a GET request without parameters.
    /// </summary>
    public static string? GetString(string url, NameValueCollection? headers, int timeout)
    {
        try
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
            ApplyHeaders(request, headers);
            return ExecuteAsString(request, timeout);
        }
        catch (Exception ex)
        {
            Logger.LogExceptionDetails(StringTable.GetString401(), ex);
            // GET failures of any kind, including a timeout, return null.
            return null;
        }
    }

    /// <summary>
    /// Basic simple way to make a GET request without parameters.
    /// </summary>
    public static string? GetStringWithTimeout(string url, int timeout)
    {
        return GetString(url, null, timeout);
    }

    /// <summary>
    /// Basic simple way to make a GET request without parameters.
    /// </summary>
    public static string? GetStringWithHeaders(string url, NameValueCollection? headers)
    {
        return GetString(url, headers, 10000);
    }

    /// <summary>
    /// Basic simple way to make a GET request without parameters.
    /// </summary>
    public static string? GetText(string url)
    {
        return GetString(url, null, 10000);
    }
    /// <summary>
    /// There is no try/catch here, unlike GetString. Send errors and cancellation after 10 seconds
    /// reach the caller as exceptions.
    /// </summary>
    public static byte[]? GetBytes(string url, NameValueCollection? headers)
    {
        using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
        ApplyHeaders(request, headers);
        using CancellationTokenSource cts = new CancellationTokenSource(10000);
        using HttpResponseMessage response = sharedClient.Send(request, HttpCompletionOption.ResponseContentRead, cts.Token);
        using Stream stream = response.Content.ReadAsStream(cts.Token);
        using MemoryStream mem = new MemoryStream();
        stream.CopyTo(mem);
        // The whole response is held in memory, and the array length equals the body length.
        return mem.ToArray();
    }

    /// <summary>
    /// Basic simple way to call a GET request and save it as a file on disk.
    /// </summary>
    public static void DownloadFile(string url, NameValueCollection? headers, string filepath)
    {
        using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
        // ResponseHeadersRead lets the body stream straight to disk instead of being buffered
        // first.
        ApplyHeaders(request, headers);
        using CancellationTokenSource cts = new CancellationTokenSource(10000);
        using HttpResponseMessage response = sharedClient.Send(request, HttpCompletionOption.ResponseHeadersRead, cts.Token);
        response.EnsureSuccessStatusCode();
        using Stream stream = response.Content.ReadAsStream(cts.Token);
        using Stream fileStream = File.Create(filepath);
        // File.Create overwrites any existing file. It is only created once response headers
        // arrive, and an exception raised during the copy can leave a partial file behind.
        stream.CopyTo(fileStream);
    }

    #endregion

    #region POST requests

    // POST with byte integer encoding

    public static string PostBytes(string url, NameValueCollection? headers, string? contentType, byte[] bodybytes, int timeout)
    {
        // The tracePrefix only labels the log entry if SendBody fails.
        return SendBody(HttpMethod.Post, url, headers, contentType, bodybytes, timeout, StringTable.GetString402());
    }

    public static string PostBytesWithHeaders(string url, NameValueCollection? headers, byte[] bodybytes)
    {
        return PostBytes(url, headers, StringTable.LookupString2(), bodybytes, 10000);
    }

    public static string PostBytesWithTimeout(string url, byte[] bodybytes, int timeout)
    {
        return PostBytes(url, null, StringTable.LookupString2(), bodybytes, timeout);
    }

    public static string PostBytesDefault(string url, byte[] bodybytes)
    {
        return PostBytes(url, null, StringTable.LookupString2(), bodybytes, 10000);
    }

    // POST with ASCII encoding

    public static string PostText(string url, NameValueCollection? headers, string? contentType, string bodytext, int timeout)
    {
        // Encoding.ASCII does not support Cyrillic letters
        // https://docs.microsoft.com/en-us/dotnet/api/system.text.encoding?view=netframework-4.8#remarks

        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(bodytext);
        // Encoding.ASCII replaces every character above U+007F with '?', so non-ASCII text is
        // altered before it is sent.
        return SendBody(HttpMethod.Post, url, headers, contentType, bytes, timeout, StringTable.GetString403());
    }

    /// <summary>
    /// This overload requires a content type, while PostText also accepts null.
    /// </summary>
    public static string PostTextWithType(string url, string contentType, string bodytext)
    {
        return PostText(url, null, contentType, bodytext, 10000);
    }

    public static string PostTextWithHeaders(string url, NameValueCollection? headers, string bodytext)
    {
        return PostText(url, headers, StringTable.LookupString2(), bodytext, 10000);
    }

    public static string PostTextWithTimeout(string url, string bodytext, int timeout)
    {
        return PostText(url, null, StringTable.LookupString2(), bodytext, timeout);
    }

    public static string PostTextDefault(string url, string bodytext)
    {
        return PostText(url, null, StringTable.LookupString2(), bodytext, 10000);
    }

    public static string UploadFile(string url, NameValueCollection? headers, string filepath)
    {
        using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);

        // The file is read fully into memory and sent as one multipart part. Only the last path
        // component is used as the file name.
        MultipartFormDataContent multipart = new MultipartFormDataContent();
        byte[] file = System.IO.File.ReadAllBytes(filepath);
        multipart.Add(new ByteArrayContent(file), StringTable.GetString404(), System.IO.Path.GetFileName(filepath));
        // The multipart content is disposed together with the request.
        request.Content = multipart;

        ApplyHeaders(request, headers);
        // There is no try/catch, so unreadable files and send errors propagate to the caller,
        // unlike the PostBytes and PostText helpers.
        return ExecuteAsString(request, 10000);
    }

    public static string UploadFileDefault(string url, string filepath)
    {
        return UploadFile(url, null, filepath);
    }

    #endregion

    #region PATCH requests

    // PATCH with ASCII encoding

    public static string PatchText(string url, NameValueCollection? headers, string? contentType, string bodytext, int timeout)
    {
        // Encoding.ASCII does not support Cyrillic letters
        // https://docs.microsoft.com/en-us/dotnet/api/system.text.encoding?view=netframework-4.8#remarks

        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(bodytext);
        // PATCH goes through the same path as POST, including the ASCII replacement and the
        // fallback string on failure.
        return SendBody(new HttpMethod("PATCH"), url, headers, contentType, bytes, timeout, StringTable.GetString405());
    }

    public static string PatchTextWithType(string url, string contentType, string bodytext)
    {
        return PatchText(url, null, contentType, bodytext, 10000);
    }

    public static string PatchTextWithHeaders(string url, NameValueCollection? headers, string bodytext)
    {
        return PatchText(url, headers, StringTable.LookupString2(), bodytext, 10000);
    }

    public static string PatchTextWithTimeout(string url, string bodytext, int timeout)
    {
        return PatchText(url, null, StringTable.LookupString2(), bodytext, timeout);
    }

    public static string PatchTextDefault(string url, string bodytext)
    {
        return PatchText(url, null, StringTable.LookupString2(), bodytext, 10000);
    }

    #endregion
}

using System;
using System.Net;
using System.Text;
using Newtonsoft.Json;
namespace KTCommon.v2;

/// <summary>
/// Reads JSON data from the store server.
/// </summary>
public class DataFetcher
{
    /// <summary>
    /// A synchronous GET whose UTF-8 JSON body is read as T; default(T) when the server cannot be
    /// reached or answers with an error.
    /// </summary>
    public T Get<T>(string uri) {
        try {
            using (var client = new WebClient { Encoding = Encoding.UTF8 }) {
                return JsonConvert.DeserializeObject<T>(client.DownloadString(uri));
            }
        }
        catch (Exception e) when (e is WebException || e is UriFormatException) {
            return default(T);
        }
    }
}

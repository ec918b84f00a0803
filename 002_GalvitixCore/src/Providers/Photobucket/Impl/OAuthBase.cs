/*
 * Builds OAuth 1.0 signatures for requests. GenerateNonce and GenerateTimestamp make the two
 * per-request values, and GenerateSignature takes them with the keys and secrets to produce the
 * signature. Every name, value, URL and secret goes through the one UrlEncode, so all parts of the
 * base string and the key use the same encoding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Galvitix.Core.Providers.Photobucket.Impl
{
    /// <summary>
    /// Signs requests the OAuth 1.0 way with HMAC-SHA1: the method, the URL without its query and
    /// the sorted parameters (the query's and the oauth_* ones) are joined into the base string,
    /// which is signed with the consumer secret and the token secret.
    /// </summary>
    internal class OAuthBase
    {
        private const string UNRESERVED_CHARS = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-_.~";

        /// <summary>
        /// One generator is shared by all instances. The lock in GenerateNonce guards it, since
        /// Random is not thread-safe.
        /// </summary>
        private static readonly Random ms_random = new Random();

        public string GenerateNonce()
        {
            lock (ms_random)
            {
                // The upper bound is exclusive, so the nonce lies from 123400 to 9999998, six or
                // seven digits.
                return ms_random.Next(123400, 9999999).ToString();
            }
        }

        /// <summary>
        /// The seconds since 1 January 1970 (UTC)
        /// </summary>
        public string GenerateTimestamp()
        {
            TimeSpan sinceEpoch = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Convert.ToInt64 rounds the fractional seconds to the nearest whole second.
            return Convert.ToInt64(sinceEpoch.TotalSeconds).ToString();
        }

        /// <returns>The Base64 signature, not yet URL-encoded</returns>
        public string GenerateSignature(Uri url, string consumerKey, string consumerSecret, string token, string tokenSecret, string httpMethod, string timeStamp, string nonce)
        {
            var parameters = new List<QueryParameter>();
            string query = url.Query.TrimStart('?');
            if (query.Length > 0)
            {
                foreach (string pair in query.Split('&'))
                {
                    int equals = pair.IndexOf('=');
                    // A pair without '=' becomes a name with an empty value. Both parts are
                    // unescaped here and encoded again below in OAuth's own form.
                    parameters.Add(equals < 0
                        ? new QueryParameter(Uri.UnescapeDataString(pair), string.Empty)
                        : new QueryParameter(Uri.UnescapeDataString(pair.Substring(0, equals)), Uri.UnescapeDataString(pair.Substring(equals + 1))));
                }
            }

            parameters.Add(new QueryParameter("oauth_version", "1.0"));
            parameters.Add(new QueryParameter("oauth_nonce", nonce));
            parameters.Add(new QueryParameter("oauth_timestamp", timeStamp));
            parameters.Add(new QueryParameter("oauth_signature_method", "HMAC-SHA1"));
            parameters.Add(new QueryParameter("oauth_consumer_key", consumerKey));
            if (!string.IsNullOrEmpty(token))
            {
                parameters.Add(new QueryParameter("oauth_token", token));
            }

            // Encoding comes before sorting, so the order is that of the encoded names and values.
            var encoded = parameters.Select(p => new QueryParameter(UrlEncode(p.Name), UrlEncode(p.Value))).ToList();
            encoded.Sort(new QueryParameterComparer());
            string normalizedParameters = string.Join("&", encoded.Select(p => p.Name + "=" + p.Value).ToArray());

            // The query is dropped from the URL because its pairs are already in the parameter
            // list. The port is kept only when it is not the scheme's default.
            string normalizedUrl = string.Format("{0}://{1}", url.Scheme, url.Host);
            if (!url.IsDefaultPort)
            {
                normalizedUrl += ":" + url.Port;
            }
            normalizedUrl += url.AbsolutePath;

            string signatureBase = string.Format("{0}&{1}&{2}", httpMethod.ToUpperInvariant(), UrlEncode(normalizedUrl), UrlEncode(normalizedParameters));

            // The key is the two encoded secrets joined by '&'. With no token secret, it is the
            // encoded consumer secret followed by a lone '&'.
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(UrlEncode(consumerSecret) + "&" + UrlEncode(tokenSecret))))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(signatureBase)));
            }
        }

        /// <summary>
        /// Percent-encodes everything but the unreserved characters, with upper-case hex, as
        /// OAuth requires.
        /// </summary>
        private static string UrlEncode(string value)
        {
            var result = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(value ?? string.Empty))
            {
                // Bytes of 128 and up never match an unreserved character, so each byte of a
                // multi-byte UTF-8 sequence is encoded on its own: 'é' becomes %C3%A9, and a space
                // becomes %20.
                if (UNRESERVED_CHARS.IndexOf((char)b) >= 0)
                {
                    result.Append((char)b);
                }
                else
                {
                    result.Append('%').Append(b.ToString("X2"));
                }
            }
            return result.ToString();
        }
    }
}

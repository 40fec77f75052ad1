// Stand-in for the Unity engine (UnityEngine): WWWForm and WWW (a real HTTP POST). Not the real engine.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    /// <summary>
    /// Posts the form (application/x-www-form-urlencoded) as soon as it is made. Yielding it waits
    /// for the answer: keepWaiting blocks until the request is over, so runs repeat frame by frame.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<(string text, string error)> _request;

        public WWW(string url, WWWForm form) { _request = Post(url, form.fields); }

        static async Task<(string, string)> Post(string url, List<KeyValuePair<string, string>> fields)
        {
            try
            {
                using var answer = await Client.PostAsync(url, new FormUrlEncodedContent(fields)).ConfigureAwait(false);
                if (!answer.IsSuccessStatusCode) return ("", (int)answer.StatusCode + " " + answer.ReasonPhrase);
                return (await answer.Content.ReadAsStringAsync().ConfigureAwait(false), null);
            }
            catch (Exception e) { return ("", e is TaskCanceledException ? "Request timeout" : e.Message); }
        }

        /// <summary>The answer's body (waits for it); empty on failure.</summary>
        public string text => _request.Result.text;
        /// <summary>Why the request failed (waits for it); null on success.</summary>
        public string error => _request.Result.error;
        public override bool keepWaiting { get { _request.Wait(); return false; } }
    }
}

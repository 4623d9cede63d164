// Stand-in for the Unity engine's web requests (UnityEngine.WWW, WWWForm): there is no network here.
// A request for the game's host goes to the GameServer stand-in; any other host ends with an error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> fields = new List<string> ();
        public void AddField (string fieldName, string value) { fields.Add (Uri.EscapeDataString (fieldName) + "=" + Uri.EscapeDataString (value)); }
        public byte[] data { get { return Encoding.UTF8.GetBytes (string.Join ("&", fields)); } }
    }

    // Done as soon as it is made, so a yielded WWW is already done.
    public class WWW
    {
        public string text = string.Empty;
        public string error;

        public WWW (string url) : this (url, null) { }

        public WWW (string url, byte[] postData)
        {
            Uri uri = new Uri (url);
            if (uri.Host != GameServer.host) {
                error = "Couldn't resolve host name " + uri.Host;
                return;
            }
            string query = uri.Query.TrimStart ('?') + (postData == null ? string.Empty : "&" + Encoding.UTF8.GetString (postData));
            Dictionary<string, string> fields = query.Split ('&').Select (f => f.Split ('=')).Where (f => f.Length == 2)
                .GroupBy (f => Uri.UnescapeDataString (f [0])).ToDictionary (g => g.Key, g => Uri.UnescapeDataString (g.Last () [1].Replace ('+', ' ')));
            text = GameServer.Answer (uri.AbsolutePath, fields);
        }
    }
}

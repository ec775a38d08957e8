/*
 * Parses a key=value&key=value string into a dictionary read through the indexer, keeping the raw
 * text.
 */
using System;
using System.Collections.Generic;

namespace DravoTia.belsaRen
{
    public class OAuthResponse
    {
        private readonly Dictionary<string, string> _params;

        public string AllText { get; set; }

        public string this[string ix]
        {
            get
            {
                return _params[ix];
            }
        }

        internal OAuthResponse(string alltext)
        {
            AllText = alltext;
            _params = new Dictionary<string, string>();
            foreach (var kvp in alltext.Split('&'))
            {
                var items = kvp.Split('=');
                // A pair lacking '=' or a repeated key throws; text after a second '=' is dropped.
                _params.Add(items[0], items[1]);
            }
        }
    }
}

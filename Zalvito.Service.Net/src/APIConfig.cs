/*
 * Holds a server address together with an app identifier and secret as settable values.
 */
using System;

namespace Zalvito.Service.Net
{
    public class APIConfig
    {
        public Uri ServerUrl { get; set; }
        public string AppID { get; set; }
        public string AppSecret { get; set; }
    }
}

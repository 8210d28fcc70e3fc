namespace Dorbetor
{
    using UnityEngine;

    /// <summary>
    /// Entry point of every server call. Handler urls are relative: the connector made by Init
    /// puts the base_url of that moment in front, so Destroy and Init again after base_url changes.
    /// </summary>
    public static class Http
    {
        public static string base_url;

        private static HttpConnector mConnector;

        public static void Init(HttpConnector.Creater creater)
        {
            Destroy();
            mConnector = creater();
        }

        /// <summary>
        /// Drops the connector; replies still in flight on it are not delivered. Safe before Init.
        /// </summary>
        public static void Destroy()
        {
            if (mConnector != null)
            {
                Object.Destroy(mConnector.gameObject);
            }
            mConnector = null;
        }

        /// <summary>
        /// Sends the handler; the same handler may be sent again to retry.
        /// </summary>
        public static void connect(HttpHandler hdl)
        {
            mConnector.connect(hdl);
        }
    }
}

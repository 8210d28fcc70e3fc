namespace Dorbetor
{
    using UnityEngine;

    /// <summary>
    /// The transport under Http. It lives on its own object kept over scene loads and hands the
    /// replies to the handlers in the player loop.
    /// </summary>
    public abstract class HttpConnector : MonoBehaviour
    {
        public delegate HttpConnector Creater();

        public abstract void connect(HttpHandler hdl);
    }
}

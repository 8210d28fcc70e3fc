// Stand-in for the game server: the wire codec, the client's own Ralnezo.Security (X_OR) and Dorbetor.NewJSON behind a seam.
namespace GameServer
{
    public interface IWire
    {
        string Encrypt(string plain);
        string Decrypt(string cipher);
        string Encode(object value);
        // Untyped decode: Hashtable, ArrayList, double, string, bool or null.
        object Decode(string json);
    }

    public sealed class Wire : IWire
    {
        public static readonly IWire Client = new Wire();
        public string Encrypt(string plain) => Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, plain);
        public string Decrypt(string cipher) => Ralnezo.Security.decrypt(Ralnezo.Security.Mode.X_OR, cipher);
        public string Encode(object value) => Dorbetor.NewJSON.JsonEncode(value);
        public object Decode(string json) => Dorbetor.NewJSON.JsonDecode(json);
    }
}

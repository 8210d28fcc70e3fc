/*
 * Holds a data value and an error value read from JSON text, which the constructors taking a mode
 * first pass through Security.decrypt; the decoded object's two fields are then copied into this
 * instance.
 */
namespace Ralnezo{
public class Rpc<DataType, ErrorType>
{
  public DataType  data = default(DataType);
  public ErrorType err  = default(ErrorType);

  public Rpc(){}
  /// <summary>
  /// The bytes are read as UTF-8 text before decryption.
  /// </summary>
  public Rpc(Security.Mode mode, byte[] in_data, Security.RSAKey key = null)   {init(mode, System.Text.Encoding.UTF8.GetString(in_data), key);}
  public Rpc(Security.Mode mode, string in_data, Security.RSAKey key = null)   {init(mode, in_data, key);}

  public Rpc(string json)
  {
    var rpc = (Rpc<DataType, ErrorType>)Dorbetor.NewJSON.JsonDecode(json, this.GetType());
    if (rpc == null) return;
    this.err  = rpc.err;
    this.data = rpc.data;
  }

  void init(Security.Mode mode, string in_data, Security.RSAKey key)
  {
    var rpc = (Rpc<DataType, ErrorType>)Dorbetor.NewJSON.JsonDecode(Security.decrypt(mode, in_data, key), this.GetType());
    // A null decode result leaves both fields at their defaults.
    if (rpc == null) return;
    this.err  = rpc.err;
    this.data = rpc.data;
  }
}
}

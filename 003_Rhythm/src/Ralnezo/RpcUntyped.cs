namespace Ralnezo{
// A reply whose data is read untyped (Hashtable / ArrayList / double / string) and whose err is a code.
public class Rpc : Rpc<object, int>
{
  public Rpc(){}
  public Rpc(Security.Mode mode, string in_data, Security.RSAKey key = null) : base(mode, in_data, key) {}
}
}

using System.Collections;
using UnityEngine;

namespace Ralnezo{
// The account of this device. create asks the server for a new account (it gives the uuid);
// login signs the stored uuid in. Both fill login_key / session_key and report through the callback.
// Server: account/create/<X_OR json{type, info}> and account/login/<X_OR json{uuid, type}>,
// reply {data:{login_key:{uuid}, session_key:{sid}}, err:0}; err 1 = refused, any other err = that code.
public class CmnAccount
{
  public enum RetMes { SUCCESS, FAILED, SVERROR, INVALID }

  public delegate void ConnectCallBack(RetMes mes, CmnAccount acc, int net_err_code);

  public class LoginKey
  {
    public string uuid = string.Empty;

    public LoginKey(){}
    public LoginKey(LoginKey src){ uuid = src.uuid; }
  }

  public class SessionKey
  {
    public string sid = string.Empty;

    public SessionKey(){}
    public SessionKey(SessionKey src){ sid = src.sid; }
  }

  public LoginKey   login_key   = new LoginKey();
  public SessionKey session_key = new SessionKey();

  public void create(ConnectCallBack cb, int timeout)
  {
    Hashtable param = new Hashtable();
    param.Add("type", "2");
    param.Add("info", SystemInfo.operatingSystem + ":" + SystemInfo.deviceModel + ":" + SystemInfo.processorType);
    send("account/create/", param, cb, timeout);
  }

  public void login(ConnectCallBack cb, int timeout)
  {
    Hashtable param = new Hashtable();
    param.Add("uuid", login_key.uuid);
    param.Add("type", "2");
    send("account/login/", param, cb, timeout);
  }

  void send(string method, Hashtable param, ConnectCallBack cb, int timeout)
  {
    Dorbetor.HttpHandler hdl = new Dorbetor.HttpHandler();
    hdl.url = method + Security.encrypt(Security.Mode.X_OR, Dorbetor.NewJSON.JsonEncode(param));
    hdl.timeout = timeout;
    hdl.loaded = (byte[] data) =>
    {
      Rpc<CmnAccount, int> rpc = new Rpc<CmnAccount, int>(Security.Mode.X_OR, data);
      if (rpc.err == 1)
      {
        cb(RetMes.FAILED, this, rpc.err);
      }
      else if (rpc.err != 0)
      {
        cb(RetMes.SVERROR, this, rpc.err);
      }
      else if (rpc.data == null || string.IsNullOrEmpty(rpc.data.login_key.uuid) || string.IsNullOrEmpty(rpc.data.session_key.sid))
      {
        cb(RetMes.INVALID, this, 500);
      }
      else
      {
        login_key   = new LoginKey(rpc.data.login_key);
        session_key = new SessionKey(rpc.data.session_key);
        cb(RetMes.SUCCESS, this, 200);
      }
    };
    hdl.error = (int error_code, Dorbetor.HttpHandler handle) =>
    {
      Dorbetor.Log.w("CmnAccount " + method + " connection error : code " + error_code);
      cb(RetMes.SVERROR, this, error_code);
    };
    Dorbetor.Http.connect(hdl);
  }
}
}

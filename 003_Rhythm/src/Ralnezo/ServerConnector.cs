using System.Collections;
using UnityEngine;

namespace Ralnezo{
// Asks the server where this version of the game is served from.
// Server: server/connections/<X_OR json{version, platform}> (under the base_url Boot sets),
// reply {data:{base_url, host, assetbundle_url, adx_url[, webview_url, mt_url]}, err:0}; a non-zero
// err (1003: maintenance) or an HTTP error gives SVERROR with that code.
public class ServerConnector
{
  public enum RetMes { SUCCESS, SVERROR }

  public delegate void ConnectCallBack(RetMes mes, ServerConnector scon, int net_err_code);

  public string    ResultBaseUrl;
  public Hashtable ReturnHash;

  public static string GetGameVersion()
  {
    return Application.version;
  }

  public void connections(ConnectCallBack cb, int timeout)
  {
    Hashtable param = new Hashtable();
    param.Add("version", GetGameVersion());
    param.Add("platform", 2);
    Dorbetor.HttpHandler hdl = new Dorbetor.HttpHandler();
    hdl.url = "server/connections/" + Security.encrypt(Security.Mode.X_OR, Dorbetor.NewJSON.JsonEncode(param));
    hdl.timeout = timeout;
    hdl.loaded = (byte[] data) =>
    {
      Rpc rpc = new Rpc(Security.Mode.X_OR, System.Text.Encoding.UTF8.GetString(data));
      if (rpc.err != 0 || !(rpc.data is Hashtable))
      {
        cb(RetMes.SVERROR, this, rpc.err != 0 ? rpc.err : 500);
        return;
      }
      ReturnHash = (Hashtable)rpc.data;
      ResultBaseUrl = ReturnHash.ContainsKey("base_url") ? (string)ReturnHash["base_url"] : null;
      cb(RetMes.SUCCESS, this, 200);
    };
    hdl.error = (int error_code, Dorbetor.HttpHandler handle) =>
    {
      cb(RetMes.SVERROR, this, error_code);
    };
    Dorbetor.Http.connect(hdl);
  }
}
}

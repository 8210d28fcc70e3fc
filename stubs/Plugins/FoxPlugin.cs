// Stand-in for the ad tracking SDK (FoxPlugin): no service; each event it would send is logged.
using System.Collections.Generic;
using UnityEngine;

public static class FoxPlugin
{
    private static readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

    public static void sendConversion(string returnUrl) { Send("conversion " + returnUrl); }

    public static void addParameter(string key, string value) { parameters[key] = value; }

    public static void sendLtv(int eventId, string buid)
    {
        var sb = new System.Text.StringBuilder("ltv " + eventId + " " + buid);
        foreach (var p in parameters) sb.Append(" " + p.Key + "=" + p.Value);
        parameters.Clear();
        Send(sb.ToString());
    }

    public static void sendEventPurchase(string eventName, string action, string label, string orderId, string sku, string itemName, double price, int quantity, string currency)
    {
        Send("purchase " + eventName + " " + sku + " " + itemName + " " + price + " x" + quantity + " " + currency);
    }

    private static void Send(string line)
    {
        Debug.Log("FoxPlugin: " + line);
    }
}

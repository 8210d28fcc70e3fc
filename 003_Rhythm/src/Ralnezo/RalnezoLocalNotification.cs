using System;
using System.Collections.Generic;

namespace Ralnezo{
// Local notifications of the device. Here there is no notification centre: the pending messages
// are kept, one per id, until ClearSetting.
public static class RalnezoLocalNotification
{
  public class Message
  {
    public DateTime date;
    public string   title;
    public string   message;
  }

  public static readonly Dictionary<int, Message> pending = new Dictionary<int, Message>();

  public static void SetMessage(int id, DateTime date, string title, string message)
  {
    pending[id] = new Message { date = date, title = title, message = message };
  }

  public static void ClearSetting()
  {
    pending.Clear();
  }
}
}

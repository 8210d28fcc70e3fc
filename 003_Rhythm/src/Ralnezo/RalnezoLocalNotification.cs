using System;
using System.Collections.Generic;

namespace Ralnezo{
// Local notifications of the device. Here there is no notification centre: the messages set are kept, by id, until cleared.
public static class RalnezoLocalNotification
{
  public static readonly Dictionary<int, KeyValuePair<DateTime, string>> Pending = new Dictionary<int, KeyValuePair<DateTime, string>>();

  public static void SetMessage(int id, DateTime date, string title, string message)
  {
    Pending[id] = new KeyValuePair<DateTime, string>(date, title + "\n" + message);
  }

  public static void ClearSetting()
  {
    Pending.Clear();
  }
}
}

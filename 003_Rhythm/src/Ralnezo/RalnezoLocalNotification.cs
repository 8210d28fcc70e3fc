using System;

namespace Ralnezo{
// Local notifications of the device. Here there is no notification centre, so nothing is set or cleared.
public static class RalnezoLocalNotification
{
  public static void SetMessage(int id, DateTime date, string title, string message)
  {
  }

  public static void ClearSetting()
  {
  }
}
}

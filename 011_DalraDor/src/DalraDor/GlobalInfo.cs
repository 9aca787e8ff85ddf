/*
 * Marked obsolete; it holds two static integer lists that start null until assigned.
 */
using System.Collections.Generic;

namespace DalraDor
{
  [System.Obsolete]
  public static class ElviDexShapeWaysGlobalInfo
  {
    public static List<int> categories;
    public static List<int> materials;
  }
}

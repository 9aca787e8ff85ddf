/*
 * Empty event data sent when SdTopLevelMenuServer announces its menu creator.
 */
using System;

namespace ElviDex.Public.Grasshopper.Menu
{
  public class SdMenuCreatorInitializedEventArgs : EventArgs
  {
    public SdMenuCreatorInitializedEventArgs() { }
  }
}

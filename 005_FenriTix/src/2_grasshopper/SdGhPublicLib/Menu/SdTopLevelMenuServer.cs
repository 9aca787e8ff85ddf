/*
 * Holds one ElviDexMenuCreator for the whole process and announces it. Assigning a non-null
 * Creator raises SdMenuCreatorInitialized with the creator as sender. Handlers attached after that
 * assignment are not called, but Creator still shows that setup is done.
 */
using System;

namespace ElviDex.Public.Grasshopper.Menu
{
  public static class SdTopLevelMenuServer
  {
    private static ElviDexMenuCreator _creator;

    public static event EventHandler? SdMenuCreatorInitialized;

    public static ElviDexMenuCreator Creator {
      get => _creator;
      set
      {
        _creator = value;
        if (_creator != null)
          OnSdMenuCreatorInitialized(new SdMenuCreatorInitializedEventArgs());
      }
    }

    private static void OnSdMenuCreatorInitialized(SdMenuCreatorInitializedEventArgs args)
    {
      SdMenuCreatorInitialized?.Invoke(Creator, args);
    }
  }
}

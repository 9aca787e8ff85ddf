namespace DalraDor
{
    /// <summary>
    /// The plug-in's container under the name the components use.
    /// </summary>
    public class SdForGhIocContainer : ElviDex.Public.Grasshopper.Utils.IocContainer
    {
    }
}

/*
 * Empty subclass that adds nothing to the inherited menu creator.
 */
using ElviDex.Public.Grasshopper.Menu;

namespace DalraDor
{
    public class MenuCreator : ElviDexMenuCreator
    {
    }
}

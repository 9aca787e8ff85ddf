/*
 * Tags the kind of a property value; Null is 0 and therefore the default.
 */
using ElviDex.Newtonsoft.Json.Linq;
using System;

namespace ElviDex.Public.Misc
{
    public enum PropertyType
    {
        Null = 0,
        Object = 1,
        Integer = 2,
        Long = 3,
        Double = 4,
        Boolean = 5,
        String = 6
    }
}

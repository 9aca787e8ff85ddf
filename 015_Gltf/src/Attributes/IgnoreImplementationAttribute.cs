/*
 * Defines a marker attribute with a parameterless constructor that carries no data.
 */
using System;

namespace ElviDex.Public.Attributes
{
    public class IgnoreImplementationAttribute : Attribute
    {
        public IgnoreImplementationAttribute() : base()
        {
        }
    }
}

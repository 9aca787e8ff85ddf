/*
 * Wraps a Grasshopper number together with an attributes goo so it can travel as an IHyperGoo
 * while keeping GH_Number's value and behaviour. Its ToString and three-stage CastTo follow the
 * same steps as the bitmap wrapper.
 */
using System;
using Grasshopper.Kernel.Types;

namespace ElviDex.Public.Grasshopper.Parameters
{
    /// <summary>
    /// Implements <see cref="GH_Number"/> as 
    /// <see cref="IHyperGoo"/>
    /// </summary>
    public class HyperNumber : GH_Number, IHyperGoo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HyperNumber"/> class.
        /// </summary>
        /// <param name="goo"></param>
        /// <param name="attributes"></param>
        public HyperNumber(GH_Number goo, SdObjectAttributesGoo attributes)
        {
            // Only the numeric Value is copied from goo, so the wrapper starts from the same
            // number but is a separate object.
            Value = goo.Value;
            Attributes = attributes;
        }

        /// <inheritdoc />
        public SdObjectAttributesGoo Attributes { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            var description = base.ToString();
            if (Attributes != null && Attributes.Value != null)
            {
                description = Attributes.Value.AppendDescription(description);
            }
            return description;
        }

        #region Code from RCP 8.10 sdk - `GH_Number.cs` and `GH_Integer.cs`

        /// <inheritdoc />
        public override bool CastTo<T>(out T target)
        {
            target = default(T);
            // The inherited GH_Number cast is tried first, and a success there ends the method.
            if (base.CastTo(out target))
                return true;

            // Try to duplicate
            var duplicated = Duplicate();
            // Duplicate is not overridden here, so the copy comes from the inherited
            // implementation, and its own CastTo gets a second try.
            if (duplicated.CastTo(out target))
                return true;

            // see GH_Goo<T>.CastTo<Q> implementation
            if (typeof(IGH_Goo).IsAssignableFrom(typeof(IGH_Goo)))
            {
                try
                {
                    // In the third stage a fresh T is created and asked to read the duplicate
                    // through CastFrom. Any exception, such as T lacking a parameterless
                    // constructor, turns into false.
                    IGH_Goo gH_Goo = Activator.CreateInstance(typeof(T)) as IGH_Goo;
                    if (gH_Goo.CastFrom(duplicated))
                    {
                        target = (T)gH_Goo;
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }

            return false;
        }
        #endregion
    }
}

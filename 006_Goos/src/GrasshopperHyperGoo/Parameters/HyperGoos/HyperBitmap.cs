/*
 * Wraps a bitmap goo value together with an attributes goo so it can travel as an IHyperGoo.
 * ToString appends the attribute description to the base text. CastTo tries the base cast, then a
 * duplicate, then building the target type from that duplicate.
 */
using Grasshopper.Kernel.Types;
using System.Drawing;
using System;

namespace ElviDex.Public.Grasshopper.Parameters
{
    /// <summary>
    /// Implements <see cref="System.Drawing.Bitmap"/> as 
    /// <see cref="IHyperGoo"/>
    /// </summary>
    public class HyperBitmap : GrasshopperBitmapGoo, IHyperGoo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HyperBitmap"/> class.
        /// </summary>
        /// <param name="goo"></param>
        /// <param name="attributes"></param>
        public HyperBitmap(GrasshopperBitmapGoo goo, SdObjectAttributesGoo attributes)
        {
            // Copies the bitmap value from goo. A null goo throws here, so the factory's null
            // check has to run first.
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
                // Attributes are appended only when both the wrapper and its Value are present;
                // otherwise the plain base text is returned.
                description = Attributes.Value.AppendDescription(description);
            }
            return description;
        }

        /// <inheritdoc />
        public override bool CastTo<T>(out T target)
        {
            target = default(T);
            if (base.CastTo(out target))
                return true;

            // Try to duplicate
            var duplicated = Duplicate();
            if (duplicated.CastTo(out target))
                return true;

            // see GH_Goo<T>.CastTo<Q> implementation
            if (typeof(IGH_Goo).IsAssignableFrom(typeof(IGH_Goo)))
            {
                try
                {
                    // If T has no usable parameterless constructor, or is not an IGH_Goo so the
                    // cast gives null, this line or the next throws and the catch returns false.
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
    }
}

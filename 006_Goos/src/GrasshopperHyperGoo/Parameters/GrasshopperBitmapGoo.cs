/*
 * Wraps a System.Drawing bitmap as Grasshopper goo that is valid whenever it holds one.
 */
using Grasshopper.Kernel.Types;
using System.Drawing;

namespace ElviDex.Public.Grasshopper.Parameters
{
    /// <summary>
    /// Goo holding a bitmap.
    /// </summary>
    public class GrasshopperBitmapGoo : GH_Goo<Bitmap>, IGH_Goo
    {
        public GrasshopperBitmapGoo() { }

        public GrasshopperBitmapGoo(Bitmap bitmap) : base(bitmap) { }

        public Bitmap Image => Value;

        public override bool IsValid => Value != null;

        public override string TypeName => "Bitmap";

        public override string TypeDescription => "A bitmap image";

        public override IGH_Goo Duplicate()
        {
            // new Bitmap(Value) copies the pixels, so a duplicate can be changed or disposed
            // without affecting this goo.
            return new GrasshopperBitmapGoo(Value == null ? null : new Bitmap(Value));
        }

        public override string ToString()
        {
            return IsValid ? $"Bitmap ({Value.Width}x{Value.Height})" : $"Invalid {TypeName}";
        }

        public virtual bool CastTo<Q>(out Q target)
        {
            target = default;
            return base.CastTo(ref target);
        }

        public override bool CastFrom(object source)
        {
            // Unwrapping other goo first lets a goo that carries a bitmap be cast, as well as a
            // bare bitmap. Anything else returns false and leaves Value unchanged.
            if (source is IGH_Goo goo)
                source = goo.ScriptVariable();
            if (source is Bitmap bitmap)
            {
                Value = bitmap;
                return true;
            }
            return false;
        }
    }
}

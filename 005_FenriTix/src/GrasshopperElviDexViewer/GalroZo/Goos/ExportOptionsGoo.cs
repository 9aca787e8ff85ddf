/*
 * Wraps IRhObjectExporterOptions as a Grasshopper value by implementing IGH_Goo directly rather
 * than deriving from GH_Goo. Validity, casting, duplication and display all work on the single
 * ExportOptions property, and the public Value property reads and writes that same property.
 * Reading and writing report no data handled, and no proxy is offered.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Export;
using ElviDex.Public.Rhino.Export;

using System;

namespace ElviDex.Public.Grasshopper.Goos
{
    public class ExportOptionsGoo : IGH_Goo
    {
        /// <summary>
        /// The one piece of state; a null here is the only thing that makes the goo invalid.
        /// </summary>
        IRhObjectExporterOptions ExportOptions { get; set; }

        public ExportOptionsGoo() { }
        public ExportOptionsGoo(IRhObjectExporterOptions options)
        {
            ExportOptions = options;
        }

        public string IsValidWhyNot
        {
            get
            {
                if (ExportOptions == null) return "Export options not set";
                return string.Empty;
            }
        }
        /// <summary>
        /// Valid exactly when IsValidWhyNot gives no reason, which happens only when options are
        /// set.
        /// </summary>
        public bool IsValid => IsValidWhyNot == string.Empty;
        public IRhObjectExporterOptions Value { get => ExportOptions; set => ExportOptions = value; }
        public string TypeName => "ElviDex Export Options";
        public string TypeDescription => "Grasshopper type for ElviDex Export Options";

        public bool CastFrom(object source)
        {
            if (source is IRhObjectExporterOptions)
            {
                this.ExportOptions = source as IRhObjectExporterOptions;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Casts the stored options to any requested type through object; a null reference casts
        /// successfully to a reference type, giving true with a null target, while a failed cast
        /// returns false with default(Q).
        /// </summary>
        public bool CastTo<Q>(out Q target)
        {
            var rc = false;
            try
            {
                object from_value = ExportOptions;
                target = (Q)from_value;
                rc = true;
            }
            catch
            {
                target = default(Q);
            }
            return rc;
        }
        public bool CastTo(out IRhObjectExporterOptions target)
        {
            target = ExportOptions;
            return true;
        }
        public IGH_Goo Duplicate()
        {
            return new ExportOptionsGoo(new RhObjectExporterOptions(ExportOptions));
        }
        public IGH_GooProxy EmitProxy()
        {
            return null;
        }
        public object ScriptVariable()
        {
            return ExportOptions;
        }
        public override string ToString()
        {
            if (IsValid)
            {
                // Drops the first six characters of the format's enum name and lowercases the
                // rest.
                var s = "Export format: " + ((IExportOptions)ExportOptions).GetExportFormat().ToString().Substring(6).ToLowerInvariant();
                var o = ExportOptions.GetOptionsString();
                if (o != null && o.Length > 0)
                    s += "\nExport options:\n" + o.Replace("_", "").Replace(" ", Environment.NewLine);
                return s;
            }
            return "Invalid RhObjectExporterOptions: " + IsValidWhyNot;
        }
        /// <summary>
        /// Returning false tells Grasshopper nothing was written; Read likewise restores nothing.
        /// </summary>
        public bool Write(GH_IWriter writer)
        {
            return false;
        }
        public bool Read(GH_IReader reader)
        {
            return false;
        }
    }
}

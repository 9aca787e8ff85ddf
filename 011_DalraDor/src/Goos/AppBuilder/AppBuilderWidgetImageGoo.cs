/*
 * Wraps an image widget as goo and, when the base cast fails, builds one from a Grasshopper string
 * that names either a link or an export.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  public class AppBuilderWidgetImageGoo : AppBuilderWidgetBaseGoo<AppBuilderWidgetImage, AppBuilderWidgetImageGoo>
  {
    public override bool CastFrom(object source)
    {
      if (base.CastFrom(source))
        return true;

      // try casting if input is a string
      if (source is GH_String)
      {
        string sourceUrlOrExportName = (source as GH_String).Value;
        // A string starting with "http" becomes Href with no export, and any other non-empty
        // string becomes an export reference by that name, so "plan" gives Export.Name "plan";
        // null or empty still yields a widget with both left null.
        Value = new AppBuilderWidgetImage()
        {
          Properties = new AppBuilderWidgetPropsImage()
          {
            Href = string.IsNullOrEmpty(sourceUrlOrExportName)
                  ? null
                  : (sourceUrlOrExportName.StartsWith("http") ? sourceUrlOrExportName : null),
            Export = string.IsNullOrEmpty(sourceUrlOrExportName)
                  ? null
                  : (sourceUrlOrExportName.StartsWith("http")
                  ? null
                  : new AppBuilderWidgetPropsImageExportRef() { Name = sourceUrlOrExportName })
          }
        };
      }

      return Value != null;
    }
  }
}

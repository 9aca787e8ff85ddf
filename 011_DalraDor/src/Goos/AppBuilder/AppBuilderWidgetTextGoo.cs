/*
 * Wraps a text widget as goo; once the base cast fails, a Grasshopper string is taken unchanged as
 * the widget's markdown.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  public class AppBuilderWidgetTextGoo : AppBuilderWidgetBaseGoo<AppBuilderWidgetText, AppBuilderWidgetTextGoo>
  {
    public override bool CastFrom(object source)
    {
      if (base.CastFrom(source))
        return true;

      if (source is Grasshopper.Kernel.Types.GH_String)
      {
        string markdown = (source as Grasshopper.Kernel.Types.GH_String).Value;
        Value = new AppBuilderWidgetText()
        {
          Properties = new AppBuilderWidgetPropsText()
          {
            Markdown = markdown
          }
        };
      }

      // Other sources leave Value untouched, so the result reflects whether any value is held.
      return Value != null;
    }
  }
}

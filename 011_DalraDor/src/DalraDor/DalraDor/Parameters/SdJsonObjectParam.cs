/*
 * Optional persistent parameter for generic JSON objects, kept in a JSON subcategory whose name is
 * prefixed with six zero-width spaces to change its sort position.
 */
using Grasshopper.Kernel;
using DalraDor.Goos;
using DalraDor.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DalraDor.ParameterComponents
{
  public class SdJsonObjectParam : GH_PersistentParam<SdJsonObjectGoo>
  {
    public SdJsonObjectParam()
      : base("JSON Object", "JObj", "A generic JSON object.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200BJSON") { Optional = true; }

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    public override Guid ComponentGuid => new Guid("46F35DF9-B107-4C3D-B9B2-30A8D9DBDE41");

    /// <summary>
    /// Returning cancel means "Set Multiple" from the context menu never stores values, so data
    /// comes only from wires or persistent data that already exists.
    /// </summary>
    protected override GH_GetterResult Prompt_Plural(ref List<SdJsonObjectGoo> values)
    {
      return GH_GetterResult.cancel;
    }

    /// <summary>
    /// Same for "Set One": the prompt ends at once with nothing stored.
    /// </summary>
    protected override GH_GetterResult Prompt_Singular(ref SdJsonObjectGoo value)
    {
      return GH_GetterResult.cancel;
    }

    protected override Bitmap Icon => Resources.sd_json;
  }
}

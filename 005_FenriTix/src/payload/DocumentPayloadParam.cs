/*
 * Declares a hidden Grasshopper parameter that carries DocumentPayloadGoo values, stored with the
 * definition through the goo's GH_IO Write and Read, together with canvas attributes that draw
 * nothing. It has no icon, and both value prompts cancel, so its data can come only from wires,
 * saved data or code.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.GUI.Canvas;

namespace ElviDex.Public.Grasshopper
{
  /// <summary>
  /// Grasshopper GH_PersistentParam implementation that encapsulates DocumentPayload data.
  /// </summary>
  public class DocumentPayloadParam : GH_PersistentParam<DocumentPayloadGoo>
  {
    public DocumentPayloadParam() : base(
      new GH_InstanceDescription(
        "ElviDex Document Payload",
        "SDDP",
        "ElviDex's invisible document payload",
        "ElviDex",
        "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BInputs"
      )
    )
    {
    }

    /// <summary>
    /// Hidden exposure keeps the param off the component toolbar.
    /// </summary>
    public override GH_Exposure Exposure
    {
      get
      {
        return GH_Exposure.hidden;
      }
    }

    /// <summary>
    /// Swaps in attributes whose Render is empty, so the param has no visible shape on the canvas.
    /// </summary>
    public override void CreateAttributes()
    {
      m_attributes = new DocumentPayloadParamAttributes(this);
    }

    /// <summary>
    /// Returning cancel from both prompts leaves the persistent data unchanged when a user tries to
    /// set values by hand.
    /// </summary>
    protected override GH_GetterResult Prompt_Singular(ref DocumentPayloadGoo value)
    {
      return GH_GetterResult.cancel;
    }

    protected override GH_GetterResult Prompt_Plural(ref List<DocumentPayloadGoo> values)
    {
      return GH_GetterResult.cancel;
    }

    protected override Bitmap Icon
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// This fixed Guid identifies the param in saved definitions; if it changes, existing files can
    /// no longer match their stored param to this class.
    /// </summary>
    public override Guid ComponentGuid
    {
      get
      {
        return new Guid("E1B69B80-595A-486A-ADA2-CD8918107CC8");
      }
    }
  }

  public class DocumentPayloadParamAttributes : GH_Attributes<DocumentPayloadParam>
  {
    public DocumentPayloadParamAttributes(DocumentPayloadParam owner) : base(owner)
    {
    }

    protected override void Render(GH_Canvas canvas, System.Drawing.Graphics graphics, GH_CanvasChannel channel)
    {
      // do not render anything, as this param is hidden
    }
  }
}

/*
 * Reads email recipients, reply-to address, subject, body and two attachment flags from
 * Grasshopper inputs and exposes them as public properties. The base component registers and reads
 * its own inputs first, and the email inputs are added after them. `BeforeSolveInstance` resets
 * all stored values so nothing carries over from a previous solution. `SolveInstance` then refills
 * them. It processes To, CC and BCC in that order because each later list is filtered against the
 * earlier ones. Every address list is validated, de-duplicated and capped at ten entries.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor
{
  public class ElviDexExportComponentEmailMultiple : ElviDexExportComponentBase, ElviDex.Public.Model.ISdEmailExport
  {
    #region Private

    /// <summary>
    /// Parameter indices are captured at registration because the email inputs come after the base
    /// component's inputs, so their positions are not fixed.
    /// </summary>
    private int _idx_inp_to;
    private int _idx_inp_cc;
    private int _idx_inp_bcc;
    private int _idx_inp_replyto;
    private int _idx_inp_subject;
    private int _idx_inp_body;
    private int _idx_inp_attachExport;
    private int _idx_inp_attachParams;

    /// <summary>
    /// The cap applies separately to To, CC and BCC, so up to 30 recipients in total can be kept.
    /// </summary>
    private const int MaxAddressCount = 10;

    /// <summary>
    /// These lists are replaced wholesale in each solution and returned by reference through the
    /// `To`, `Cc` and `Bcc` properties.
    /// </summary>
    private List<string> _To = new List<string>();
    private List<string> _Cc = new List<string>();
    private List<string> _Bcc = new List<string>();

    #endregion // #region Private

    #region Constructors
    public ElviDexExportComponentEmailMultiple()
      : base("Email Export", "EmailExport", "Let users export a file to one or several email addresses. In contrast with the Download Export component, the data will not become available on the API and will not be downloadable using the 3D viewer.")
    {
    }

    #endregion //#region Constructors


    #region Essential

    public override GH_Exposure Exposure => GH_Exposure.secondary;

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      // Calling the base first puts its inputs at the lowest indices; the email inputs are
      // appended after them.
      base.RegisterInputParams(pManager);

      // "To" is the only address input not marked optional.
      this._idx_inp_to = pManager.AddTextParameter("To", "To", "\"To\" email addresses.", GH_ParamAccess.tree);

      this._idx_inp_cc = pManager.AddTextParameter("CC", "CC", "\"CC\" email addresses.", GH_ParamAccess.tree);
      pManager[this._idx_inp_cc].Optional = true;

      this._idx_inp_bcc = pManager.AddTextParameter("BCC", "BC", "\"BCC\" email addresses.", GH_ParamAccess.tree);
      pManager[this._idx_inp_bcc].Optional = true;

      this._idx_inp_replyto = pManager.AddTextParameter("ReplyTo", "Re", "\"ReplyTo\" email address.", GH_ParamAccess.tree);
      pManager[this._idx_inp_replyto].Optional = true;

      this._idx_inp_subject = pManager.AddTextParameter("Subject", "S", "Subject of the email.", GH_ParamAccess.tree);
      pManager[this._idx_inp_subject].Optional = true;

      this._idx_inp_body = pManager.AddTextParameter("Body", "B", "Body of the email. Use the placeholder __PARAMS__ to include the parameter names and values used for the export.", GH_ParamAccess.tree);
      pManager[this._idx_inp_body].Optional = true;

      // Both boolean inputs default to false, so they normally supply a value even when
      // unconnected.
      this._idx_inp_attachExport = pManager.AddBooleanParameter("Attach export", "AE", "Set to true to attach the export to the email. This is available up to an attachment size of 25MB. A download link will be included in any case.", GH_ParamAccess.tree, false);
      this._idx_inp_attachParams = pManager.AddBooleanParameter("Attach JSON", "AJ", "Set to true to attach the parameter values used for the export as a JSON file.", GH_ParamAccess.tree, false);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // execute base method to catch base inputs
      base.SolveInstance(DA);

      // get "to" inputs
      GH_Structure<GH_String> tree;
      if (DA.GetDataTree(this._idx_inp_to, out tree))
      {
        // `AllData(true)` skips null entries. Items that fail to cast become null and are then
        // filtered by `EmailIsValid`.
        var strings = tree.AllData(true)
          .Where(s => s.IsValid)
          .Select(ghs =>
          {
            string target;
            if (!ghs.CastTo(out target))
              return null;
            return target;
          });
        var to = strings.ToList();
        // A single empty string is treated as an untouched input, which suppresses the "invalid
        // addresses" remark.
        var at_default = (to.Count == 1 && to.All(s => string.IsNullOrEmpty(s)));
        var to_clean = to.Where(s => SdForGhIocContainer.EmailUtilities.EmailIsValid(s)).Distinct().ToList();
        // The raw item count includes nulls, and de-duplication also shrinks the cleaned list. So
        // an input of the same valid address twice gives 2 against 1 and also triggers this
        // remark.
        if (!at_default && tree.AllData(false).Count() != to_clean.Count)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some invalid \"To\" email addresses were skipped.");
        }
        if (to_clean.Count > MaxAddressCount)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, string.Format("At most {0} \"To\" email addresses can be specified, skipping the remaining ones.", MaxAddressCount));
          // `Take` keeps the first ten addresses in input order after de-duplication.
          to_clean = to_clean.Take(MaxAddressCount).ToList();
        }
        // `_To` must be assigned before CC is processed, because the CC filter reads it.
        this._To = to_clean;
      }

      // get "cc" inputs
      if (DA.GetDataTree(this._idx_inp_cc, out tree))
      {
        var strings = tree.AllData(true)
          .Where(s => s.IsValid)
          .Select(ghs =>
          {
            string target;
            if (!ghs.CastTo(out target))
              return null;
            return target;
          });
        var cc = strings.ToList();
        var at_default = (cc.Count == 1 && cc.All(s => string.IsNullOrEmpty(s)));
        // Same validation and de-duplication as for "To": an address survives only if it passes
        // `EmailIsValid`, and repeats collapse to one.
        var cc_clean = cc.Where(s => SdForGhIocContainer.EmailUtilities.EmailIsValid(s)).Distinct().ToList();
        if (!at_default && tree.AllData(false).Count() != cc_clean.Count)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some invalid \"CC\" email addresses were skipped.");
        }
        // `Except` removes any CC address already in the freshly parsed To list. For example, To
        // [a], CC [a, b] gives CC [b] plus a remark.
        var cc_rem = cc_clean.Except(this._To).ToList();
        if (cc_rem.Count != cc_clean.Count)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some \"CC\" email addresses are already specified in the \"To\" list and will be skipped.");
        }
        if (cc_rem.Count > MaxAddressCount)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, string.Format("At most {0} \"CC\" email addresses can be specified, skipping the remaining ones.", MaxAddressCount));
          cc_rem = cc_rem.Take(MaxAddressCount).ToList();
        }
        this._Cc = cc_rem;
      }

      // get "bcc" inputs
      if (DA.GetDataTree(this._idx_inp_bcc, out tree))
      {
        var strings = tree.AllData(true)
          .Where(s => s.IsValid)
          .Select(ghs =>
          {
            string target;
            if (!ghs.CastTo(out target))
              return null;
            return target;
          });
        var bcc = strings.ToList();
        var at_default = (bcc.Count == 1 && bcc.All(s => string.IsNullOrEmpty(s)));
        // The cleaned list is built straight from the tree with the same cast-and-validate steps
        // used for the `strings` sequence above.
        var bcc_clean = tree.AllData(true)
                        .Where(ghs => ghs.IsValid)
                        .Select(ghs =>
                        {
                          string target;
                          if (!ghs.CastTo(out target))
                            return null;
                          return target;
                        })
                        .Where(s => SdForGhIocContainer.EmailUtilities.EmailIsValid(s))
                        .Distinct()
                        .ToList();
        if (!at_default && tree.AllData(false).Count() != bcc_clean.Count)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some invalid \"BCC\" email addresses were skipped.");
        }
        // BCC is filtered against both To and CC, so each address ends up in at most one of the
        // three lists.
        var bcc_rem = bcc_clean.Except(this._To).Except(this._Cc).ToList();
        if (bcc_rem.Count != bcc_clean.Count)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some \"BCC\" email addresses are already specified in the \"To\" or \"CC\" list and will be skipped.");
        }
        // The ten-address cap is applied after overlap removal, so removed duplicates do not count
        // toward it.
        if (bcc_rem.Count > MaxAddressCount)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, string.Format("At most {0} \"BCC\" email addresses can be specified, skipping the remaining ones.", MaxAddressCount));
          bcc_rem = bcc_rem.Take(MaxAddressCount).ToList();
        }
        this._Bcc = bcc_rem;
      }

      // get "reply to" inputs
      GH_Structure<GH_String> replytree;
      // Reply-To keeps the null set in `BeforeSolveInstance` when no usable first item exists, and
      // that case raises no remark.
      if (DA.GetDataTree(this._idx_inp_replyto, out replytree))
      {
        if (replytree.DataCount > 1)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input \"Re\" (Reply To) does not support multiple input items, the first value will be used.");
        }
        // `get_FirstItem(true)` skips nulls and returns the first non-null item across all
        // branches.
        var target = replytree.get_FirstItem(true);
        if (target != null && target.IsValid && target.Value != null)
        {
          this.ReplyTo = target.Value;
        }
      }

      // get "subject" inputs
      GH_Structure<GH_String> substree;
      if (DA.GetDataTree(this._idx_inp_subject, out substree))
      {
        if (substree.DataCount > 1)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input S (Subject) does not support multiple input items, the first value will be used.");
        }
        var target = substree.get_FirstItem(true);
        // A missing or invalid subject leaves `Subject` null and only raises a remark.
        if (target == null || !target.IsValid || target.Value == null)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Input S (Subject): A default email subject will be used.");
        }
        else
        {
          this.Subject = target.Value;
        }
      }

      // get "body" inputs
      GH_Structure<GH_String> bodytree;
      if (DA.GetDataTree(this._idx_inp_body, out bodytree))
      {
        if (bodytree.DataCount > 1)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input B (Body) does not support multiple input items, the first value will be used.");
        }
        // As with Subject, only the first non-null item is used, and `Body` stays null otherwise.
        var target = bodytree.get_FirstItem(true);
        if (target != null && target.IsValid && target.Value != null)
        {
          this.Body = target.Value;
        }
        else
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Input B (Body): A default email body will be used, showing parameter names and values used for the export.");
        }
      }

      // get "attach export" inputs
      GH_Structure<GH_Boolean> attachExporttree;
      if (DA.GetDataTree(this._idx_inp_attachExport, out attachExporttree))
      {
        if (attachExporttree.DataCount > 1)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input AE (Attach export) does not support multiple input items, the first value will be used.");
        }
        var target = attachExporttree.get_FirstItem(true);
        // An invalid first item leaves the flag at the false it was reset to.
        if (target != null && target.IsValid)
        {
          this.AttachExport = target.Value;
        }
      }

      // get "attach params" inputs
      GH_Structure<GH_Boolean> attachParamstree;
      if (DA.GetDataTree(this._idx_inp_attachParams, out attachParamstree))
      {
        if (attachParamstree.DataCount > 1)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input AJ (Attach JSON) does not support multiple input items, the first value will be used.");
        }
        // Same first-item rule as Attach export; an invalid item leaves `AttachParams` false.
        var target = attachParamstree.get_FirstItem(true);
        if (target != null && target.IsValid)
        {
          this.AttachParams = target.Value;
        }
      }
    }

    /// <summary>
    /// Runs before the solution's `SolveInstance` calls, so any input that cannot be read leaves
    /// its property at these defaults rather than at a value from an earlier run.
    /// </summary>
    protected override void BeforeSolveInstance()
    {
      // Clearing empties the current list objects; `SolveInstance` then replaces them with new
      // lists for inputs it reads.
      this._To.Clear();
      this._Cc.Clear();
      this._Bcc.Clear();

      this.ReplyTo = null;
      this.Subject = null;
      this.Body = null;

      this.AttachExport = false;
      this.AttachParams = false;
    }

    #endregion // #region Essential

    #region Grasshopper.Kernel.GH_Component
    /// <summary>
    /// This component has a unique GUID.
    /// </summary>
    public override Guid ComponentGuid => new Guid("98978E66-4309-4895-A12D-892C8A07F5F6");

    protected override System.Drawing.Bitmap Icon
    {
      get
      {
        return DalraDor.Properties.Resources.ExportEmail_24;
      }
    }

    #endregion // #region Grasshopper.Kernel.GH_Component

    #region IE

    /// <summary>
    /// Returns the current list reference, which `SolveInstance` replaces with a new list when it
    /// reads the input.
    /// </summary>
    public List<string> To => this._To;

    public List<string> Cc => this._Cc;

    public List<string> Bcc => this._Bcc;

    /// <summary>
    /// The setter is private, so these values change only through `BeforeSolveInstance` and
    /// `SolveInstance`.
    /// </summary>
    public string ReplyTo { get; private set; }

    public string Subject { get; private set; }

    public string Body { get; private set; }

    public bool AttachExport { get; private set; }

    public bool AttachParams { get; private set; }

    #endregion // #region IE
  } // end class
} // end namespace

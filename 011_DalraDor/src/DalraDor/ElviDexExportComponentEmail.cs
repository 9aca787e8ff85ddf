using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using static ElviDex.Public.Grasshopper.Utils.IocContainer;
using ElviDex.Public.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DalraDor
{
    [Obsolete("Please use the latest version of the \"Email Export\" component.")]
    public class OBSOLETE_250210_ElviDexExportComponentEmailMultiple
        : ElviDexExportComponentBase, ElviDex.Public.Model.ISdEmailExport
    {
        public OBSOLETE_250210_ElviDexExportComponentEmailMultiple()
            : base("Email Export", "EmailExport", "Let users export a file to one or several email addresses. In contrast with the Download Export component, the data will not become available on the API and will not be downloadable using the 3D viewer.")
        {
        }
        /// <summary>
        /// Hides the component from Grasshopper (Is obsolete)
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        #region private data members for input params

        /// <summary>
        /// Index for the "To" input param
        /// </summary>
        int _idx_inp_to { get; set; }
        /// <summary>
        /// Index for the "CC" input param
        /// </summary>
        int _idx_inp_cc { get; set; }
        /// <summary>
        /// Index for the "BCC" input param
        /// </summary>
        int _idx_inp_bcc { get; set; }
        /// <summary>
        /// Index for the "Subject" input param
        /// </summary>
        int _idx_inp_subject { get; set; }
        /// <summary>
        /// Index for the "Body" input param
        /// </summary>
        int _idx_inp_body { get; set; }
        /// <summary>
        /// Index for the "Attach export" input param
        /// </summary>
        int _idx_inp_attachExport { get; set; }
        /// <summary>
        /// Index for the "Attach JSON" input param
        /// </summary>
        int _idx_inp_attachParams { get; set; }

        #endregion

        #region Input and output

        /// <summary>
        /// Input and output
        /// </summary>
        /// <param name="pManager"></param>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            base.RegisterInputParams(pManager);

            _idx_inp_to =
                pManager.AddTextParameter(
                    "To",
                    "To",
                    "\"To\" email addresses.",
                    GH_ParamAccess.list);

            _idx_inp_cc =
                pManager.AddTextParameter(
                    "CC",
                    "CC",
                    "\"CC\" email addresses.",
                    GH_ParamAccess.list);
            pManager[_idx_inp_cc].Optional = true;

            _idx_inp_bcc =
                pManager.AddTextParameter(
                    "BCC",
                    "BC",
                    "\"BCC\" email addresses.",
                    GH_ParamAccess.list);
            pManager[_idx_inp_bcc].Optional = true;

            _idx_inp_subject =
                pManager.AddTextParameter(
                    "Subject",
                    "S",
                    "Subject of the email.",
                    GH_ParamAccess.item);
            pManager[_idx_inp_subject].Optional = true;

            _idx_inp_body =
                pManager.AddTextParameter(
                    "Body",
                    "B",
                    "Body of the email. Use the placeholder __PARAMS__ to include the parameter names and values used for the export.",
                    GH_ParamAccess.item);
            pManager[_idx_inp_body].Optional = true;

            _idx_inp_attachExport =
                pManager.AddBooleanParameter(
                    "Attach export",
                    "AE",
                    "Set to true to attach the export to the email. This is available up to an attachment size of 25MB. A download link will be included in any case.",
                    GH_ParamAccess.item,
                    false);

            _idx_inp_attachParams =
                pManager.AddBooleanParameter(
                    "Attach JSON",
                    "AJ",
                    "Set to true to attach the parameter values used for the export as a JSON file.",
                    GH_ParamAccess.item,
                    false);
        }

        #endregion

        #region SolveInstance

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            base.SolveInstance(DA);

            GH_Structure<GH_String> ghStringTo;
            if (DA.GetDataTree(_idx_inp_to, out ghStringTo))
            {
                // Get all inputs as list of strings
                var stringListInputsTo = ghStringTo
                    .AllData(true)
                    .Where(s => s.IsValid)
                    .Select(ghs => ghs.CastTo<string>(out string id) ? id : null)
                    .ToList();
                // This should only be the case for tabs '' or ""
                var addressListEmptyTo = stringListInputsTo.Count == 1 && stringListInputsTo.All(s => string.IsNullOrEmpty(s));
                // Remove invalid addresses and duplicates
                var stringListInputsToUsed = stringListInputsTo.Where(s => EmailUtilities.EmailIsValid(s)).Distinct().ToList();
                // Send warning if something was removed
                if (!(addressListEmptyTo) && (ghStringTo.AllData(false).Count() != stringListInputsToUsed.Count))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some invalid \"To\" email addresses were skipped.");
                }
                // Check for max number
                if (stringListInputsToUsed.Count > MaxAddressCount)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"At most {MaxAddressCount} \"To\" email addresses can be specified, skipping the remaining ones.");
                    stringListInputsToUsed = stringListInputsToUsed.Take(MaxAddressCount).ToList();
                }
                // Save to data member
                _To = stringListInputsToUsed;
            }

            GH_Structure<GH_String> ghStringCc;
            if (DA.GetDataTree(_idx_inp_cc, out ghStringCc))
            {
                // Get all inputs as list of strings
                var stringListInputsCc = ghStringCc
                    .AllData(true)
                    .Where(s => s.IsValid)
                    .Select(ghs => ghs.CastTo<string>(out string id) ? id : null)
                    .ToList();
                // This should only be the case for tabs '' or ""
                var addressListEmptyCc = stringListInputsCc.Count == 1 && stringListInputsCc.All(s => string.IsNullOrEmpty(s));
                // Remove invalid addresses and duplicates
                var stringListInputsCcUsed = stringListInputsCc.Where(s => EmailUtilities.EmailIsValid(s)).Distinct().ToList();
                // Send warning if something was removed
                if (!(addressListEmptyCc) && (ghStringCc.AllData(false).Count() != stringListInputsCcUsed.Count))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some invalid \"CC\" email addresses were skipped.");
                }
                // Remove emails already specified in "To"
                var stringListInputsCcFiltered = stringListInputsCcUsed.Except(_To).ToList();
                // Send warning if something was removed
                if (stringListInputsCcFiltered.Count != stringListInputsCcUsed.Count)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some \"CC\" email addresses are already specified in the \"To\" list and will be skipped.");
                }
                // Check for max number
                if (stringListInputsCcFiltered.Count > MaxAddressCount)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"At most {MaxAddressCount} \"CC\" email addresses can be specified, skipping the remaining ones.");
                    stringListInputsCcFiltered = stringListInputsCcFiltered.Take(MaxAddressCount).ToList();
                }
                // Save to data member
                _Cc = stringListInputsCcFiltered;
            }

            GH_Structure<GH_String> ghStringBcc;
            if (DA.GetDataTree(_idx_inp_bcc, out ghStringBcc))
            {
                // Get all inputs as list of strings
                var stringListInputsBcc = ghStringBcc
                    .AllData(true)
                    .Where(s => s.IsValid)
                    .Select(ghs => ghs.CastTo<string>(out string id) ? id : null)
                    .ToList();
                // This should only be the case for tabs '' or ""
                var addressListEmptyBcc = stringListInputsBcc.Count == 1 && stringListInputsBcc.All(s => string.IsNullOrEmpty(s));
                // Remove invalid addresses and duplicates
                var stringListInputsBccUsed = ghStringBcc
                    .AllData(true)
                    .Where(s => s.IsValid)
                    .Select(ghs => ghs.CastTo<string>(out string id) ? id : null)
                    .Where(s => EmailUtilities.EmailIsValid(s))
                    .Distinct()
                    .ToList();
                // Send warning if something was removed
                if (!(addressListEmptyBcc) && (ghStringBcc.AllData(false).Count() != stringListInputsBccUsed.Count))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some invalid \"BCC\" email addresses were skipped.");
                }
                // Remove emails already specified in "To" or "CC"
                var stringListInputsBccFiltered = stringListInputsBccUsed.Except(_To).Except(_Cc).ToList();
                // Send warning if something was removed
                if (stringListInputsBccFiltered.Count != stringListInputsBccUsed.Count)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some \"BCC\" email addresses are already specified in the \"To\" or \"CC\" list and will be skipped.");
                }
                // Check for max number
                if (stringListInputsBccFiltered.Count > MaxAddressCount)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"At most {MaxAddressCount} \"BCC\" email addresses can be specified, skipping the remaining ones.");
                    stringListInputsBccFiltered = stringListInputsBccFiltered.Take(MaxAddressCount).ToList();
                }
                // Save to data member
                _Bcc = stringListInputsBccFiltered;
            }

            GH_Structure<GH_String> ghSubject;
            if (DA.GetDataTree(_idx_inp_subject, out ghSubject))
            {
                if (ghSubject.DataCount > 1)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input S (Subject) does not support multiple input items, the first value will be used.");
                }
                GH_String subject = ghSubject.FirstItem(true);
                if (subject == null || !subject.IsValid || subject.Value == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, $"Input S (Subject): A default email subject will be used.");
                }
                else
                {
                    Subject = subject.Value;
                }
            }

            GH_Structure<GH_String> ghBody;
            if (DA.GetDataTree(_idx_inp_body, out ghBody))
            {
                if (ghBody.DataCount > 1)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input B (Body) does not support multiple input items, the first value will be used.");
                }
                GH_String body = ghBody.FirstItem(true);
                if (body == null || !body.IsValid || body.Value == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, $"Input B (Body): A default email body will be used, showing parameter names and values used for the export.");
                }
                else
                {
                    Body = body.Value;
                }
            }

            GH_Structure<GH_Boolean> ghAttachExport;
            if (DA.GetDataTree(_idx_inp_attachExport, out ghAttachExport))
            {
                if (ghAttachExport.DataCount > 1)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input AE (Attach export) does not support multiple input items, the first value will be used.");
                }
                GH_Boolean attachExport = ghAttachExport.FirstItem(true);
                if (attachExport != null && attachExport.IsValid)
                {
                    AttachExport = attachExport.Value;
                }
            }

            GH_Structure<GH_Boolean> ghAttachParams;
            if (DA.GetDataTree(_idx_inp_attachParams, out ghAttachParams))
            {
                if (ghAttachParams.DataCount > 1)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input AJ (Attach JSON) does not support multiple input items, the first value will be used.");
                }
                GH_Boolean attachParams = ghAttachParams.FirstItem(true);
                if (attachParams != null && attachParams.IsValid)
                {
                    AttachParams = attachParams.Value;
                }
            }
        }

        #endregion

        #region BeforeSolveInstance

        /// <summary>
        /// Executed before SolveInstance
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            _To.Clear();
            _Cc.Clear();
            _Bcc.Clear();
            ReplyTo = null;
            Subject = null;
            Body = null;
            AttachExport = false;
            AttachParams = false;
        }

        #endregion

        #region Component identification

        /// <summary>
        /// The GUID of this component
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("E759B300-1A73-44E3-B98B-299570BA58A2"); } }

        /// <summary>
        /// Icon of this component
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ExportEmail_24;

        #endregion

        #region Properties

        /// <summary>
        /// The maximum number of accepted email addresses
        /// </summary>
        private const int MaxAddressCount = 10;

        /// <summary>
        /// Those email addresses will receive the mail.
        /// </summary>
        public List<string> To { get { return _To; } }
        private List<string> _To { get; set; } = new List<string>();

        /// <summary>
        /// Those email addresses will receive a copy of the mail.
        /// </summary>
        public List<string> Cc { get { return _Cc; } }
        private List<string> _Cc { get; set; } = new List<string>();

        /// <summary>
        /// Those email addresses will receive a blind copy of the mail.
        /// </summary>
        public List<string> Bcc { get { return _Bcc; } }
        private List<string> _Bcc { get; set; } = new List<string>();

        /// <summary>
        /// Reply to this email address.
        /// </summary>
        public string ReplyTo { get; private set; }

        /// <summary>
        /// The mail subject.
        /// </summary>
        public string Subject { get; private set; }

        /// <summary>
        /// The mail body.
        /// </summary>
        public string Body { get; private set; }

        /// <summary>
        /// Attach the export data to the outgoing mail.
        /// </summary>
        public bool AttachExport { get; private set; }

        /// <summary>
        /// Attach export parameters to the outgoing mail.
        /// </summary>
        public bool AttachParams { get; private set; }

        #endregion
    }
}

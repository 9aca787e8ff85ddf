/*
 * Adds email address, subject and body inputs to the shared export component and checks them each
 * time the component solves, reporting problems as runtime messages on the canvas. The base
 * SolveInstance runs first, so the data, options and name checks and the stored file name are
 * handled before the email inputs are read. Input indices are recorded at registration and reused
 * in SolveInstance to fetch the matching trees. The class is hidden from the component tabs, and
 * its fixed ComponentGuid identifies it in saved documents.
 */
using System;
using System.Linq;
using System.Net.Http;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Utilities;

namespace DalraDor
{
    /// <summary>
    /// This component allows the user to send an email from the public viewer that will contain the data exported.
    /// </summary>
    [Obsolete("Please use the latest version of the \"Email Export\" component.")]
    public class OBSOLETE_241213_ElviDexExportComponentEmail : ElviDexExportComponentBase
    {
        #region Member variables
        /// <summary>
        /// Indices of the three inputs added after the base inputs; because the base registers
        /// data, options and name at 0 to 2, these become 3, 4 and 5.
        /// </summary>
        private int _idx_inp_email;
        private int _idx_inp_subject;
        private int _idx_inp_text;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor. Initializes all required parameters.
        /// </summary>
        public OBSOLETE_241213_ElviDexExportComponentEmail()
          : base("Email Export",
                "EmailExport",
                "Let users export a file from the ElviDex viewer to an email address. " +
                "In contrast with the Download Export component, the data will not become available to the users of the ElviDex viewer.")
        { }

        /// <summary>
        /// Combining hidden and obscure keeps the component off the toolbar tabs.
        /// </summary>
        public override GH_Exposure Exposure => (GH_Exposure.hidden | GH_Exposure.obscure);

        #endregion

        #region Methods
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The base inputs must be registered first so their stored indices stay 0 to 2 and the
            // email inputs follow them.
            base.RegisterInputParams(pManager);

            this._idx_inp_email = pManager.AddTextParameter(@"Email", @"E", @"Email address where the exported file is sent.", GH_ParamAccess.list);
            this._idx_inp_subject = pManager.AddTextParameter(@"Subject", @"S", @"Subject of the email.", GH_ParamAccess.list);
            this._idx_inp_text = pManager.AddTextParameter(@"Body", @"B", @"Body of the email. Use the placeholder __PARAMS__ to include the parameter names and values used for the export.", GH_ParamAccess.list);
            // Only Body is optional, so its null-item branch below also covers an unconnected Body
            // input.
            pManager[this._idx_inp_text].Optional = true;
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">A wrapper structure used to access input data and store output data.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Execute base class method
            base.SolveInstance(DA);

            // Show warnings for some inputs (tooltips might not always be shown)

            GH_Structure<GH_String> email, subject, text;

            if (DA.GetDataTree(this._idx_inp_email, out email))
            {
                if(email.DataCount > 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input E (Email) does not support multiple input items, the first value will be used.");

                // get_FirstItem(true) skips null entries, so a null result means the tree held no
                // usable string at all.
                GH_String email_item = email.get_FirstItem(true);

                if (email_item == null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"A valid email address must be specified for input E (Email).");
                else
                {
                    // The address is trimmed so surrounding whitespace does not fail validation;
                    // an invalid address raises an Error, which marks the component as failed
                    // rather than merely warning.
                    var emailStr = email_item.ToString().Trim();
                    if (!SdForGhIocContainer.EmailUtilities.EmailIsValid(emailStr))
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"A valid email address must be specified for input E (Email).");
                }
            }
            if (DA.GetDataTree(this._idx_inp_subject, out subject))
            {
                if (subject.DataCount > 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input S (Subject) does not support multiple input items, the first value will be used.");

                GH_String subject_item = subject.get_FirstItem(true);

                // A missing subject only yields a Remark, not a Warning, so the component does not
                // turn orange.
                if (subject_item == null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, $"Input S (Subject): A default email subject will be used.");
            }
            if (DA.GetDataTree(this._idx_inp_text, out text))
            {
                if(text.DataCount > 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input B (Body) does not support multiple input items, the first value will be used.");

                GH_String text_item = text.get_FirstItem(true);

                if (text_item != null)
                {
                    // The placeholder check is case-sensitive, so a body containing __params__
                    // still triggers the remark.
                    if(!text_item.ToString().Contains("__PARAMS__"))
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, $"Input B (Body): Use placeholder __PARAMS__ to include the parameter names and values used for the export.");
                        // Returning here ends SolveInstance early, but the body check is the last
                        // step, so no later check is skipped.
                        return;
                    }
                }
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, $"Input B (Body): A default email body will be used, showing parameter names and values used for the export.");
            }
        }
        /// <summary>
        /// Unique identifier of this component.
        /// </summary>
        public override Guid ComponentGuid
        {
            // This value must stay constant, because Grasshopper uses it to match saved components
            // to this class.
            get { return new Guid("{87cd8cc6-7bc0-414f-b105-5bb9ee9506da}"); }
        }
        #endregion

        #region Properties and member variables
        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => DalraDor.Properties.Resources.ExportEmail_24;
        #endregion
    }
}

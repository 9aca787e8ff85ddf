/*
 * Outputs the value of a secret chosen by name from the component's right-click menu. The menu
 * lists the distinct names returned by ISecretInputService. The chosen name is saved into and
 * restored from the document through Write and Read. In SolveInstance, when RunningOnEC2 is true,
 * the output is SecretValue, which is set from outside through SetSecretValue. Otherwise the value
 * is fetched from the service by name. With no name set, the component shows a prompt and outputs
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper;
using ElviDex.Public.Model;
using DalraDor.ContextMenu;
using DalraDor.Service.Interfaces;

namespace DalraDor {
	public class ElviDexSecretInputComponent : GH_Component, ISdSecretInput {
		#region Members
		private ISecretInputService SecretInputService { get; }
		public string SecretName { get; private set; }
		#endregion

		#region Constructors
		/// <summary>
		/// Create a new plugin instance that is available on the canvas and the backend.
		/// </summary>
		public ElviDexSecretInputComponent()
			: base("Secret Input", "SecretInput", "Specify the name of a secret string you defined and securely stored on the ElviDex platform.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BInputs") {
			// Each instance resolves the service once from the container and uses it for lookups,
			// menu names and cache clearing.
			SecretInputService = SdForGhIocContainer.Container.Resolve<ISecretInputService>();
		}
		#endregion

		/// <summary>
		/// Allows to set the secret value after a specific cloud API has been queried (for DalraDorServer).
		/// </summary>
		public void SetSecretValue(string value)
		{
			// The solution expires only when the value changes; for example, setting "x" twice
			// expires it once. Passing false marks it stale without recomputing immediately.
			var expire = value != SecretValue;
			SecretValue = value;
			if (expire)
				ExpireSolution(false);
		} 
		
		/// <summary>
		/// Only SetSecretValue writes this, so it stays null until that call and is read only in
		/// the EC2 branch of SolveInstance.
		/// </summary>
		private string SecretValue { get; set; }

		#region Methods
		public override GH_Exposure Exposure => GH_Exposure.primary;

		protected override void RegisterInputParams(GH_InputParamManager pManager) {
			// Empty because we use a dropdown menu to set the secret
		}
		protected override void RegisterOutputParams(GH_OutputParamManager pManager) {
			pManager.AddTextParameter("Secret", "S", "The secret value you defined and securely stored on the ElviDex platform.", GH_ParamAccess.item);
		}
		protected override void SolveInstance(IGH_DataAccess DA) {
			// Both null and an empty name stop the solve, with a blank-level message asking the
			// user to right-click.
			if (string.IsNullOrEmpty(SecretName))
			{
				Message = "Right-click";
				AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, $"Please right-click and set the name of your secret.");
				return;
			}
			Message = "";

			// If the plugin is running on the server set the retrieved value
			if (SdForGhIocContainer.InstanceInfoAwsPublic.RunningOnEC2)
			{
				DA.SetData(0, SecretValue);
				return;
			}

			// Local runs fetch the secret by name through the service on every solve.
			var secret = SecretInputService.GetSecretValue(SecretName);
			DA.SetData(0, secret);
		}
		public override bool IsPreviewCapable { get => false; }

		public override bool Write(GH_IWriter writer) {
			// The name is saved under the key "SecretName", which Read uses to restore it.
			writer.SetString("SecretName", SecretName);
			return base.Write(writer);
		}
		public override bool Read(GH_IReader reader) {
			SecretName = reader.GetString("SecretName");
			return base.Read(reader);
		}
		#endregion

		#region Common
		protected override Bitmap Icon => Properties.Resources.secret_input;
		public override Guid ComponentGuid => GhParameterStaticComponentIds.ELVIDEX_SECRETINPUT_COMPONENT_ID;
		#endregion
		
		#region Menu

		public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
		{
			base.AppendAdditionalMenuItems(menu);

			// Get all secret names
			var secretNames = SecretInputService.GetAllSecretNames().Distinct().ToList();

			// The current name is preselected only if it is still among the listed names;
			// otherwise nothing is shown as selected.
			var val = secretNames.Contains(SecretName) ? new List<string>{SecretName} : new List<string>();

			if (secretNames.Count > 0)
			{
				menu.AddComboBoxSideMenu(
					"Secret name",secretNames,
					val,
					(selected, item) =>
					{
						// Deselecting clears the name, and selecting sets it. The solve is redone
						// only on a real change: choosing "a" while the name is already "a" does
						// nothing. ExpireSolution(true) recomputes at once.
						var expire = false;
						if (!selected)
						{
							expire = SecretName != null;
							SecretName = null;
						}
						else
						{
							expire = SecretName != item;
							SecretName = item;
						}
						
						if(expire)
							ExpireSolution(true);
					},
					"Select the name of the secret");
			}
			else
			{
				// When no names are available, the menu shows a link button in place of the combo
				// box.
				menu.AddUrlButton("Secret name", "https://www.vendor.example/app/settings/developers", "No secrets available. Click here to manage your secrets.");
			}
			
			// After ClearCache, the solution is recomputed so the output is fetched again through
			// the service.
			menu.AddButton("Clear cache", 
				(sender, e) =>
				{
					SecretInputService.ClearCache();
					ExpireSolution(true);
				}, 
				"Clear the cache used for API secrets while developing locally.", true);
		}

		#endregion
	}
}

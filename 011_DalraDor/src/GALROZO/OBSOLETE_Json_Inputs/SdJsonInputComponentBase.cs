using System;
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper;
using ElviDex.Newtonsoft.Json.Linq;
using GH_IO.Serialization;
using System.Windows.Forms;
using ElviDex.Public.Model;

namespace DalraDor {
	public abstract class SdJsonInputComponentBase<Tvalue> : GH_Component, ISdJsonInput
		where Tvalue : class, ISdJsonInputValue {
		#region Members
		private string defaultNickname;
		private JObject _Value;
		#endregion

		#region Constructors
		public SdJsonInputComponentBase(string name, string nickname, string description) : base(name, nickname, description, "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BInputs") {
			defaultNickname = nickname;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The default value that is rendered in the viewer when a session is created.
		/// </summary>
		public abstract JObject DefaultValue { get; }

		/// <summary>
		/// Change the default value of this input.
		/// The change will be visible in the viewer the next time a model is launched or an input value is updated.
		/// </summary>
		/// <param name="strval">New default value as a string, will be forwarded to the related SdJsonInputType member function.</param>
		/// <param name="force">If true, send the data to the viewer even if the default value has not changed.</param>
		/// <param name="expire">If true, this input will be expired for the next solution.</param>
		public abstract bool SetDefaultValue(string strval, bool force, bool expire);

		/// <summary>
		/// The value to be sent to the viewer.
		/// </summary>
		public JObject Value
		{
			get => _Value;
			set
			{
				try
				{
					// Expire the solution so grasshopper can apply the new value
					ExpireSolution(false);
				}
				catch { }
				_Value = value;

				try
				{
					ParsedValue = value == null ? default : value.ToObject<Tvalue>();
					ParsedValue?.Validate();
				}
				catch (Exception e)
				{
					// Reset the properties to be null
					_Value = null;
					ParsedValue = default;

					throw new ArgumentOutOfRangeException($"Could not convert value \"{value}\" to type {typeof(Tvalue)}", e);
				}
			}
		}

		protected Tvalue ParsedValue { get; private set; }

		/// <summary>
		/// The settings that will be sent to the viewer.
		/// </summary>
		public abstract JObject Settings { get; }

		/// <summary>
		/// The type of this input.
		/// </summary>
		public abstract SdJsonInputTypeEnum Type { get; }
		#endregion

		#region Methods
		protected override void RegisterInputParams(GH_InputParamManager pManager) {
		}
		protected override void RegisterOutputParams(GH_OutputParamManager pManager) {
			// Empty because no data needs to be output to the DataFlow.
		}
		protected override void SolveInstance(IGH_DataAccess DA) {
			// Set an instruction after component is placed to the canvas.
			if (NickName == defaultNickname)
			{
				Message = "Change my name!";
				AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, $"Please change the nickname of this component according to your liking, it will appear in ElviDex's viewer.");
				return;
			}
			Message = "";
		}
		public override bool IsPreviewCapable { get => false; }

		public override bool Write(GH_IWriter writer) {
			return base.Write(writer);
		}
		public override bool Read(GH_IReader reader) {
			return base.Read(reader);
		}
		public override void AppendAdditionalMenuItems(ToolStripDropDown main_menu) {
			base.AppendAdditionalMenuItems(main_menu);
		}
		#endregion
	}
}

using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Drawing;


namespace DalraDor.Utilities
{
	public class SplitMeshComponent : GH_Component
	{
		#region Input Parameters
		/// <summary>
		/// Get index of mesh parameter
		/// </summary>
		private int _idxInpMesh = -1;

		/// <summary>
		/// Get index of maximum faces per mesh parameter
		/// </summary>
		private int _idxFaceCount = -1;
		#endregion

		#region Output Parameters

		/// <summary>
		/// Get index of list of generated meshes parameter
		/// </summary>
		private int _idxOutMesh = -1;
		#endregion

		#region Constructor
		public SplitMeshComponent()
			: base(
				"Split Mesh",
				"MeshSplit",
				"Split big meshes into lists of smaller meshes with less than 65536 vertices.",
				"ElviDex",
				"Utilities")
		{
		}
		#endregion

		#region Registration
		/// <summary>
		/// Registers all the input parameters for this component.
		/// </summary>
		/// <param name="pManager"></param>
		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			this._idxInpMesh = pManager.AddMeshParameter("Mesh", "M", "Mesh to split", GH_ParamAccess.item);
			this._idxFaceCount = pManager.AddIntegerParameter("Faces", "F", "Maximum number of faces of resulting meshes.", GH_ParamAccess.item, 16384); pManager[this._idxFaceCount].Optional = true;
		}

		/// <summary>
		/// Registers all the output parameters for this component.
		/// </summary>
		/// <param name="pManager"></param>
		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			this._idxOutMesh = pManager.AddMeshParameter("Mesh", "M", "List of smaller meshes", GH_ParamAccess.list);
		}
		#endregion

		#region Solve instance

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			Mesh mesh = null;
			int face_count = 16384;
			DA.GetData(this._idxInpMesh, ref mesh);
			DA.GetData(this._idxFaceCount, ref face_count);

			if (mesh == null)
			{
				AddRuntimeMessage(
					GH_RuntimeMessageLevel.Error,
					"Invalid mesh input");
				return;
			}
			var meshes = SdForGhIocContainer.MeshReducer.SplitToMaxFaceCount(mesh, face_count);
			DA.SetDataList(this._idxOutMesh, meshes);
		}

		#endregion

		/// <summary>
		/// Defines component icon
		/// </summary>
		protected override Bitmap Icon => Properties.Resources.split_mesh;

		/// <summary>
		/// Defines component guid
		/// </summary>
		public override Guid ComponentGuid => new Guid("cca95ec3-e8e1-4079-9156-5ba314f49402");
	}
}

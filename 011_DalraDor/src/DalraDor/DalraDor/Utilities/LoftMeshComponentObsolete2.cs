/*
 * Builds a quad mesh lofted through an ordered list of polylines with equal vertex counts, as a
 * hidden, obsolete Grasshopper component. Texture coordinates are optional and can be scaled.
 * SolveInstance converts and checks the input curves, reads the UV flag, the isometric flag and
 * the UV size, then calls LoftMesh. LoftMesh adds one row of vertices per polyline and quads
 * between neighbouring rows. It can add texture coordinates from row and column arc lengths,
 * scaled by average lengths and the size. It then converts the vertices to single precision and
 * culls unused vertices and degenerate faces.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DalraDor.Utilities
{
	[Obsolete("Please use the updated Loft Mesh component.")]
	public class LoftMeshComponentObsolete2 : GH_Component
	{
		#region Input Parameters
		/// <summary>
		/// Get index of polylines parameter
		/// </summary>
		private int _idxPolylines = -1;

		/// <summary>
		/// Get index of create UV parameter
		/// </summary>
		private int _idxUV = -1;

		/// <summary>
		/// Get index of isometric UV parameter
		/// </summary>
		private int _idxUVType = -1;

		/// <summary>
		/// Get index of UV size parameter
		/// </summary>
		private int _idxUVSize = -1;
		#endregion

		#region Output Parameters

		/// <summary>
		/// Get index of list of lofted meshes
		/// </summary>
		private int _idxOutMesh = -1;
		#endregion

		#region Constructor
		public LoftMeshComponentObsolete2()
			: base(
				  "Loft Mesh",
				  "LoftMesh",
				  "Create a lofted mesh through a set of polylines.",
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
			this._idxPolylines = pManager.AddCurveParameter("Polylines", "P", "A set of polyline curves used to create a mesh loft.", GH_ParamAccess.list);
			this._idxUV = pManager.AddBooleanParameter("Compute UV", "UV", "Compute texture coordinates and store them in the resulting mesh.", GH_ParamAccess.item, false);
			pManager[this._idxUV].Optional = true;
			this._idxUVType = pManager.AddBooleanParameter("Isometric UV", "I", "Try to map the texture coordinates according to the cross and transversal lengths of the mesh. When disabled, a unit [0,1]x[0,1] domain will be used.", GH_ParamAccess.item, false);
			pManager[this._idxUV].Optional = true;
			// LoftMesh divides its scale factors by this size, so a larger size gives smaller
			// texture coordinates.
			this._idxUVSize = pManager.AddNumberParameter("UV Size", "S", "Size of the UV space.", GH_ParamAccess.item, 1.0);
			pManager[this._idxUV].Optional = true;
		}

		/// <summary>
		/// Registers all the output parameters for this component.
		/// </summary>
		/// <param name="pManager"></param>
		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			this._idxOutMesh = pManager.AddMeshParameter("Mesh", "M", "Lofted mesh.", GH_ParamAccess.list);
		}
		#endregion

		#region Solve instance

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			List<Curve> curves = new List<Curve>();
			List<Polyline> polylines = new List<Polyline>();

			// Get input
			DA.GetDataList(this._idxPolylines, curves);
			foreach (Curve curve in curves)
			{
				// One curve that is not a polyline stops the solve with an error and no output.
				if (curve.TryGetPolyline(out var polyline))
				{
					polylines.Add(polyline);
				}
				else
				{
					AddRuntimeMessage(
									  GH_RuntimeMessageLevel.Error,
									  $"Some input curves are not polylines."
									 );
					return;
				}
			}
			// An empty list passes this check with a count of 0 and only raises the warning below,
			// so an empty mesh is still output.
			int vertex_count = polylines.Any() ? polylines.First().Count : 0;
			if (!polylines.All(x => x.Count == vertex_count))
			{
				AddRuntimeMessage(
								  GH_RuntimeMessageLevel.Error,
								  $"All polylines should have the same number of segments."
								 );
				return;
			}
			if (!polylines.Any())
			{
				AddRuntimeMessage(
								  GH_RuntimeMessageLevel.Warning,
								  $"No polylines found or cast to polyline failed!"
								 );
			}
			bool ComputeUV = false;
			DA.GetData(this._idxUV, ref ComputeUV);

			bool Isometric = false;
			DA.GetData(this._idxUVType, ref Isometric);

			double SizeUV = 1.0;
			DA.GetData(this._idxUVSize, ref SizeUV);

			// Set output
			DA.SetData(this._idxOutMesh, LoftMesh(polylines, ComputeUV, Isometric, SizeUV));
		}

		#endregion

		private Mesh LoftMesh(List<Polyline> polylines, bool computeUV, bool isometric, double sizeUV)
		{
			Mesh originalMesh = new Mesh();
			if (polylines.Count == 0) return originalMesh;
			int lenCrosscurve = polylines[0].Count;
			// lenCrosscurve is the number of vertices per polyline, while lenCrossCurves is the
			// number of polylines; the two names differ only by case.
			var lenCrossCurves = polylines.Count;

			var totalTransversalLength = new double[lenCrosscurve];
			double totalCrossLength = 0.0; double maxTotalTransversalLength = 0.0;
			double maxTotalCrossLength = 0.0;
			double normalizeCross = 0.0;
			double normalizeTransversal = 0.0;

			// Loop through the crosscurves
			if (computeUV)
			{
				// For each column j, this sums the distances between consecutive polylines at
				// vertex j to get the column length, and tracks the longest column for isometric
				// V.
				for (var j = 0; j < lenCrosscurve; j++)
				{
					double tc = 0;
					for (var i = 1; i < lenCrossCurves; i++)
					{
						Polyline p1 = polylines[i];
						Polyline p0 = polylines[i - 1];
						var pt1 = p1[j];
						var pt0 = p0[j];
						var dist = (pt1 - pt0).Length;
						tc += dist;
					}
					totalTransversalLength[j] = tc;
					totalCrossLength += tc;
					maxTotalTransversalLength = totalTransversalLength[j] > maxTotalTransversalLength ? totalTransversalLength[j] : maxTotalTransversalLength;
				}

				// normalizeTransversal is the average polyline length divided by sizeUV, and
				// normalizeCross is the average column length divided by sizeUV. Polylines of
				// length 4 and 6 with sizeUV 1 give normalizeTransversal = 10 / (2 * 1) = 5.
				// maxTotalCrossLength holds the longest polyline length.
				var totalIsoLength = polylines.Sum(pl => pl.Length);
				maxTotalCrossLength = polylines.Max(pl => pl.Length);
				normalizeCross = totalCrossLength / (lenCrosscurve * sizeUV);
				normalizeTransversal = totalIsoLength / (lenCrossCurves * sizeUV);
			}

			for (var i = 0; i < polylines.Count; i++)
			{
				Polyline poly = polylines[i];

				//Coordinates for the current polyline
				var transversalAccumulated = 0.0;
				var transversalLength = new double[lenCrosscurve];
				transversalLength[0] = transversalAccumulated;

				// When computeUV is false, transversalLength stays all zero.
				for (var j = 1; j < lenCrosscurve; j++)
				{
					Point3d pt1 = poly[j];
					Point3d pt0 = poly[j - 1];

					if (computeUV)
					{
						transversalAccumulated += (pt1 - pt0).Length;

						// Isometric U divides the arc length by the longest polyline; otherwise it
						// divides by this polyline's length, giving 0 to 1. Either value is later
						// multiplied by normalizeTransversal, so a vertex halfway along a row with
						// normalizeTransversal 5 gets U 2.5 in non-isometric mode.
						if (isometric)
						{
							transversalLength[j] = transversalAccumulated / maxTotalCrossLength;
						}
						else
						{
							transversalLength[j] = transversalAccumulated / poly.Length;
						}
					}
				}

				//Indices for current polyline segment
				int poly0, poly1;

				//Index offset for crossing lines
				poly0 = i * lenCrosscurve;
				// Vertices go in row by row, so row i, column j has index i*lenCrosscurve + j;
				// poly1 is the first index of the next row.
				poly1 = (i + 1) * lenCrosscurve;

				//Vertices and faces for polygon construction
				for (var j = 0; j < lenCrosscurve; j++)
				{
					//Get the accumulated crossing distance
					var crossAccumulated = 0.0;
					// Distance along column j from the first polyline to this one, recomputed for
					// each vertex and summed only when UV is computed.
					for (int k = 1; k <= i; k++)
					{
						Polyline p1 = polylines[k];
						Polyline p0 = polylines[k - 1];

						Point3d pt1 = p1[j];
						Point3d pt0 = p0[j];

						if (computeUV)
						{
							crossAccumulated += (pt1 - pt0).Length;
						}
					}

					//Add new point
					originalMesh.Vertices.Add(polylines[i][j]);
					if (computeUV)
					{
						// V is the column distance so far over the longest column (isometric) or
						// over this column's own length, then multiplied by normalizeCross.
						if (isometric)
						{
							originalMesh.TextureCoordinates.Add(transversalLength[j] * normalizeTransversal, crossAccumulated * normalizeCross / maxTotalTransversalLength);
						}
						else
						{
							originalMesh.TextureCoordinates.Add(transversalLength[j] * normalizeTransversal, crossAccumulated * normalizeCross / totalTransversalLength[j]);
						}
					}
					//Add new face
					if (j > 0 && i < polylines.Count - 1)
					{
						// The quad uses columns j-1 and j of this row and the next. The next row's
						// vertices are added on the next outer pass, and the last row makes no
						// faces, so the indices end up valid; with 4 vertices per row, i=0 and j=1
						// give (4, 5, 1, 0).
						var id0 = poly1 + j - 1;
						var id1 = poly1 + j;
						var id2 = poly0 + j;
						var id3 = poly0 + j - 1;
						originalMesh.Faces.AddFace(id0, id1, id2, id3);
					}
				}
			}

			// Set to single precision vertices
			originalMesh.Vertices.UseDoublePrecisionVertices = false;
			// This removes every vertex not used by a face. A single polyline produces no faces,
			// so none of its vertices remain.
			originalMesh.Vertices.CullUnused();

			// Mesh clean-up
			originalMesh.Faces.CullDegenerateFaces();
			originalMesh.RebuildNormals();
			return originalMesh;
		}

		/// <summary>
		/// This component is hidden.
		/// </summary>
		public override GH_Exposure Exposure => GH_Exposure.hidden;

		/// <summary>
		/// Defines component icon
		/// </summary>
		protected override Bitmap Icon => Properties.Resources.LoftMesh_24;

		/// <summary>
		/// Defines component guid
		/// </summary>
		public override Guid ComponentGuid => new Guid("A9734750-3B65-430A-BC2A-DD43BAAA1354");
	}
}

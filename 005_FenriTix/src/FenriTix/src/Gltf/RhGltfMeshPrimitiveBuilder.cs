using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.Gltf;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;

namespace ElviDex.Public.Rhino.Gltf
{
	/// <summary>
	/// glTF mesh primitive (<see cref="IGltfV1MeshPrimitive"/>) builder for
	/// Rhino <see cref="Mesh"/> and Rhino <see cref="Polyline"/> geometry.
	/// 
	/// @see https://registry.khronos.org/glTF/specs/1.0/glTF-1.0.html#mesh-primitive
	/// </summary>
	public class RhGltfMeshPrimitiveBuilder : IRhGltfMeshPrimitiveBuilder
	{
		/// <summary>
		/// This builder is not designed for threaded access.
		/// Its use within one control flow is recommended.
		/// </summary>
		/// <param name="componentFactory"></param>
		/// <param name="attributeAccessorBuilder"></param>
		public RhGltfMeshPrimitiveBuilder(IGltfV1ComponentFactory componentFactory, IRhGltfAttributeAccessorBuilder attributeAccessorBuilder, IGltfV1Buffer buffer = null)
		{
			ComponentFactory = componentFactory;
			AttributeAccessorBuilder = attributeAccessorBuilder;
			Buffer = buffer;
		}

		#region Fields

		/// <summary>
		/// Glb buffers are constrained to using unsigned 16-bit integers
		/// as indices. Hence, at most 65,535 vertices can be indexed
		/// in a single buffer.
		/// </summary>
		public static readonly int MAX_VERTEX_COUNT = (int)UInt16.MaxValue;

		#endregion

		#region Public Properties

		/// <summary>
		/// Factory used to create glTF components
		/// </summary>
		private IGltfV1ComponentFactory ComponentFactory { get; set; }

		/// <summary>
		/// Builder object used to write attributes to the binary data buffer
		/// </summary>
		private IRhGltfAttributeAccessorBuilder AttributeAccessorBuilder { get; set; }

		/// <summary>
		/// The buffer being extended by attributes, accessors, and mesh primitives
		/// </summary>
		public IGltfV1Buffer Buffer { get ; set; }

		#endregion

		#region Private Methods

		/// <summary>
		/// Groups the sequence of polylines in strips of up to <see cref="MAX_VERTEX_COUNT"/>
		/// vertices. This construct allows for the creation of mesh primitives that do not
		/// have to duplicate edges like connectivity based indexing would require.
		/// </summary>
		/// <param name="polylines">Sequence of polylines and their materials</param>
		/// <exception cref="System.ArgumentOutOfRangeException">If any polyline has more than <see cref="MAX_VERTEX_COUNT"/> vertices</exception>
		/// <returns>Sequence of sequences of polyline-material tuples</returns>
		private IEnumerable<IEnumerable<Tuple<Polyline, IGltfV1Material>>> GroupPolylines(IEnumerable<Tuple<Polyline, IGltfV1Material>> polylines)
		{
			int nVertices = 0;
			List<Tuple<Polyline, IGltfV1Material>> group = new();

			foreach (Tuple<Polyline, IGltfV1Material> pair in polylines)
			{
				Polyline polyline = pair.Item1;
				int nPoints = polyline.Count;

				if (nPoints > MAX_VERTEX_COUNT)
				{
					throw new ArgumentOutOfRangeException($"Polyline vertex count exceeds maximum: {nPoints} >= {MAX_VERTEX_COUNT}");
				}

				if (nVertices + nPoints > MAX_VERTEX_COUNT)
				{
					yield return group;
					group = new();
					nVertices = 0;
				}

				group.Add(pair);
				nVertices += nPoints;
			}

			if (group.Count > 0)
			{
				yield return group;
			}
		}

		/// <summary>
		/// A line collection mesh primitive consisting of lines between each two
		/// points along a polyline will exhibit path duplication at all vertices
		/// except for the start and end vertex.
		/// 
		/// If multiple polylines are to be represented, every point of all polylines
		/// is stored in a single set of vertex attributes. To map polylines to unique
		/// paths with shared vertices, each polyline is instead represented by a unique
		/// sequence of indices.
		/// </summary>
		/// <param name="polylineMaterialTuples">Sequence of polylines and their materials</param>
		/// <returns>Line collection mesh primtive based on given Rhino polylines</returns>
		private IEnumerable<IGltfV1MeshPrimitive> CreatePolylinePrimitivesSharingVertices(IEnumerable<Tuple<Polyline, IGltfV1Material>> polylineMaterialTuples)
		{
			if (Buffer is null)
			{
				Buffer = ComponentFactory.GltfV1Buffer();
			}
			AttributeAccessorBuilder.Buffer = Buffer;

			// We only need the polylines
			IEnumerable<Polyline> polylines = polylineMaterialTuples.Select(t => t.Item1);

			// A single set of polyline vertices
			IGltfV1AttributeAccessor positionAttribute = AttributeAccessorBuilder.CreatePositionAttributeAccessor(polylines);

			// One index buffer accessor for each polyline with increasing attribute indices
			IEnumerable<IGltfV1AttributeAccessor> polylineIndex = AttributeAccessorBuilder.CreateIndexAttributeAccessor(polylines);

			// Create a mesh primitive for each polyline and its material
			IEnumerator<Tuple<Polyline, IGltfV1Material>> polylineMaterialTuplesEnumerator = polylineMaterialTuples.GetEnumerator();
			polylineMaterialTuplesEnumerator.MoveNext();
			foreach (IGltfV1AttributeAccessor index in polylineIndex)
			{
				IGltfV1Material polylineMaterial = polylineMaterialTuplesEnumerator.Current.Item2;
				polylineMaterialTuplesEnumerator.MoveNext();

				IGltfV1MeshPrimitive primitive = ComponentFactory.GltfV1MeshPrimitive(polylineMaterial, index,
					new List<IGltfV1AttributeAccessor>() { positionAttribute }, GltfMeshPrimitiveMode.LINES
				);

				yield return primitive;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Create glTF mesh primitives (<see cref="IGltfV1MeshPrimitive"/>) representing
		/// lines connecting each point of the polylines. Vertices are shared
		/// by all polylines of a group.
		/// </summary>
		/// <param name="polylineMaterialTuples">Sequence of polylines and their materials</param>
		/// <exception cref="System.ArgumentOutOfRangeException">If any polyline has more than <see cref="MAX_VERTEX_COUNT"/> vertices</exception>
		/// <returns>Sequence of glTF (1.0) mesh primitives</returns>
		public IEnumerable<IGltfV1MeshPrimitive> CreateLinePrimitives(IEnumerable<Tuple<Polyline, IGltfV1Material>> polylineMaterialTuples)
		{
			IEnumerable<IEnumerable<Tuple<Polyline, IGltfV1Material>>> groups = GroupPolylines(polylineMaterialTuples);

			List<IGltfV1MeshPrimitive> primitives = new();
			foreach(IEnumerable<Tuple<Polyline, IGltfV1Material>> tuples in groups)
			{
				IEnumerable<IGltfV1MeshPrimitive> linePrimitives = CreatePolylinePrimitivesSharingVertices(tuples);
				primitives.AddRange(linePrimitives);
			}
			return primitives;
		}

		/// <summary>
		/// Create a single glTF mesh primitive (<see cref="IGltfV1MeshPrimitive"/>) based on the specified
		/// Rhino mesh <see cref="Mesh"/> and optional Gltf material <see cref="IGltfV1Material"/>.
		///
		/// Rhino meshes are often constructed from polygons with more than three vertices, hence the mesh primitive
		/// mode <see cref="GltfMeshPrimitiveMode.TRIANGLES"/> cannot be guaranteed. The indices of each triangle primitive
		/// must follow a sufficient winding order (e.g. counter-clockwise).
		/// 
		/// @see https://registry.khronos.org/glTF/specs/1.0/glTF-1.0.html#meshes
		/// @see https://www.khronos.org/opengl/wiki/Face_Culling
		/// </summary>
		/// <param name="mesh">Mesh geometry to represent as a glTF mesh primitive</param>
		/// <param name="material">Material appearance for the mesh primitive; may be null</param>
		/// <param name="options">Options for the mesh primitive; may be null</param>
		/// <returns>glTF (1.0) mesh primitive, or null if the indices or positions could not be created</returns>
		public IGltfV1MeshPrimitive CreateMeshPrimitive(Mesh mesh, IGltfV1Material material, IGltfBuilderOptions options)
		{
			if(Buffer is null)
			{
				Buffer = ComponentFactory.GltfV1Buffer();
			}
			AttributeAccessorBuilder.Buffer = Buffer;
			IGltfV1AttributeAccessor indexAccessor = AttributeAccessorBuilder.CreateAttributeAccessor(mesh, GltfAccessorAttributeType.INDICES, options);
			if (indexAccessor is null)
			{
				return null;
			}

			List<IGltfV1AttributeAccessor> attributes = new();

			IGltfV1AttributeAccessor position = AttributeAccessorBuilder.CreateAttributeAccessor(mesh, GltfAccessorAttributeType.POSITION, options);
			if (position is null)
			{
				return null;
			}
			attributes.Add(position);
			
			if(material is null || !material.Material.FlatShading)
			{
				IGltfV1AttributeAccessor normal = AttributeAccessorBuilder.CreateAttributeAccessor(mesh, GltfAccessorAttributeType.NORMAL, options);
				if(normal is not null)
				{
					attributes.Add(normal);
				}
			}

			IGltfV1AttributeAccessor vertexColor = AttributeAccessorBuilder.CreateAttributeAccessor(mesh, GltfAccessorAttributeType.COLOR, options);
			if (vertexColor is not null)
			{
				attributes.Add(vertexColor);
			}

			IGltfV1AttributeAccessor texCoord = AttributeAccessorBuilder.CreateAttributeAccessor(mesh, GltfAccessorAttributeType.TEXCOORD_0, options);
			if (texCoord is not null)
			{
				attributes.Add(texCoord);
			}

			return ComponentFactory.GltfV1MeshPrimitive(material, indexAccessor, attributes);
		}

		#endregion

		#region Points

		/// <summary>
		/// Groups the sequence of points in strips of up to <see cref="MAX_VERTEX_COUNT"/>
		/// items. 
		/// </summary>
		/// <param name="points">Sequence of point and material tuples</param>
		/// <returns>Sequence of sequence of point and material tuples</returns>
		private IEnumerable<IEnumerable<Tuple<Point3d, IGltfV1Material>>> GroupPoints(IEnumerable<Tuple<Point3d, IGltfV1Material>> points)
		{
			List<Tuple<Point3d, IGltfV1Material>> group = new();
			int count = 0;

			foreach (Tuple<Point3d, IGltfV1Material> point in points)
			{
				if (count >= MAX_VERTEX_COUNT)
				{
					yield return group;
					group = new();
					count = 0;
				}

				group.Add(point);
				count++;
			}

			if (group.Count > 0)
			{
				yield return group;
			}
		}

		/// <summary>
		/// A collection of points as a point primitive.
		/// </summary>
		/// <param name="pointMaterialTuples">Sequence of point and material tuples to share vertex attributes</param>
		/// <returns>Point collection mesh primtive based on given Rhino points</returns>
		private IEnumerable<IGltfV1MeshPrimitive> CreatePointCollectionSharingVertices(IEnumerable<Tuple<Point3d, IGltfV1Material>> pointMaterialTuples)
		{
			// We only need the points
			IEnumerable<Point3d> points = pointMaterialTuples.Select(p => p.Item1);

			// A single set of points
			IGltfV1AttributeAccessor positionAttribute = AttributeAccessorBuilder.CreateAttributeAccessor(points, GltfAccessorAttributeType.POSITION).ElementAt(0);

			// Indexing by point
			IEnumerable<IGltfV1AttributeAccessor> indices = AttributeAccessorBuilder.CreateAttributeAccessor(points, GltfAccessorAttributeType.INDICES);

			IEnumerator<Tuple<Point3d, IGltfV1Material>> materialEnumerator = pointMaterialTuples.GetEnumerator();
			materialEnumerator.MoveNext();
			foreach (IGltfV1AttributeAccessor index in indices)
			{
				IGltfV1Material material = materialEnumerator.Current.Item2;
				materialEnumerator.MoveNext();

				IGltfV1MeshPrimitive primitive = ComponentFactory.GltfV1MeshPrimitive(material, index,
					new List<IGltfV1AttributeAccessor>() { positionAttribute }, GltfMeshPrimitiveMode.POINTS
				);

				yield return primitive;
			}
		}

		/// <summary>
		/// Create glTF mesh primitives (<see cref="IGltfV1MeshPrimitive"/>) representing
		/// a collection of points. 
		/// </summary>
		/// <param name="pointMaterialTuples">Sequence of points and their materials</param>
		/// <returns>Sequence of glTF (1.0) mesh primitives</returns>
		public IEnumerable<IGltfV1MeshPrimitive> CreatePointPrimitives(IEnumerable<Tuple<Point3d, IGltfV1Material>> pointMaterialTuples)
		{
			if (Buffer is null)
			{
				Buffer = ComponentFactory.GltfV1Buffer();
			}
			AttributeAccessorBuilder.Buffer = Buffer;

			IEnumerable<IEnumerable<Tuple<Point3d, IGltfV1Material>>> groups = GroupPoints(pointMaterialTuples);

			List<IGltfV1MeshPrimitive> primitives = new();
			foreach (IEnumerable<Tuple<Point3d, IGltfV1Material>> tuples in groups)
			{
				IEnumerable<IGltfV1MeshPrimitive> pointPrimitives = CreatePointCollectionSharingVertices(tuples);
				primitives.AddRange(pointPrimitives);
			}
			return primitives;
		}

		#endregion

	}
}

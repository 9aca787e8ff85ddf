/*
 * Turns an uploaded DXF or Wavefront OBJ stream into Grasshopper geometry. HandleDataStream picks
 * a branch by matching the content type against the alternative type lists for each format. A DXF
 * is buffered into memory, loaded with netDxf and converted entity by entity into geometry plus a
 * parallel list of colours. An OBJ is decoded to text, split into named meshes and wrapped as
 * hyper goo. Every SetData call relies on the output indices stored in RegisterOutputParams, and
 * any exception becomes a runtime error with the outputs cleared.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using netDxf;
using netDxf.Entities;

using NetDxfExtensions;

using Rhino.Geometry;

using ElviDex.Public.Grasshopper.Components;
using ElviDex.Public.Grasshopper.Parameters;

using DalraDor.Properties;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace DalraDor
{
  public class ElviDexGeometryInputComponent : ElviDexFileInputComponentBase
  {
    /// <summary>
    /// Output slot indices returned by the parameter manager, set in RegisterOutputParams and used
    /// by every SetData call below.
    /// </summary>
    protected int _idx_out_geometry;
    protected int _idx_out_material;

    public ElviDexGeometryInputComponent()
      : base("Import Geometry", "ImportGeo", "Let users upload a geometry file from the ElviDex viewer (Rhino 6 and 7).",
          new List<string> { "application/dxf", "application/wavefront-obj" })
    { }

    public override GH_Exposure Exposure
    {
      get
      {
        // Hidden exposure keeps the component out of the Grasshopper toolbar panels.
        return GH_Exposure.hidden;
      }
    }

    public override bool IsPreviewCapable
    {
      get
      {
        return true;
      }
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      base.RegisterInputParams(pManager);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      // Both outputs use list access; for DXF input the material list holds one colour per
      // geometry item at the same index.
      _idx_out_geometry = pManager.AddGenericParameter("Object", "O", "The imported object.", GH_ParamAccess.list);
      _idx_out_material = pManager.AddGenericParameter("Material", "M", "The imported material definition. Not implemented yet.", GH_ParamAccess.list);
      RegisterFilenameOutput = true;
      // Runs after the component's own outputs are added, so geometry and material take the first
      // slots and any outputs the base adds follow them.
      base.RegisterOutputParams(pManager);
    }

    /// <inheritdoc/>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      base.SolveInstance(DA);
    }

    /// <summary>
    /// Sets the output data in case of an error.
    /// </summary>
    /// <param name="DA"></param>
    private void SetDataError(IGH_DataAccess DA)
    {
      DA.SetData(_idx_out_geometry, null);
      DA.SetData(_idx_out_material, null);
      DA.SetData(IdxFilenameOutput, null);
    }

    /// <inheritdoc/>
    protected override void HandleDataStream(IGH_DataAccess DA, Stream stream, string content_type, string filename = null)
    {
      // A missing stream or content type clears the outputs and stops without a runtime message.
      if (DA == null || stream == null || content_type == null)
      {
        SetDataError(DA);
        return;
      }

      try
      {

        // A content type matching neither the DXF nor the OBJ list falls through both branches,
        // setting no outputs and adding no message.
        if (SdForGhIocContainer.AssetUtilities.AlternativeContentTypes("application/dxf", true).Contains(content_type))
        {
          // copy stream to memory stream and read from starting position
          DxfDocument doc = null;
          // The incoming stream is copied into memory in 1024-byte chunks, then the memory stream
          // is rewound so netDxf reads the file from position zero.
          using (MemoryStream ms = new MemoryStream())
          {
            byte[] buffer = new byte[1024];
            int count = stream.Read(buffer, 0, buffer.Length);
            while (count > 0)
            {
              ms.Write(buffer, 0, count);
              count = stream.Read(buffer, 0, buffer.Length);
            }
            stream.Close();
            ms.Seek(0, SeekOrigin.Begin);

            doc = DxfDocument.Load(ms);
            if (doc == null)
              throw new Exception("Loading of Dxf document failed.");
          }

          // Each entity adds exactly one item to each list, so index i refers to the same entity
          // in both, in the order points, lines, polylines, lightweight polylines, arcs, circles,
          // splines, meshes, polyface meshes, then 3D faces.
          var geom_out = new List<Grasshopper.Kernel.Types.IGH_GeometricGoo>();
          var mat_out = new List<Grasshopper.Kernel.Types.GH_Colour>();

          foreach (var p in doc.Points)
          {
            geom_out.Add(p.Position.ToGhPoint());
            mat_out.Add(p.ToGhColour());
          }

          foreach (var l in doc.Lines)
          {
            geom_out.Add(l.ToGhCurve());
            mat_out.Add(l.ToGhColour());
          }

          foreach (var pl in doc.Polylines)
          {
            geom_out.Add(pl.ToGhCurve());
            mat_out.Add(pl.ToGhColour());
          }

          foreach (var pl in doc.LwPolylines)
          {
            geom_out.Add(pl.ToGhCurve());
            mat_out.Add(pl.ToGhColour());
          }

          foreach (var arc in doc.Arcs)
          {
            geom_out.Add(arc.ToGhArc());
            mat_out.Add(arc.ToGhColour());
          }

          foreach (var circle in doc.Circles)
          {
            geom_out.Add(circle.ToGhCurve());
            mat_out.Add(circle.ToGhColour());
          }

          foreach (var spline in doc.Splines)
          {
            geom_out.Add(spline.ToGhCurve());
            mat_out.Add(spline.ToGhColour());
          }

          foreach (var mesh in doc.Meshes)
          {
            geom_out.Add(mesh.ToGhMesh());
            mat_out.Add(mesh.ToGhColour());
          }

          foreach (var mesh in doc.PolyfaceMeshes)
          {
            geom_out.Add(mesh.ToGhMesh());
            mat_out.Add(mesh.ToGhColour());
          }

          foreach (var mesh in doc.Faces3d)
          {
            geom_out.Add(mesh.ToGhMesh());
            mat_out.Add(mesh.ToGhColour());
          }

          DA.SetDataList(_idx_out_geometry, geom_out);
          DA.SetDataList(_idx_out_material, mat_out);
          // The file name is passed through unchanged on success.
          DA.SetData(IdxFilenameOutput, filename);
        }
        else if (SdForGhIocContainer.AssetUtilities.AlternativeContentTypes("application/wavefront-obj", true).Contains(content_type))
        {
          string message = "";
          // Decodes the raw bytes to text for the given content type and reports problems through
          // message; a null or empty result aborts with an error and sets no outputs, while a
          // message that comes with usable text is only a warning.
          var obj_string = SdForGhIocContainer.AssetUtilities.DecodeStreamData(stream, content_type, ref message);
          if (obj_string == null || obj_string.Length == 0)
          {
            if (message.Length > 0)
              AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Data could not be decoded: " + message);
            else
              AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Data could not be decoded.");
            return;
          }
          if (message.Length > 0)
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, message);

          // LoadMultiple yields parallel lists of meshes and names, read by the same index below.
          if (SdForGhIocContainer.ObjLoader.LoadMultiple(obj_string, out var meshes, out var names))
          {
            // Transform the meshes into SdGhHyperGoo and pass them to the output
            var output = new List<IHyperGoo>();
            IHyperGoo goo = null;
            for (int i = 0; i < meshes.Count; i++) {

              var mesh = meshes[i];
              var name = names[i];

              // Each mesh gets fresh attributes, with its name stored in the user dictionary under
              // the "Name" key.
              var attributes = SdForGhIocContainer.HyperGooUtils.CreateSdGhObjectAttributes();
              attributes.UserDictionary["Name"] = new GH_String(name);
              // Meshes that cannot be wrapped are skipped, so the output can hold fewer items than
              // meshes.
              if(SdForGhIocContainer.HyperGooUtils.TryCreateHyperGoo(new GH_Mesh(mesh), attributes, out goo)) {
                output.Add(goo);
              }
            }
            DA.SetDataList(_idx_out_geometry, output);
            DA.SetData(_idx_out_material, null);
            DA.SetData(IdxFilenameOutput, filename);
          }
          else
          {
            // When loading fails, all three outputs are cleared and no runtime message is added.
            DA.SetData(_idx_out_geometry, null);
            DA.SetData(_idx_out_material, null);
            DA.SetData(IdxFilenameOutput, null);
          }

          
        }
      }
      catch (Exception ex)
      {
        // Whichever branch threw, the exception message is shown on the component and all outputs
        // are cleared.
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Exception when reading file: " + ex.Message);
        SetDataError(DA);
      }
    }

    public override Guid ComponentGuid
    {
      get
      {
        // The fixed identifier lets saved definitions locate this component again.
        return ElviDex.Public.Grasshopper.GhParameterStaticComponentIds.ELVIDEX_GEOMETRYINPUT_COMPONENT_ID_3;
      }
    }

    protected override Bitmap Icon => Resources.ImportGeo_24;
  }
}

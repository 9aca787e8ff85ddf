/*
 * Three hidden, obsolete upload components share one pattern. Each registers its outputs after the
 * base class's outputs and keeps their indices in fields. Each overrides HandleDataStream, which
 * receives the uploaded stream, its content type and an optional filename that none of them use.
 * The first passes the stream to a Rhino-based loader, choosing the file ending from the content
 * type. The second parses DXF itself with netDxf, or decodes OBJ data into named meshes. The third
 * decodes a bitmap and reports its size. Null arguments and exceptions route to SetDataError,
 * which sets every output to null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using netDxf;
using netDxf.Entities;
using NetDxfExtensions;
using Rhino.DocObjects;
using Rhino.FileIO;
using ElviDex.Common.Attributes;
using ElviDex.Public.Grasshopper;
using ElviDex.Public.Grasshopper.Attributes;
using ElviDex.Public.Grasshopper.Parameters;

namespace DalraDor
{
  [Obsolete("This component is obsolete. " +
            "This component is obsolete. " +
            "Please replace it with the latest version, which supports filename output.")]
  public class OBSOLETE_20240723_ElviDexGeometryImportComponent
    : ElviDexFileInputComponentBase
  {
    /// <summary>
    /// Output indices captured at registration, so HandleDataStream writes to the right slots
    /// whatever the base class registers first.
    /// </summary>
    protected int _idx_out_geometry;
    protected int _idx_out_material;
    /// <summary>
    /// Hidden exposure keeps the component off the toolbar.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    public override bool IsPreviewCapable => true;

    /// <summary>
    /// Content types handed to the base. HandleDataStream does not check them against this list; it
    /// only converts the content type into a file ending for the loader.
    /// </summary>
    public OBSOLETE_20240723_ElviDexGeometryImportComponent() : base(
      "Import Geometry",
      "ImportGeo",
      "Let users upload a geometry file from the ElviDex viewer (uses headless documents, requires Rhino 7).",
      new List<string>( new [] { "application/3ds", "application/3dm", "x-world/x-3dmf", "model/vnd.3dm", "application/dxf", "application/dwg",
        "application/fbx", "application/wavefront-obj", "application/sla", "application/step", "model/3mf", "application/amf",
        "application/ai", "application/postscript", "application/off", "model/iges", "application/dgn", "application/pdf",
        "application/ply", "image/svg+xml", "application/skp", "model/stl", "application/slc", "application/vda", "gltf+json", "model/gltf-binary"} )
    )
    {
    }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      base.RegisterInputParams(pManager);
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      base.RegisterOutputParams(pManager);
      
      _idx_out_geometry = pManager.AddGenericParameter("Object", "O", "The imported object.", GH_ParamAccess.list);
      _idx_out_material = pManager.AddGenericParameter("Material", "M", "The imported material definition.", GH_ParamAccess.list);

    }

    /// <summary>
    /// Delegates entirely to the base; outputs are written only in HandleDataStream.
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      base.SolveInstance(DA);
    }
    
    /// <summary>
    /// Sets both outputs to null, so a failed load yields no partial results.
    /// </summary>
    private void SetDataError(IGH_DataAccess DA)
    {
      DA.SetData(_idx_out_geometry, null);
      DA.SetData(_idx_out_material, null);
    }
    
    protected override void HandleDataStream(IGH_DataAccess DA, Stream stream, string content_type, string filename = null)
    {
      if (DA == null || stream == null || content_type == null)
      {
        SetDataError(DA);
        return;
      }

      try
      {
        // error and mats are filled through the loader's out parameters.
        var error = "";
        var mats = new List<GH_Material>();
        var file_ending = SdForGhIocContainer.AssetUtilities.FileEndingFromContentType(content_type);
        var out_data = SdForGhIocContainer.RhinoLoader.LoadUsingRhino(stream, file_ending, true, out error, out mats);

        // A null result adds an error message and returns without calling SetDataError, unlike the
        // exception path.
        if (out_data == null)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Exception when reading file: " + error);
          return;
        }
        
        // Geometry goes out as a tree as returned by the loader, while materials go out as a flat
        // list.
        DA.SetDataTree(_idx_out_geometry, out_data);
        DA.SetDataList(_idx_out_material, mats);
      }
      catch (Exception e)
      {
        // This message includes the stack trace along with the exception text.
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Exception when reading file: " + e.Message + Environment.NewLine + e.StackTrace);
        SetDataError(DA);
      }
    }
    
    public override Guid ComponentGuid => GhParameterStaticComponentIds.ELVIDEX_GEOMETRYIMPORT_COMPONENT_ID_2;

    protected override System.Drawing.Bitmap Icon => Properties.Resources.ImportGeo_24;
  }
  
    [Obsolete("This component is obsolete. " +
            "This component is obsolete. " +
            "Please replace it with the latest version, which supports filename output.")]
  public class OBSOLETE_20240723_ElviDexGeometryInputComponent
    : ElviDexFileInputComponentBase
  {
    protected int _idx_out_geometry;
    protected int _idx_out_material;
    
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    public override bool IsPreviewCapable => true;

    /// <summary>
    /// Only DXF and OBJ are listed, matching the two branches in HandleDataStream.
    /// </summary>
    public OBSOLETE_20240723_ElviDexGeometryInputComponent() : base(
      "Import Geometry",
      "ImportGeo",
      "Let users upload a geometry file from the ElviDex viewer (Rhino 6 and 7).",
      new List<string>( new [] { "application/dxf", "application/wavefront-obj" } )
      )
    {
    }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      base.RegisterInputParams(pManager);
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      base.RegisterOutputParams(pManager);
      
      _idx_out_geometry = pManager.AddGenericParameter("Object", "O", "The imported object.", GH_ParamAccess.list);
      _idx_out_material = pManager.AddGenericParameter("Material", "M", "The imported material definition. Not implemented yet.", GH_ParamAccess.list);

    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      base.SolveInstance(DA);
    }
    
    private void SetDataError(IGH_DataAccess DA)
    {
      DA.SetData(_idx_out_geometry, null);
      DA.SetData(_idx_out_material, null);
    }
    
    protected override void HandleDataStream(IGH_DataAccess DA, Stream stream, string content_type, string filename = null)
    {
      if (DA == null || stream == null || content_type == null)
      {
        SetDataError(DA);
        return;
      }

      try
      {
        // Matching goes through AlternativeContentTypes, so alias types for DXF or OBJ are
        // accepted. A type matching neither branch leaves the outputs unset and adds no message.
        if (SdForGhIocContainer.AssetUtilities.AlternativeContentTypes("application/dxf").Contains(content_type))
        {
          DxfDocument doc;


          // The upload is copied in 1024-byte chunks into a MemoryStream, and the source is
          // closed. The copy is rewound to its start before DxfDocument.Load reads it.
          using (var ms = new MemoryStream())
          {
            var buffer = new byte[1024];
            var read_count = stream.Read(buffer, 0, buffer.Length);
            while (read_count > 0)
            {
              ms.Write(buffer, 0, read_count);
              read_count = stream.Read(buffer, 0, buffer.Length);
            }

            stream.Close();

            ms.Seek(0, SeekOrigin.Begin);

            doc = DxfDocument.Load(ms);

            // A null document becomes an exception, which the catch below reports before clearing
            // the outputs.
            if (doc == null)
              throw new Exception("Loading of Dxf document failed.");
          }

          // geo and mats grow in step, one colour per entity, so colour i belongs to geometry i.
          // Entities are added in this order: points, lines, polylines, lightweight polylines,
          // arcs, circles, splines, meshes, polyface meshes, then 3D faces.
          var geo = new List<IGH_GeometricGoo>();
          var mats = new List<GH_Colour>();

          foreach (var p in doc.Points)
          {
            geo.Add(p.Position.ToGhPoint());
            mats.Add(p.ToGhColour());
          }

          foreach (var l in doc.Lines)
          {
            geo.Add(l.ToGhCurve());
            mats.Add(l.ToGhColour());
          }

          foreach (var l in doc.Polylines)
          {
            geo.Add(l.ToGhCurve());
            mats.Add(l.ToGhColour());
          }

          foreach (var l in doc.LwPolylines)
          {
            geo.Add(l.ToGhCurve());
            mats.Add(l.ToGhColour());
          }

          foreach (var l in doc.Arcs)
          {
            geo.Add(l.ToGhArc());
            mats.Add(l.ToGhColour());
          }

          foreach (var l in doc.Circles)
          {
            geo.Add(l.ToGhCurve());
            mats.Add(l.ToGhColour());
          }

          foreach (var l in doc.Splines)
          {
            geo.Add(l.ToGhCurve());
            mats.Add(l.ToGhColour());
          }

          foreach (var l in doc.Meshes)
          {
            geo.Add(l.ToGhMesh());
            mats.Add(l.ToGhColour());
          }

          foreach (var l in doc.PolyfaceMeshes)
          {
            geo.Add(l.ToGhMesh());
            mats.Add(l.ToGhColour());
          }

          foreach (var l in doc.Faces3d)
          {
            geo.Add(l.ToGhMesh());
            mats.Add(l.ToGhColour());
          }

          // A DXF with none of these entity kinds produces two empty lists.
          DA.SetDataList(_idx_out_geometry, geo);
          DA.SetDataList(_idx_out_material, mats);
        }
        else if (SdForGhIocContainer.AssetUtilities.AlternativeContentTypes("application/wavefront-obj").Contains(content_type))
        {
          string decode_err = "";
          // DecodeStreamData returns the decoded content and may put text in decode_err. A null or
          // empty result stops with an error; otherwise any decode_err text is kept as a warning.
          var decode_res = SdForGhIocContainer.AssetUtilities.DecodeStreamData(stream, content_type, ref decode_err);
          if (decode_res == null || decode_res.Length == 0)
          {
            if (decode_err.Length > 0) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Data could not be decoded: " + decode_err);
            else AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Data could not be decoded.");
            return;
          }

          if (decode_err.Length > 0) AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, decode_err);



          // LoadMultiple yields meshes plus a parallel names list. Each mesh gets fresh attributes
          // whose user dictionary stores its name under "Name".
          if (SdForGhIocContainer.ObjLoader.LoadMultiple(decode_res, out var read_meshes, out var names))
          {
            var meshes = new List<IHyperGoo>();
            for (int i = 0; i < read_meshes.Count; ++i)
            {
              var mesh = read_meshes[i];
              var name = names[i];
              var attributes = SdForGhIocContainer.HyperGooUtils.CreateSdGhObjectAttributes();
              ((ISdObjectAttributesGeneric<IGH_Goo>)attributes).UserDictionary["Name"] = new GH_String(name);
              IHyperGoo geo_hgoo = null;
              // Meshes that TryCreateHyperGoo cannot wrap are dropped, so the output can be
              // shorter than read_meshes.
              if(SdForGhIocContainer.HyperGooUtils.TryCreateHyperGoo(new GH_Mesh(mesh), attributes, out geo_hgoo))
                meshes.Add(geo_hgoo);
            }

            DA.SetDataList(_idx_out_geometry, meshes);
            // OBJ loads never produce materials; the material output is always null here.
            DA.SetData(_idx_out_material, null);
          }
          else
          {
            // A failed LoadMultiple nulls both outputs without adding any runtime message.
            DA.SetData(_idx_out_geometry, null);
            DA.SetData(_idx_out_material, null);
          }
        }
      }
      catch (Exception e)
      {
        // Only the exception message is reported here, without the stack trace used by the first
        // class.
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Exception when reading file: " + e.Message);
        SetDataError(DA);
      }
    }

    public override Guid ComponentGuid =>
      GhParameterStaticComponentIds.ELVIDEX_GEOMETRYINPUT_COMPONENT_ID_2;

    protected override System.Drawing.Bitmap Icon => Properties.Resources.ImportGeo_24;
  }
  
  
    [Obsolete("This component is obsolete. " +
            "This component is obsolete. " +
            "Please replace it with the latest version, which supports filename output.")]
  public class OBSOLETE_20240723_ElviDexImageInputComponent
    : ElviDexFileInputComponentBase
  {
    protected int _idx_out_bitmap;
    protected int _idx_out_width;
    protected int _idx_out_height;
    
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    /// <summary>
    /// Bitmap output has no viewport preview.
    /// </summary>
    public override bool IsPreviewCapable => false;

    public OBSOLETE_20240723_ElviDexImageInputComponent() : base(
      "Import Bitmap",
      "ImportBmp",
      "Let users upload a bitmap file from the ElviDex viewer.",
      new List<string>( new [] { "image/bmp", "image/gif", "image/jpeg", "image/png", "image/tiff" } )
      )
    {
    }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      base.RegisterInputParams(pManager);
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      base.RegisterOutputParams(pManager);

      // Bitmap output uses its own parameter type so it can carry GrasshopperBitmapGoo values.
      _idx_out_bitmap = pManager.AddParameter(new GrasshopperBitmapParam(), "Bitmap", "B",
        "Grasshopper bitmap", GH_ParamAccess.item);
      
      _idx_out_width = pManager.AddNumberParameter("Width", "W",
        "Width of the image", GH_ParamAccess.item);
      
      _idx_out_height = pManager.AddNumberParameter("Height", "H",
        "Height of the image", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      base.SolveInstance(DA);
    }
    
    private void SetDataError(IGH_DataAccess DA)
    {
      DA.SetData(_idx_out_bitmap, null);
      DA.SetData(_idx_out_width, null);
      DA.SetData(_idx_out_height, null);
    }
    
    protected override void HandleDataStream(IGH_DataAccess DA, Stream stream, string content_type, string filename = null)
    {
      if (DA == null || stream == null || content_type == null)
      {
        SetDataError(DA);
        return;
      }

      try
      {
        // System.Drawing decodes the stream whatever the content type says. The Bitmap constructor
        // builds a separate bitmap from the decoded image before it is wrapped.
        var image = System.Drawing.Image.FromStream(stream);
        var image_hgoo = new GrasshopperBitmapGoo(new System.Drawing.Bitmap(image));

        DA.SetData(_idx_out_bitmap, image_hgoo);
        // Width and height are the decoded image's pixel dimensions, set on number outputs.
        DA.SetData(_idx_out_width, image.Width);
        DA.SetData(_idx_out_height, image.Height);
      }
      catch (Exception e)
      {
        // Any decoding failure adds an error and nulls all three outputs.
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Exception when reading the image: " + e.Message);
        SetDataError(DA);
      }

    }

    /// <summary>
    /// Fixed identifier through which saved definitions locate this class; changing it would stop
    /// existing files from finding the component.
    /// </summary>
    public override Guid ComponentGuid =>
      GhParameterStaticComponentIds.ELVIDEX_IMAGEINPUT_COMPONENT_ID;

    protected override System.Drawing.Bitmap Icon => Properties.Resources.ImportBitmap_24;
  }
}

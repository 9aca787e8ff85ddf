/*
 * Builds a DWG or DXF export options object in a Grasshopper component from text, boolean and
 * number inputs. Inputs are registered first, and their returned indices are kept in fields that
 * later steps use to read each input. When the component is added to a document, each text input
 * is paired with a fixed list of accepted words. Each solve starts from factory default options
 * and validates and writes every setting in a set order. It stops with an error message at the
 * first bad value, so nothing is output for that solve.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using ElviDex.Public.Export;
using ElviDex.Public.Rhino.Export;

namespace DalraDor.Export.Option
{

  /// <summary>
  /// Grasshopper component whose only job is to produce an export options object; it performs no
  /// export itself and passes its name, nickname and description to the shared export options base.
  /// </summary>
  public class ElviDexDwgDxfExportOptions : ElviDexExportOptionsBase
  {



    /// <summary>
    /// Accepted words for each text input, handed to the base in AddedToDocument. The first entry
    /// of each list equals that input's registered default, and every entry, once lowercased,
    /// matches one case in the related switch in SolveInstance (for example "3Dfaces" becomes
    /// "3dfaces").
    /// </summary>
    private List<string> formatValueListOptions = new List<string> { "dxf","dwg" };
    private List<string> srfAsListOptions = new List<string> { "Curves", "Meshes","Solids" };
    private List<string> meshAsListOptions = new List<string> { "Meshes", "3Dfaces" };
    private List<string> colorMethodListOptions = new List<string> { "RGB", "ACI" };
    private List<string> arcNormalListOptions = new List<string> { "Preserve", "Flip" };
    /// <summary>
    /// The line, polyline and curve lists hold the same four targets in different orders, so each
    /// list opens with its own default; the arc and polycurve lists add bulge and arc targets.
    /// </summary>
    private List<string> lineAsListOptions = new List<string> { "Lines", "Polylines", "3Dpolylines","Splines" };
    private List<string> arcAsListOptions = new List<string> { "Arcs", "Lines", "Polylines", "Polybulges","3Dpolylines","Splines" };
    private List<string> polylineAsListOptions = new List<string> { "Polylines", "Lines", "3Dpolylines","Splines" };
    private List<string> curveAsListOptions = new List<string> { "Splines", "Lines","3Dpolylines", "Polylines" };
    private List<string> polyCurveAsListOptions = new List<string> { "Splines","Lines", "Arcs", "Polylines", "Polybulges", "3Dpolylines" };

    /// <summary>
    /// Each index is the return value of the matching Add*Parameter call, so the fields stay
    /// correct if registration order changes; they are read by both AddedToDocument and
    /// SolveInstance.
    /// </summary>
    private int _idxInpFileFormat, _idxInpSurfacesAs, _idxInpMeshesAs, _idxInpProject,
      _idxInpFullLayerPaths, _idxInpColorMethod, _idxInpArcNormals,
      _idxInpUseLwPolys, _idxInpLinesAs, _idxInpArcsAs, _idxInpPolylinesAs,
      _idxInpCurveAs, _idxInpPolycurvesAs, _idxInpMaxAngle, _idxInpChordHeight, _idxInpSegLength,
      _idxInpExplodePolycurves, _idxInpSplitAtKinks, _idxInpSimplifyTol;

    public ElviDexDwgDxfExportOptions()
      : base(
        "Drawing Export Options",
        "ExportDwgDxf",
        "Export to Autodesk drawing file formats and configure which export options to use."
      )
    {
    }

    /// <summary>
    /// Registers the inputs in order and records each returned index. Text and boolean inputs carry
    /// defaults matching the first entry of their word list, or false.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      _idxInpFileFormat = pManager.AddTextParameter("Format", "F", "Format of the exported file (either dxf of dwg).", GH_ParamAccess.item, "dxf");
      _idxInpSurfacesAs = pManager.AddTextParameter("Save Surfaces As", "Ss", "Export surfaces as curves, meshes or solids.", GH_ParamAccess.item, "Curves");
      _idxInpMeshesAs = pManager.AddTextParameter("Save Meshes As", "Sm", "Export meshes as meshes or 3D Faces.", GH_ParamAccess.item, "Meshes");
      _idxInpProject = pManager.AddBooleanParameter("Project", "P", "Project geometry to the World XY plane.", GH_ParamAccess.item, false);
      _idxInpFullLayerPaths = pManager.AddBooleanParameter("Full Layer Paths", "Fl", "Use full layer paths (Parent$Child) or layer names only (Child).", GH_ParamAccess.item, false);
      _idxInpColorMethod = pManager.AddTextParameter("Color Method", "C", "Color by RGB or the AutoCAD Index.", GH_ParamAccess.item, "RGB");
      _idxInpArcNormals = pManager.AddTextParameter("Arc Normals", "An", "Preserve Arc normals or flip them to +Z.", GH_ParamAccess.item, "Preserve");
      _idxInpUseLwPolys = pManager.AddBooleanParameter("LWPolylines", "Lp", "Use LWPolylines when possible.", GH_ParamAccess.item, false);
      _idxInpLinesAs = pManager.AddTextParameter("Export Lines As", "El", "How to export Lines.", GH_ParamAccess.item, "Lines");
      _idxInpArcsAs = pManager.AddTextParameter("Export Arcs As", "Ea", "How to export Arcs.", GH_ParamAccess.item, "Arcs");
      _idxInpPolylinesAs = pManager.AddTextParameter("Export Polylines As", "Epl", "How to export Polylines.", GH_ParamAccess.item, "Polylines");
      _idxInpCurveAs = pManager.AddTextParameter("Export Curves As", "Ec", "How to export Curves.", GH_ParamAccess.item, "Splines");
      _idxInpPolycurvesAs = pManager.AddTextParameter("Export Polycurves As", "Epc", "How to export Polycurves.", GH_ParamAccess.item, "Splines");
      // The three tessellation numbers and the simplify tolerance have no default, so when nothing
      // is connected GetData returns false and SolveInstance turns the related Use or Simplify
      // flag off.
      _idxInpMaxAngle = pManager.AddNumberParameter("Max angle", "M", "Max angle to use for curve tessellation. \nLeave empty to not use a max angle.", GH_ParamAccess.item);
      _idxInpChordHeight = pManager.AddNumberParameter("Chord Height", "Ch", "Chord height to use for curve tessellation. \nLeave empty to not use a chord height.", GH_ParamAccess.item);
      _idxInpSegLength = pManager.AddNumberParameter("Segment Length", "Sl", "Segment length to use for curve tessellation. \nLeave empty to not use a segment length.", GH_ParamAccess.item);
      _idxInpExplodePolycurves = pManager.AddBooleanParameter("Explode Polycurves", "Ep", "Explode Polycurves.", GH_ParamAccess.item, false);
      _idxInpSplitAtKinks = pManager.AddBooleanParameter("Split at Kinks", "Sk", "Split curves at kinks.", GH_ParamAccess.item, false);
      _idxInpSimplifyTol = pManager.AddNumberParameter("Simplify Tolerance", "St", "Tolerance for simplifying lines and arcs. \nLeave empty to not simplify lines and arcs.", GH_ParamAccess.item);

      // Marking inputs optional lets the component solve with unconnected inputs instead of
      // raising missing-input warnings; the defaults above then supply the values.
      pManager[_idxInpFileFormat].Optional = true;
      pManager[_idxInpSurfacesAs].Optional = true;
      pManager[_idxInpMeshesAs].Optional = true;
      pManager[_idxInpProject].Optional = true;
      pManager[_idxInpFullLayerPaths].Optional = true;
      pManager[_idxInpColorMethod].Optional = true;
      pManager[_idxInpArcNormals].Optional = true;
      pManager[_idxInpUseLwPolys].Optional = true;
      pManager[_idxInpLinesAs].Optional = true;
      pManager[_idxInpArcsAs].Optional = true;
      pManager[_idxInpPolylinesAs].Optional = true;
      pManager[_idxInpPolycurvesAs].Optional = true;
      pManager[_idxInpMaxAngle].Optional = true;
      pManager[_idxInpChordHeight].Optional = true;
      pManager[_idxInpSegLength].Optional = true;
      pManager[_idxInpExplodePolycurves].Optional = true;
      pManager[_idxInpSplitAtKinks].Optional = true;
      pManager[_idxInpSimplifyTol].Optional = true;
    }

    /// <summary>
    /// Adds no outputs of its own; the options output used in SolveInstance through _idxOutpOption
    /// comes from the base.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {

      base.RegisterOutputParams(pManager);
    }

    /// <summary>
    /// Runs after RegisterInputParams, because Grasshopper registers a component's inputs when it
    /// is constructed, so the index fields already hold valid positions here. The base call follows
    /// once every word list is attached.
    /// </summary>
    public override void AddedToDocument(GH_Document document)
    {
      AddValueListOptions(_idxInpFileFormat, formatValueListOptions, null);
      AddValueListOptions(_idxInpSurfacesAs, srfAsListOptions, null);
      AddValueListOptions(_idxInpMeshesAs, meshAsListOptions, null);
      AddValueListOptions(_idxInpColorMethod, colorMethodListOptions, null);
      AddValueListOptions(_idxInpArcNormals, arcNormalListOptions, null);
      AddValueListOptions(_idxInpLinesAs, lineAsListOptions, null);
      AddValueListOptions(_idxInpArcsAs, arcAsListOptions, null);
      AddValueListOptions(_idxInpPolylinesAs, polylineAsListOptions, null);
      AddValueListOptions(_idxInpCurveAs, curveAsListOptions, null);
      AddValueListOptions(_idxInpPolycurvesAs, polyCurveAsListOptions, null);


      base.AddedToDocument(document);
    }

    /// <summary>
    /// Reads each input in turn and writes a setting on a fresh options object. Each text input is
    /// matched case-insensitively and accepts both singular and plural words. A value outside its
    /// list, or a number out of range, adds an error and returns before SetData, so one bad input
    /// blocks the whole result.
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // A new options object is requested on every solve, and each setting below is written
      // explicitly, the off cases included.
      var opt = SdForGhIocContainer.RhObjectExporterOptionsFactory.CreateDefaultOptions();

      string format = null;
      DA.GetData(_idxInpFileFormat, ref format);
      if (format != null)
      {
        // ToLower makes matching case-insensitive, so "DWG", "Dwg" and "dwg" all select the DWG
        // format.
        switch (format.ToLower())
        {
          case "dwg":
            opt.SetExportFormat(ExportFormat.FormatDwg);
            break;
          case "dxf":
            opt.SetExportFormat(ExportFormat.FormatDxf);
            break;
          default:
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
              $"Export format has to be either Dwg or Dxf");
            return;
        }
      }
      else opt.SetExportFormat(ExportFormat.FormatDwg);

      string surfacesAsValue = null;
      DA.GetData(_idxInpSurfacesAs, ref surfacesAsValue);
      if (surfacesAsValue != null)
      {
        // Maps "curves"/"curve", "meshes"/"mesh" or "solids"/"solid" to the SurfacesAs enum; a
        // missing value falls back to Curves.
        switch (surfacesAsValue.ToLower())
        {
          case "curves":
          case "curve":
            opt.SetExportOption("SurfacesAs", DwgDxfSurfacesAs.Curves);
            break;
          case "meshes":
          case "mesh":
            opt.SetExportOption("SurfacesAs", DwgDxfSurfacesAs.Meshes);
            break;
          case "solids":
          case "solid":
            opt.SetExportOption("SurfacesAs", DwgDxfSurfacesAs.Solids);
            break;
          default:
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
              $"Surfaces must be exported as Curves or Meshes or Solids.");
            return;
        }
      }
      else opt.SetExportOption("SurfacesAs", DwgDxfSurfacesAs.Curves);
      

      string meshesAsValue = null;
      DA.GetData(_idxInpMeshesAs, ref meshesAsValue);
      if (meshesAsValue != null)
      {
        // "3Dfaces" from the word list lowercases to "3dfaces" and selects ThreeDFaces; a missing
        // value falls back to Meshes.
        switch (meshesAsValue.ToLower())
        {
          case "meshes":
          case "mesh":
            opt.SetExportOption("MeshesAs", DwgDxfMeshesAs.Meshes);
            break;
          case "3dfaces":
          case "3dface":
            opt.SetExportOption("MeshesAs", DwgDxfMeshesAs.ThreeDFaces);
            break;
          default:
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
              $"Surfaces must be exported as Meshes or 3dFaces.");
            return;
        }
      }
      else opt.SetExportOption("MeshesAs", DwgDxfMeshesAs.Meshes);

      // Nullable booleans let the code treat a missing value the same as false: only an explicit
      // true enables World XY projection.
      bool? project = null;
      DA.GetData(_idxInpProject, ref project);
      if (project == true) opt.SetExportOption("Project", DwgDxfProject.WorldXYPlane);
      else opt.SetExportOption("Project", DwgDxfProject.None);

      bool? fullLayerPaths = null;
      DA.GetData(_idxInpFullLayerPaths, ref fullLayerPaths);
      if (fullLayerPaths == true) opt.SetExportOption("FullLayerPaths", true);
      else opt.SetExportOption("FullLayerPaths", false);

      // Unlike format, surfaces and meshes, no fallback enum is chosen here; the nullable stays
      // null when no text arrives.
      DwgDxfColorMethod? colorMethod = null;
      string colorMethodValue = null;
      DA.GetData(_idxInpColorMethod, ref colorMethodValue);
      if (colorMethodValue != null)
      {
        switch (colorMethodValue.ToLower())
        {
          case "rgb":
            colorMethod = DwgDxfColorMethod.RGB;
            break;
          case "aci":
            colorMethod = DwgDxfColorMethod.ACI;
            break;
          default:
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
              $"Export format has to be either RGB or ACI");
            return;
        }
      }
      // colorMethod may still be null at this point, and that null is passed as the option value
      // unchanged.
      opt.SetExportOption("ColorMethod", colorMethod);

      // Same pattern as color method: only "preserve" or "flip" set a value, any other text stops
      // the solve, and no text leaves null for SetExportOption.
      DwgDxfArcNormals? arcNormal = null;
      string arcNormalValue = null;
      DA.GetData(_idxInpArcNormals, ref arcNormalValue);
      if (arcNormalValue != null)
      {
        switch (arcNormalValue.ToLower())
        {
          case "preserve":
            arcNormal = DwgDxfArcNormals.Preserve;
            break;
          case "flip":
            arcNormal = DwgDxfArcNormals.Flip;
            break;
          default:
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
              $"Arc Normals has to be either Preserve or Flip");
            return;
        }
      }
      opt.SetExportOption("ArcNormals", arcNormal);

      // Only an explicit true turns on lightweight polylines; false and missing both store false.
      bool? useLwp = null;
      DA.GetData(_idxInpUseLwPolys, ref useLwp);
      if (useLwp == true) opt.SetExportOption("UseLwPolys", true);
      else opt.SetExportOption("UseLwPolys", false);

      DwgDxfLinesAs? linesAs = null;
      string linesAsValue = null;
      DA.GetData(_idxInpLinesAs, ref linesAsValue);
      if (linesAsValue != null)
      {
        // Four targets, each in singular or plural form; for example "Polyline" lowercases to
        // "polyline" and selects Polylines.
        switch (linesAsValue.ToLower())
        {
          case "lines":
          case "line":
            linesAs = DwgDxfLinesAs.Lines;
            break;
          case "polylines":
          case "polyline":
            linesAs = DwgDxfLinesAs.Polylines;
            break;
          case "3dpolylines":
          case "3dpolyline":
            linesAs = DwgDxfLinesAs.ThreeDPolylines;
            break;
          case "splines":
          case "spline":
            linesAs = DwgDxfLinesAs.Splines;
            break;
          default:
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
              $"Lines have to be exported as Lines or Polylines or 3dPolylines or Splines");
            return;
        }
      }
      opt.SetExportOption("LinesAs", linesAs);


      DwgDxfArcsAs? arcsAs = null;
      string arcAsValue = null;
      DA.GetData(_idxInpArcsAs, ref arcAsValue);
      if (arcAsValue != null)
      {
        // Six targets are accepted, including "arcs" to keep arcs as arcs and "polybulges";
        // without text the value passed on is null.
        switch (arcAsValue.ToLower())
        {
          case "lines":
          case "line":
            arcsAs = DwgDxfArcsAs.Lines;
            break;
          case "arcs":
          case "arc":
            arcsAs = DwgDxfArcsAs.Arcs;
            break;
          case "polylines":
          case "polyline":
            arcsAs = DwgDxfArcsAs.Polylines;
            break;
          case "polybulges":
          case "polybulge":
            arcsAs = DwgDxfArcsAs.Polybulges;
            break;
          case "3dpolylines":
          case "3dpolyline":
            arcsAs = DwgDxfArcsAs.ThreeDPolylines;
            break;
          case "splines":
          case "spline":
            arcsAs = DwgDxfArcsAs.Splines;
            break;
          default:
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
              $"Arcs have to be exported as Lines or Polylines or Polybulges or 3dPolylines or Splines");
            return;
        }
      }
      opt.SetExportOption("ArcsAs", arcsAs);

      // Polyline mapping offers the same four targets as lines, but into the DwgDxfPolylinesAs
      // enum, and the result is stored under "PolylinesAs".
      DwgDxfPolylinesAs? lwPolylines = null;
      string polylinesAs = null;
      DA.GetData(_idxInpPolylinesAs, ref polylinesAs);
      if (polylinesAs != null)
      {
        switch (polylinesAs.ToLower())
        {
          case "lines":
          case "line":
            lwPolylines = DwgDxfPolylinesAs.Lines;
            break;
          case "polylines":
          case "polyline":
            lwPolylines = DwgDxfPolylinesAs.Polylines;
            break;
          case "3dpolylines":
          case "3dpolyline":
            lwPolylines = DwgDxfPolylinesAs.ThreeDPolylines;
            break;
          case "splines":
          case "spline":
            lwPolylines = DwgDxfPolylinesAs.Splines;
            break;
          default:
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
              $"Polylines have to be exported as Lines or Polylines or 3dPolylines or Splines");
            return;
        }
      }
      opt.SetExportOption("PolylinesAs", lwPolylines);

      DwgDxfPolycurvesAs? polycurves = null;
      string polyCurveAsValue = null;
      DA.GetData(_idxInpPolycurvesAs, ref polyCurveAsValue);
      if (polyCurveAsValue != null)
      {
        // Polycurves accept the widest set: lines, arcs, polylines, polybulges, 3D polylines and
        // splines.
        switch (polyCurveAsValue.ToLower())
        {
          case "lines":
          case "line":
            polycurves = DwgDxfPolycurvesAs.Lines;
            break;
          case "arcs":
          case "arc":
            polycurves = DwgDxfPolycurvesAs.Arcs;
            break;
          case "polylines":
          case "polyline":
            polycurves = DwgDxfPolycurvesAs.Polylines;
            break;
          case "polybulges":
          case "polybulge":
            polycurves = DwgDxfPolycurvesAs.Polybulges;
            break;
          case "3dpolylines":
          case "3dpolyline":
            polycurves = DwgDxfPolycurvesAs.ThreeDPolylines;
            break;
          case "splines":
          case "spline":
            polycurves = DwgDxfPolycurvesAs.Splines;
            break;
          default:
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
              $"PolyCurves has to be exported as Lines or Arcs or Polylines or Polybulges or 3dPolylines or Splines.");
            return;
        }
      }
      opt.SetExportOption("PolycurvesAs", polycurves);

      // NaN is only an initial value; maxAngle stays null unless GetData succeeds and the value
      // passes the range check.
      double? maxAngle = null;
      double maxAngleValue = Double.NaN;
      if (DA.GetData(_idxInpMaxAngle, ref maxAngleValue))
      {
        // The accepted range is 1 to 90 inclusive: 90 passes, while 0.5 or 91 add the error and
        // stop the solve.
        if ((maxAngleValue < 1) || (maxAngleValue > 90))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Max angle has to be between 1 and 90");
          return;
        }
        maxAngle = maxAngleValue;
      }
      // When an angle was given, UseMaxAngle is turned on and the angle is stored; otherwise only
      // the flag is written, set to false.
      if (maxAngle != null)
      {
        opt.SetExportOption("UseMaxAngle", true);
        opt.SetExportOption("MaxAngle", maxAngle);
      }
      else opt.SetExportOption("UseMaxAngle", false);

      double? chordHeight = null;
      double chordHeightValue = Double.NaN;
      if (DA.GetData(_idxInpChordHeight, ref chordHeightValue))
      {
        // The chord height must be strictly positive: 0.01 is kept, while 0 or -1 add the error
        // and stop the solve.
        if (chordHeightValue > 0) chordHeight = chordHeightValue;
        else
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Chord Height cannot be less than 0.");
          return;
        }
      }
      if (chordHeight != null)
      {
        opt.SetExportOption("UseChordHeight", true);
        opt.SetExportOption("ChordHeight", chordHeight);
      }
      else opt.SetExportOption("UseChordHeight", false);

      double? segLength = null;
      double segLenthValue = Double.NaN;
      // Same pattern as chord height: a supplied length must be above zero, and a missing one
      // turns UseSegLength off.
      if (DA.GetData(_idxInpSegLength, ref segLenthValue))
      {
        if (segLenthValue > 0) segLength = segLenthValue;
        else
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Seg Length has to be more than 0.");
          return;
        }
      }
      if (segLength != null)
      {
        opt.SetExportOption("UseSegLength", true);
        opt.SetExportOption("SegLength", segLength);
      }
      else opt.SetExportOption("UseSegLength", false);

      bool? exPolyCurves = null;
      // As with the other boolean inputs, only an explicit true enables exploding polycurves.
      DA.GetData(_idxInpExplodePolycurves, ref exPolyCurves);
      if (exPolyCurves == true) opt.SetExportOption("ExplodePolycurves", true);
      else opt.SetExportOption("ExplodePolycurves", false);

      bool? splitAtKinks = null;
      // Only an explicit true enables splitting curves at kinks; false or no value store false.
      DA.GetData(_idxInpSplitAtKinks, ref splitAtKinks);
      if (splitAtKinks == true) opt.SetExportOption("SplitAtKinks", true);
      else opt.SetExportOption("SplitAtKinks", false);

      double? simpTol = null;
      double simpTolValue = Double.NaN;
      // A supplied tolerance must be above zero and enables Simplify with that tolerance; with
      // nothing supplied, Simplify is set to false and no tolerance is stored.
      if (DA.GetData(_idxInpSimplifyTol, ref simpTolValue))
      {
        if (simpTolValue > 0) simpTol = simpTolValue;
        else
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Simplify Tolerance cannot be less than 0.");
          return;
        }
      }
      if (simpTol != null)
      {
        opt.SetExportOption("Simplify", true);
        opt.SetExportOption("SimplifyTol", simpTol);
      }
      else opt.SetExportOption("Simplify", false);

      // Reached only when every input was accepted; the configured options object is written to
      // the options output owned by the base.
      DA.SetData(_idxOutpOption, opt);
    }

    #region Data

    /// <summary>
    /// Icon shown on the component, loaded from the project's embedded resources.
    /// </summary>
    protected override Bitmap Icon => Properties.Resources.dwg_export_options;

    /// <summary>
    /// Fixed identifier Grasshopper uses to match saved components to this class; it must stay the
    /// same so existing definitions still load this component.
    /// </summary>
    public override Guid ComponentGuid => new Guid("21a63243-f490-4621-aaa1-52246deb2745");

    #endregion
  }
}

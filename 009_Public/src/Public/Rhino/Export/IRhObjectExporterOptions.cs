using System;
using System.Collections.Generic;
using Rhino.DocObjects;
using ElviDex.Public.Export;
using ElviDex.Public.Misc;

namespace ElviDex.Public.Rhino.Export
{
    public enum ObjEndOfLine
    {
        CRLF = 0,
        LF = 1,
        CR = 2
    }

    public enum ObjExportRhinoObjectNames
    {
        /// <summary>Do not include a name in the file.</summary>
        DoNotExportObjectNames = 0,

        /// <summary>Export named Rhino objects as OBJ groups. Use this
        ///             option in applications like Houdini, that
        ///             can easily work with group information.</summary>
        ExportObjectsAsOBJGroups = 1,

        /// <summary>Export named Rhino objects as OBJ objects. Groups
        ///             are not exported and useful group information
        ///             may be lost. Use this option when data is to be
        ///             imported into an application that does not
        ///             handle groups well or crashes when groups
        ///             are not in a specific order in a file.</summary>
        ExportObjectsAsOBJObjects = 2
    }

    public enum StpSchema
    {
        AP203ConfigControlDesign = 0,
        AP214AutomotiveDesign = 1,
        AP214AutomotiveDesignCC2 = 2
    }

    public enum DwgDxfArcNormals
    {
        /// <summary>    Use the default arc-axis directions     </summary>
        Preserve = 0,

        /// <summary>    Flip arcs by setting -z direction to 0,0,-1     </summary>
        Flip = 1
    }

    public enum DwgDxfArcsAs
    {
        /// <summary>    Converts arcs to 2D or 3D polylines      </summary>
        Lines = 0,

        /// <summary>    Exports isolated Rhino arcs     </summary>
        Arcs = 1,

        /// <summary>    Converts arcs to 2D or 3D polylines      </summary>
        Polylines = 2,

        /// <summary>    Converts arcs to 2D polybulges      </summary>
        Polybulges = 3,

        /// <summary>    Converts arcs to 3D polylines      </summary>
        [System.ComponentModel.DescriptionAttribute("3dPolylines")]
        ThreeDPolylines = 4,

        /// <summary>    Converts arcs to any spline types     </summary>
        Splines = 5
    }

    public enum DwgDxfColorMethod
    {
        RGB = 0,
        ACI = 1
    }

    public enum DwgDxfLinesAs
    {
        /// <summary> Strings are converted to 2/3D polylines      </summary>
        Lines = 0,

        /// <summary>    Single line strings are exported as polylines     </summary>
        Polylines = 1,

        /// <summary>    Exports 3DPolylines with three attributes at each vertex     </summary>
        [System.ComponentModel.DescriptionAttribute("3dPolylines")]
        ThreeDPolylines = 2,

        /// <summary>    Strings are exported as splines     </summary>
        Splines = 3
    }

    public enum DwgDxfMeshesAs
    {
        /// <summary>    Exports Rhino meshes as they were, up to 256 vertices      </summary>
        Meshes = 0,

        /// <summary>    Exports a set of 3DFace entities for each mesh     </summary>
        [System.ComponentModel.DescriptionAttribute("3dFaces")]
        ThreeDFaces = 1
    }

    public enum DwgDxfPolycurvesAs
    {
        /// <summary>    Converts planar polycurves to lines and arcs      </summary>
        Lines = 0,

        /// <summary>    Converts planar polycurves to arcs     </summary>
        Arcs = 1,

        /// <summary>    Converts planar polycurves to 2D or 3D polylines     </summary>
        Polylines = 2,

        /// <summary>    Converts planar polycurves to 2D polylines     </summary>
        Polybulges = 3,

        /// <summary>    Converts planar polycurves to 3D polylines     </summary>
        [System.ComponentModel.DescriptionAttribute("3dPolylines")]
        ThreeDPolylines = 4,

        /// <summary>    Converts planar polycurves to dxf splines     </summary>
        Splines = 5
    }

    public enum DwgDxfPolylinesAs
    {
        /// <summary>    Converts polylines and polycurves to 2D or 3D lines      </summary>
        Lines = 0,

        /// <summary>    Exports polylines and straight polycurves as Lightweight polylines     </summary>
        Polylines = 1,

        /// <summary>    Exports polylines and straight polycurves as 3D polylines     </summary>
        [System.ComponentModel.DescriptionAttribute("3dPolylines")]
        ThreeDPolylines = 2,

        /// <summary>    Exports polylines and polycurves as splines     </summary>
        Splines = 3
    }

    public enum DwgDxfProject
    {
        None = 0,
        CPlane = 1,
        WorldXYPlane = 2
    }

    public enum DwgDxfSurfacesAs
    {
        /// <summary>    Exports isoparm curves of untrimmed surfaces as lines and arcs      </summary>
        Curves = 0,

        /// <summary>    Exports all surfaces as rhino meshes     </summary>
        Meshes = 1,

        /// <summary>    Exports surfaces as a solid with their isoparm extents     </summary>
        Solids = 2
    }

    public enum FbxExportFileAs
    {
#pragma warning disable SA1602 // Enumeration items should be documented
        Version7Binary,
        Version7Ascii,
        Version6Binary,
        Version6Ascii,
#pragma warning restore SA1602 // Enumeration items should be documented
    }

    public enum SketchupSaveAsType
    {
#pragma warning disable SA1602 // Enumeration items should be documented
        Sketchup3 = 3,
        Sketchup4 = 4,
        Sketchup5 = 5,
        Sketchup6 = 6,
        Sketchup7 = 7,
        Sketchup8 = 8,
        Sketchup2013 = 2013,
        Sketchup2014 = 2014,
        Sketchup2015 = 2015,
        Sketchup2016 = 2016,
        Sketchup2017 = 2017,
        Sketchup2018 = 2018,
        Sketchup2019 = 2019,
        Sketchup2020 = 2020,
        Sketchup2021 = 2021
#pragma warning restore SA1602 // Enumeration items should be documented
    }

    public enum StlExportFileAs
    {
        Binary = 0,
        ASCII = 1
    }

    public interface IRhObjectExporterOptions : IExportOptions, IPropertyList, IJsonSerializable
    {
        IEnumerable<ObjectType> GetSupportedRhinoObjectTypes();
        string GetRhinoExportCommand(
            string filePath,
            bool saveSmall = true,
            bool geometryOnly = false,
            bool saveTextures = false,
            bool saveNotes = false,
            bool savePluginData = true);

        string GetUserOptionsString();
        string GetUnmodifiableOptionsString();
        string GetOptionsString();
    }

    public interface IRhObjectExporterOptionsTypedFactory
    {
        IRhObjectExporterOptions CreateDefaultOptions();
        IRhObjectExporterOptions Duplicate(IRhObjectExporterOptions options);
    }

}

/*
 * Grasshopper component that turns points picked in an online viewer, or a stored default curve,
 * into a list of points, an open polyline or a closed polyline, and publishes the picking rules as
 * JSON. SolveInstance prefers the value parsed by the base class and falls back to
 * DefaultValueCurve. It then discards the data when the count falls outside
 * MinPointCount..MaxPointCount, and shapes the output by Mode. The context menu edits the shared
 * settings: menu actions that change the output expire the solution, while label, plane, grid and
 * filter edits only mark the document modified. Settings and DefaultValue serialize this state
 * through the nested DTOs, SetDefaultValue parses the same points JSON back, and Write/Read
 * persist it under fixed keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Getters;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using IxvoNia;
using ElviDex.Common.Utilities;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.SDK.Util;
using ElviDex.Public.Grasshopper;
using DalraDor.ContextMenu;
using Color = System.Drawing.Color;

namespace DalraDor
{
    public class SdPointsDrawingInputComponent : SdDrawingInputComponentBase<SdPointsDrawingInputComponent.ValueDto>
    {
        /// <summary>
        /// Declared with new to hide a base member of the same name; it is passed as the nickname
        /// to the base constructor.
        /// </summary>
        private static new string defaultNickname = "PointsInput";

        /// <summary>
        /// Starts at 3 because the initial Mode is ClosedPolyline, and the mode menu also raises a
        /// closed polyline's minimum to 3.
        /// </summary>
        private int MinPointCount { get; set; } = 3;
        private int MaxPointCount { get; set; } = 10;
        private bool ShowDistanceLabels { get; set; } = true;
        private bool ShowPointLabels { get; set; } = false;

        /// <summary>
        /// Each string in this tree is sent as a name filter in the geometry restriction of
        /// Settings; an empty tree sends no such restriction.
        /// </summary>
        private GH_Structure<GH_String> NameFilters { get; set; } = new GH_Structure<GH_String>();

        /// <summary>
        /// A null value means no plane restriction is sent and the menu offers to set one; a new
        /// component starts with WorldXY.
        /// </summary>
        private GH_Plane PlaneConstraint { get; set; } = new GH_Plane(Plane.WorldXY);

        /// <summary>
        /// Zero means Settings attaches no grid-snap entry to the plane restriction; the menu
        /// clamps negative input to zero.
        /// </summary>
        private double GridUnit { get; set; } = 0;

        /// <summary>
        /// Holds the default as a polyline curve; in ClosedPolyline mode the menu stores it without
        /// the repeated end point, and SolveInstance closes it again.
        /// </summary>
        private GH_Curve DefaultValueCurve;

        private ModeEnum Mode { get; set; } = ModeEnum.ClosedPolyline;


        public SdPointsDrawingInputComponent() : base("Points Input", defaultNickname,
            "Allow users to pick and edit individual points or a polyline in the viewer and retrieve the points or the polyline.")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            base.RegisterInputParams(pManager);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            base.RegisterOutputParams(pManager);
            pManager.AddGeometryParameter("Points", "P", "A list of points or a polylines defined in the online viewer scene.", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            base.SolveInstance(DA);

            // ParsedValue comes from the base class once base.SolveInstance has run, and it takes
            // precedence over the stored default.
            var valueChanged = ParsedValue != null;
            // The stored default is used only when no parsed value exists and the instance info
            // reports the process is not running on EC2.
            var noValueChangedGotAwsDefault = DefaultValueCurve != null && !SdForGhIocContainer.InstanceInfoAwsPublic.RunningOnEC2;
            var hasInputValue = valueChanged || noValueChangedGotAwsDefault;

            var points = new List<Point3d>();
            if (valueChanged)
            {
                for (var i = 0; i < ParsedValue.Points.Length; i++)
                {
                    var pointCoords = ParsedValue.Points[i];
                    // Reads indices 0 to 2 of each coordinate array; ValueDto.Validate enforces
                    // exactly three entries where it is called.
                    points.Add(new Point3d(pointCoords[0], pointCoords[1], pointCoords[2]));
                }
            }
            else if (noValueChangedGotAwsDefault)
            {
                var curve = DefaultValueCurve.Value;
                // Curves that are polylines give their vertices directly; a PolylineCurve that
                // fails this test is read point by point, and any other curve type leaves the list
                // empty.
                if (curve.TryGetPolyline(out var polyline))
                {
                    points.AddRange(polyline);
                }
                else if (curve is PolylineCurve polyCurve)
                {
                    for (var i = 0; i < polyCurve.PointCount; i++)
                    {
                        points.Add(polyCurve.Point(i));
                    }
                }
            }

            // The count limits apply only when a value exists. For example, with MinPointCount 3,
            // two points raise this warning and the output becomes an empty list.
            if (hasInputValue && points.Count < MinPointCount)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    $"At least {MinPointCount} points are required, the input data contains {points.Count} points, ignoring it.");
                points.Clear();
            }

            if (hasInputValue && points.Count > MaxPointCount)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    $"At most {MaxPointCount} points are allowed, the input data contains {points.Count} points, ignoring it.");
                points.Clear();
            }

            // An empty list is always emitted as a list, whatever the mode, so the polyline
            // branches below only see at least one point.
            if (points.Count == 0 || Mode == ModeEnum.Points)
            {
                DA.SetDataList(0, points);
                return;
            }

            if (Mode == ModeEnum.OpenPolyline)
            {
                var polyline = new Polyline(points);
                // The open polyline goes out as a single curve item on the list output.
                DA.SetData(0, new PolylineCurve(polyline));
                return;
            }

            if (Mode == ModeEnum.ClosedPolyline)
            {
                var polyline = new Polyline(points);
                // A closed result is ensured by appending the first point. For example, A,B,C
                // becomes A,B,C,A, while an input already ending at A is left alone.
                if (!polyline.IsClosed)
                    polyline.Add(points[0]);
                DA.SetData(0, new PolylineCurve(polyline));
                return;
            }

            // Reached only for a ModeEnum value outside the three handled ones, for example a
            // number read back from a file.
            throw new NotImplementedException($"Mode \"{Mode}\" not implemented yet.");
        }

        protected override Bitmap Icon => Properties.Resources.Points_Input_24;
        public override Guid ComponentGuid => GhParameterStaticComponentIds.ELVIDEX_POINTSINPUT_COMPONENT_ID;

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Every setting is written under a fixed key that Read looks up by the same name.
            writer.SetInt32("MinPointCount", MinPointCount);
            writer.SetInt32("MaxPointCount", MaxPointCount);
            writer.SetBoolean("ShowDistanceLabels", ShowDistanceLabels);
            writer.SetBoolean("ShowPointLabels", ShowPointLabels);

            // The name PlaneConstraint serves as a chunk when a plane is set and as a boolean
            // false item when it was cleared. This lets Read tell a cleared plane apart from a
            // file holding neither, which keeps the WorldXY default.
            PlaneConstraint?.Write(writer.CreateChunk("PlaneConstraint"));
            if (PlaneConstraint == null)
                writer.SetBoolean("PlaneConstraint", false);
            NameFilters.Write(writer.CreateChunk("NameFilters"));

            // Mode is stored as the text of its integer value, which Enum.TryParse in Read
            // accepts.
            writer.SetString("Mode", $"{(int)Mode}");

            // No chunk is written when there is no default curve, so Read leaves DefaultValueCurve
            // unchanged for such files.
            DefaultValueCurve?.Write(writer.CreateChunk("DefaultValue"));

            writer.SetDouble("GridUnit", GridUnit);

            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Each setting is overwritten only if its key exists, so keys missing from the file
            // keep the current property values.
            if (reader.ItemExists("GridUnit"))
                GridUnit = reader.GetDouble("GridUnit");

            if (reader.ChunkExists("DefaultValue"))
            {
                DefaultValueCurve = new GH_Curve();
                DefaultValueCurve.Read(reader.FindChunk("DefaultValue"));
            }

            // A string that fails to parse leaves Mode as it was.
            if (reader.ItemExists("Mode") &&
                Enum.TryParse(reader.GetString("Mode"), out ModeEnum mode))
                Mode = mode;

            if (reader.ChunkExists("NameFilters"))
                NameFilters.Read(reader.FindChunk("NameFilters"));

            // The boolean false item clears the plane first; a chunk found by the next check then
            // replaces it with the stored plane.
            if (reader.ItemExists("PlaneConstraint"))
                if (!reader.GetBoolean("PlaneConstraint"))
                    PlaneConstraint = null;

            if (reader.ChunkExists("PlaneConstraint"))
            {
                PlaneConstraint = new GH_Plane();
                PlaneConstraint.Read(reader.FindChunk("PlaneConstraint"));
            }

            if (reader.ItemExists("MaxPointCount"))
                MaxPointCount = reader.GetInt32("MaxPointCount");
            if (reader.ItemExists("MinPointCount"))
                MinPointCount = reader.GetInt32("MinPointCount");

            if (reader.ItemExists("ShowDistanceLabels"))
                ShowDistanceLabels = reader.GetBoolean("ShowDistanceLabels");
            if (reader.ItemExists("ShowPointLabels"))
                ShowPointLabels = reader.GetBoolean("ShowPointLabels");

            return base.Read(reader);
        }

        /// <summary>
        /// Lowers Mode to what MinPointCount allows. For example, Min 2 with ClosedPolyline becomes
        /// OpenPolyline, and Min 1 or 0 falls through to Points.
        /// </summary>
        private void ModeSanityCheck()
        {
            if (MinPointCount <= 2 && Mode == ModeEnum.ClosedPolyline)
                Mode = ModeEnum.OpenPolyline;
            if (MinPointCount <= 1 && Mode != ModeEnum.Points)
                Mode = ModeEnum.Points;
        }

        /// <summary>
        /// Used for settings that affect only Settings and not the solved output, so the file is
        /// flagged as changed without a recompute. OnPingDocument returns null when the component
        /// belongs to no document.
        /// </summary>
        private void MarkDocumentModified()
        {
            var doc = OnPingDocument();
            if (doc != null)
                doc.IsModified = true;
        }

        public override void AppendAdditionalMenuItems(ToolStripDropDown main_menu)
        {
            base.AppendAdditionalMenuItems(main_menu);

            main_menu.AddSeparator();

            // Choices and the current selection use the EnumMember labels of ModeEnum, and the
            // handler maps the chosen label back to the enum.
            main_menu.AddComboBoxSideMenu(
                "Mode",
                EnumExtensions.GetEnumMemberAttributeValues<ModeEnum>(),
                new List<string>(){ EnumExtensions.GetEnumMemberValue(Mode) },
                (selected, value) =>
                {
                    Mode = EnumExtensions.GetEnumMemberByAttributeValue<ModeEnum>(value);
                    // Raises the minimum to what each polyline mode needs, and then raises Max so
                    // that Min never exceeds it. For example, Max 2 with Closed polyline chosen
                    // yields Min 3 and Max 3.
                    if (Mode == ModeEnum.ClosedPolyline && MinPointCount <= 2)
                        MinPointCount = 3;
                    if (Mode == ModeEnum.OpenPolyline && MinPointCount <= 1)
                        MinPointCount = 2;
                    if (MinPointCount > MaxPointCount)
                        MaxPointCount = MinPointCount;
                    ExpireSolution(true);
                }, "Choose mode of drawing input", true, false);

            main_menu.AddNumberInputSideMenu("Min. point count",
                MinPointCount,
                val =>
                {
                    // The cast truncates any fraction; raising Max first keeps Min at most Max
                    // before ModeSanityCheck may lower the mode.
                    MinPointCount = (int)val;
                    if (MinPointCount > MaxPointCount)
                        MaxPointCount = MinPointCount;
                    ModeSanityCheck();
                    ExpireSolution(true);
                },
                failed_reason => { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, failed_reason); },
                min_value: 0, decimals: 0,
                tooltip: "The user will be asked to pick at least this number of points.");
            main_menu.AddNumberInputSideMenu("Max. point count",
                MaxPointCount,
                val =>
                {
                    // A lower Max pulls Min down with it. For example, Max set to 2 while Min is 3
                    // in ClosedPolyline gives Min 2, and ModeSanityCheck then switches to
                    // OpenPolyline.
                    MaxPointCount = (int)val;
                    if (MinPointCount > MaxPointCount)
                        MinPointCount = MaxPointCount;
                    ModeSanityCheck();
                    ExpireSolution(true);
                },
                failed_reason => { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, failed_reason); },
                min_value: 1, decimals: 0,
                tooltip: "The user will not be able to pick more than this number of points.");

            // Preselects the label entries whose flags are currently on.
            var selectedValueList = new List<string>();
            if (ShowPointLabels)
                selectedValueList.Add("Point locations");
            if (ShowDistanceLabels)
                selectedValueList.Add("Distances");
            main_menu.AddComboBoxSideMenu(
                "Show Labels",
                new List<string>(){ "Point locations", "Distances" },
                selectedValueList,
                (selected, value) =>
                {
                    // Each click toggles only the flag of the clicked entry; the labels do not
                    // touch the solved output, so the solution is not expired.
                    if (value == "Point locations")
                        ShowPointLabels = selected;
                    else if (value == "Distances")
                        ShowDistanceLabels = selected;

                    MarkDocumentModified();
                }, "Choose where to show labels.", false, false);

            if (PlaneConstraint == null)
                main_menu.AddButton("Set plane constraint",
                    (sender, e) =>
                    {
                        // Replaces the constraint with the plane GH_PlaneGetter returns; this only
                        // changes Settings, not the output.
                        PlaneConstraint = GH_PlaneGetter.GetPlane();
                        MarkDocumentModified();
                    },
                    "Use this to constrain point selection in the online viewer to a plane. Defaults to WorldXY.");
            else
            {
                // The tooltip shows the origin and normal of the current plane.
                var plane = PlaneConstraint.Value;
                main_menu.AddButton("Clear plane constraint",
                    (sender, e) =>
                    {
                        PlaneConstraint = null;
                        MarkDocumentModified();
                    }, $"Currently selected plane: Origin: {plane.Origin}, Normal: {plane.Normal}");

                // The grid unit is offered only while a plane is set, because Settings attaches
                // grid snapping only to the plane restriction.
                main_menu.AddNumberInputSideMenu("Grid unit (snapping)",
                    GridUnit,
                    val =>
                    {
                        GridUnit = val < 0 ? 0 : val;
                        MarkDocumentModified();
                    },
                    failed_reason => { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, failed_reason); },
                    min_value: 0,
                    decimals: 4,
                    tooltip: "Set the grid unit for snapping. Enter zero to enable automatic grid scaling.");
            }

            // NameFilters is passed in and edited in place, so the callback only needs to flag the
            // document.
            main_menu.AddMultilineTextEditItem(NameFilters, "Set geometry constraints",
                    () => { MarkDocumentModified(); },
                    "Specify filter criteria for selecting objects in the online viewer that are used to constrain point selection.");

            main_menu.AddSeparator();

            // The default value button records points now; once a default exists, the menu offers
            // to clear it instead.
            if (DefaultValueCurve == null)
                main_menu.AddButton("Default value",
                    (_, __) =>
                {
                    // Points are picked individually in Points mode, or when MinPointCount is
                    // below what the chosen polyline mode needs; otherwise they are picked as a
                    // polyline.
                    if (Mode == ModeEnum.Points ||
                        (MinPointCount <= 1 && Mode == ModeEnum.OpenPolyline) ||
                        (MinPointCount <= 2 && Mode == ModeEnum.ClosedPolyline))
                    {
                        // The minimum passed to the picker is clamped to at least 1, so Min 0
                        // still asks for one point.
                        var points = SdGetPoints.GetPoints((MinPointCount < 1) ? 1 : MinPointCount, MaxPointCount, false, false);
                        if (points != null)
                        {
                            DefaultValueCurve = new GH_Curve(new PolylineCurve(points));

                            ExpireSolution(true);
                        }
                    }
                    else
                    {
                        var points = SdGetPoints.GetPoints((MinPointCount < 1) ? 1 : MinPointCount, MaxPointCount, true, (Mode == ModeEnum.ClosedPolyline));
                        if (points != null)
                        {
                            var polyline = new Polyline(points);
                            // A closed pick drops its repeated end point so the stored default
                            // holds each vertex once. For example, A,B,C,A is stored as A,B,C, and
                            // SolveInstance closes it again.
                            if (Mode == ModeEnum.ClosedPolyline && polyline.IsClosed)
                                polyline.RemoveAt(polyline.Count - 1);

                            DefaultValueCurve = new GH_Curve(polyline.ToPolylineCurve());

                            ExpireSolution(true);
                        }
                    }
                }, "Set default value from a polyline.");
            else
                main_menu.AddButton("Clear default value",
                    (sender, e) =>
                    {
                        // Expires the solution because the fallback value for the output has
                        // changed.
                        DefaultValueCurve = null;
                        ExpireSolution(true);
                    }, null);

            main_menu.AddSeparator();
            main_menu.AddHelpButton(
                "https://help.example/doc/points-input", null);
        }

        public override JObject Settings
        {
            get
            {
                // Both flags stay null in Points mode; closed mode sets close to true and
                // autoClose to false, and open mode sets only close to false.
                bool? close = null, autoClose = null;
                // Both polyline modes are sent as "lines" and are told apart by the close flag.
                var mode = Mode == ModeEnum.Points ? "points" : "lines";
                if (Mode == ModeEnum.OpenPolyline)
                    close = false;
                if (Mode == ModeEnum.ClosedPolyline)
                {
                    close = true;
                    autoClose = false;
                }

                // Restrictions stays null when there is neither a plane nor any name filter.
                var generateRestrictions = NameFilters.Branches.Count > 0 || PlaneConstraint != null;
                List<ISettingsRestrictionDto> restrictions = null;
                if (generateRestrictions)
                {
                    restrictions = new();

                    // The plane is sent as its origin and its X and Y axis vectors, each as an
                    // x,y,z list; grid snapping is attached only for a non-zero GridUnit.
                    if (PlaneConstraint != null)
                        restrictions.Add(new SettingsRestrictionPlaneDto
                        {
                            Origin = new List<double>
                            {
                                PlaneConstraint.Value.OriginX,
                                PlaneConstraint.Value.OriginY,
                                PlaneConstraint.Value.OriginZ
                            },
                            VectorU = new List<double>
                            {
                                PlaneConstraint.Value.XAxis.X,
                                PlaneConstraint.Value.XAxis.Y,
                                PlaneConstraint.Value.XAxis.Z
                            },
                            VectorV = new List<double>
                            {
                                PlaneConstraint.Value.YAxis.X,
                                PlaneConstraint.Value.YAxis.Y,
                                PlaneConstraint.Value.YAxis.Z
                            },
                            GridSnapRestriction = GridUnit != 0
                                ? new SettingsRestrictionPlaneGridSnapDto
                                {
                                    GridUnit = GridUnit,
                                }
                                : null,
                        });

                    // Name filters are flattened by StructToList into one list for the geometry
                    // restriction.
                    if (NameFilters.Branches.Count > 0)
                        restrictions.Add(new SettingsRestrictionGeometryDto
                        {
                            NameFilter = StructToList(NameFilters)
                        });
                }

                return JObject.FromObject(new SettingsDto
                {
                    General = new SettingsGeneralDto
                    {
                        Options = new SettingsOptionsDto
                        {
                            ShowDistanceLabels = ShowDistanceLabels,
                            ShowPointLabels = ShowPointLabels,
                        }
                    },
                    Geometry = new SettingsGeometryDto
                    {
                        MinPoints = MinPointCount,
                        MaxPoints = MaxPointCount,
                        Close = close,
                        AutoClose = autoClose,
                        Mode = mode,
                    },
                    Restrictions = restrictions
                });
            }
        }

        /// <summary>
        /// Builds the JSON form {"points":[[x,y,z],...]} of the stored curve and returns null when
        /// there is no curve or it has no points. SetDefaultValue compares incoming JSON against
        /// this result.
        /// </summary>
        public override JObject DefaultValue
        {
            get
            {
                var curve = DefaultValueCurve?.Value;
                if (curve is null)
                    return null;

                var pointList = new List<Point3d>();

                // Uses the same extraction order as SolveInstance, polyline vertices first and
                // PolylineCurve points second.
                if (curve.TryGetPolyline(out var polyline))
                {
                    if (polyline.Count == 0)
                        return null;
                    pointList.AddRange(polyline);
                }
                else if (curve is PolylineCurve polyCurve)
                {
                    if (polyCurve.PointCount == 0)
                        return null;
                    for (var i = 0; i < polyCurve.PointCount; i++)
                    {
                        pointList.Add(polyCurve.Point(i));
                    }
                }

                // Builds one three-element array per point, the shape that ValueDto.Validate
                // requires.
                var points = new double[pointList.Count][];
                for (int i = 0; i < pointList.Count; i++)
                {
                    Point3d p = pointList[i];
                    points[i] = new[] { p.X, p.Y, p.Z };
                }

                return JObject.FromObject(new ValueDto
                {
                    Points = points
                });
            }
        }
        /// <summary>
        /// Applies the same emptiness checks as DefaultValue without building JSON, so an
        /// unreadable curve counts as not set.
        /// </summary>
        private bool IsDefaultValueSet
        {
            get
            {
                var curve = DefaultValueCurve?.Value;
                if (curve is null)
                    return false;

                if (curve.TryGetPolyline(out var polyline))
                    return polyline.Count > 0;

                if (curve is PolylineCurve polyCurve)
                    return polyCurve.PointCount > 0;

                return false;
            }
        }

        /// <summary>
        /// Returns true only when the default was replaced or cleared. When expire is set,
        /// ExpireSolution(false) runs after the change.
        /// </summary>
        public override bool SetDefaultValue(string strval, bool force, bool expire)
        {
            // An empty string clears the default only if one is set or force is given; otherwise
            // nothing changes and the result is false.
            if (string.IsNullOrEmpty(strval))
            {
                if (force || IsDefaultValueSet)
                {
                    DefaultValueCurve = null;
                    if (expire) ExpireSolution(false);
                    return true;
                }
                return false;
            }

            try
            {
                var jToken = JObject.Parse(strval);
                jToken.RemoveOrReplaceUndefined(false);

                // Unless force is given, JSON equal to the current DefaultValue leaves everything
                // untouched and returns false without expiring.
                if (!force && JToken.DeepEquals(jToken, DefaultValue))
                    return false;

                var value = jToken.ToObject<ValueDto>();
                // Validate throws on null points or on any point without exactly three
                // coordinates; that error, like a parse failure, is caught below.
                value.Validate();

                var points = value.Points.Select(p => new Point3d(p[0], p[1], p[2])).ToList();
                // The given points are stored as an open PolylineCurve in the given order.
                DefaultValueCurve = new GH_Curve(new PolylineCurve(points));
                if (expire) ExpireSolution(false);
                return true;
            }
            catch (Exception e)
            {
                // Every failure in parsing, conversion or validation is rethrown as
                // ArgumentOutOfRangeException carrying the input text, with the original error as
                // inner exception.
                throw new ArgumentOutOfRangeException($"Could not convert value \"{strval}\" to type {typeof(ValueDto)}", e);
            }
        }

        /// <summary>
        /// The EnumMember values are the labels shown in the mode menu, while Write stores the
        /// integer value.
        /// </summary>
        protected enum ModeEnum
        {
            [System.Runtime.Serialization.EnumMember(Value = "Points")]
            Points,
            [System.Runtime.Serialization.EnumMember(Value = "Open polyline")]
            OpenPolyline,
            [System.Runtime.Serialization.EnumMember(Value = "Closed polyline")]
            ClosedPolyline,
        }

        /// <summary>
        /// Root object of the Settings JSON; the JsonProperty names set the keys sent out.
        /// </summary>
        protected class SettingsDto
        {
            [JsonProperty("general")]
            public SettingsGeneralDto General { get; set; }

            [JsonProperty("geometry")]
            public SettingsGeometryDto Geometry { get; set; }

            [JsonProperty("restrictions")]
            public List<ISettingsRestrictionDto> Restrictions { get; set; }
        }
        protected class SettingsGeneralDto
        {
            [JsonProperty("options")]
            public SettingsOptionsDto Options { get; set; }
        }
        protected class SettingsOptionsDto
        {
            [JsonProperty("showDistanceLabels")]
            public bool ShowDistanceLabels { get; set; }
            [JsonProperty("showPointLabels")]
            public bool ShowPointLabels { get; set; }

        }
        /// <summary>
        /// Mirrors the point-count limits and mode flags computed in Settings; Close and AutoClose
        /// are nullable so Points mode can leave them unset.
        /// </summary>
        protected class SettingsGeometryDto
        {
            [JsonProperty("minPoints")]
            public int MinPoints { get; set; }
            [JsonProperty("maxPoints")]
            public int MaxPoints { get; set; }
            [JsonProperty("close")]
            public bool? Close { get; set; }
            [JsonProperty("autoClose")]
            public bool? AutoClose { get; set; }
            [JsonProperty("mode")]
            public string Mode { get; set; }
        }
        /// <summary>
        /// Each restriction fixes Type as a read-only discriminator, "plane" or "geometry".
        /// </summary>
        protected interface ISettingsRestrictionDto
        {
            [JsonProperty("type")]
            string Type { get; }
        }
        protected class SettingsRestrictionPlaneDto: ISettingsRestrictionDto
        {
            [JsonProperty("type")]
            public string Type { get => "plane"; }
            [JsonProperty("origin")]
            public List<double> Origin { get; set; }
            [JsonProperty("vector_u")]
            public List<double> VectorU { get; set; }
            [JsonProperty("vector_v")]
            public List<double> VectorV { get; set; }

            [JsonProperty("gridSnapRestriction")]
            public SettingsRestrictionPlaneGridSnapDto GridSnapRestriction { get; set; }
        }
        /// <summary>
        /// Attached to a plane restriction only when GridUnit is non-zero.
        /// </summary>
        protected class SettingsRestrictionPlaneGridSnapDto
        {
            [JsonProperty("gridUnit")]
            public double GridUnit { get; set; }
        }
        protected class SettingsRestrictionGeometryDto: ISettingsRestrictionDto
        {
            [JsonProperty("type")]
            public string Type { get => "geometry"; }
            [JsonProperty("nameFilter")]
            public List<string> NameFilter { get; set; }
        }

        /// <summary>
        /// JSON shape shared by DefaultValue, SetDefaultValue and ParsedValue: one x,y,z array per
        /// point.
        /// </summary>
        public class ValueDto : ISdJsonInputValue
        {
            [JsonProperty("points")]
            public double[][] Points { get; set; }

            /// <summary>
            /// Throws on the first problem found: a null array, or a point whose length is not 3.
            /// </summary>
            public void Validate()
            {
                if (Points == null) throw new Exception("Points cannot be null");
                foreach (var p in Points) if (p.Length != 3) throw new Exception("Each point must have 3 elements");
            }
        }
    }
}

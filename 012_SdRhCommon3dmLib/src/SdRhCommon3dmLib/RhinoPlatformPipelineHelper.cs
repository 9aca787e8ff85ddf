/*
 * Turns pipeline data requests into interactive Rhino input, and bakes pipeline data back into a
 * Rhino document. Get finds a getter first by the context's concrete type, or else by its
 * parameter type code, using two maps built in the constructor, and runs it on Rhino's UI thread.
 * Getters either let the user select document objects that pass a filter delegate (GetGeometry) or
 * call prompt helpers such as GetBox once or in a loop. Selected objects are converted to rhino3dm
 * form, with their attributes, before being returned. Bake converts each item back to RhinoCommon,
 * pushes it into the bake repository, and runs the repository's bake command once if anything was
 * pushed.
 */
using System;
using System.Collections.Generic;
using ElviDex.Common.Attributes;
using ElviDex.Common.Rhino.Attributes;
using ElviDex.OS;
using ElviDex.Public.Model;
using ElviDex.Public.Pipeline;
using ElviDex.Public.Rhino.Baking;
using ElviDex.Public.Rhino.Pipeline;
using ElviDex.Public.Rhino.Ui;
using IxvoNia;

namespace SdRhCommon3dmLib
{
    public partial class RhinoPlatformPipelineHelper : IRhinoPlatformPipelineHelper
    {
        /// <summary>
        /// Maps a concrete geometry type to the lambda that collects values of it. The lambdas call
        /// instance methods, so they use the dependencies assigned in the constructor at the time
        /// they run. Polyline has an entry here but no parameter type code maps to it, so it is
        /// reached only when the context names Polyline as its Type.
        /// </summary>
        private Dictionary<Type, Func<IPlatformPipelineDataContext, IPlatformPipelineGetResultUntyped>>
            MapTypeToGetter;

        /// <summary>
        /// Used only when the context carries no concrete Type. It turns a parameter type code into
        /// the key for MapTypeToGetter; for example File resolves to Bitmap and then to
        /// GetBitmapValue.
        /// </summary>
        private Dictionary<ParamTypeCodes, Type> MapParamTypeToR3GType;

        public RhinoPlatformPipelineHelper(IBakeRepository bakeRepository, IRhCommon3dmConverter rhCommon3dmConverter,
            IPlatformPipelineComponentFactory platformPipelineComponentFactory,
            IRhObjectAttributeConverter rhObjectAttributeConverter, IFilesystemUtils fileSystemUtils)
        {
            MapParamTypeToR3GType = new Dictionary<ParamTypeCodes, Type>
            {
                {ParamTypeCodes.Box, typeof(Rhino.Geometry.Box)},
                {ParamTypeCodes.Brep, typeof(Rhino.Geometry.Brep)},
                {ParamTypeCodes.Circle, typeof(Rhino.Geometry.Circle)},
                {ParamTypeCodes.Curve, typeof(Rhino.Geometry.Curve)},
                {ParamTypeCodes.Line, typeof(Rhino.Geometry.Line)},
                {ParamTypeCodes.Mesh, typeof(Rhino.Geometry.Mesh)},
                {ParamTypeCodes.Plane, typeof(Rhino.Geometry.Plane)},
                {ParamTypeCodes.Point, typeof(Rhino.Geometry.Point3d)},
                {ParamTypeCodes.Rectangle, typeof(Rhino.Geometry.Rectangle3d)},
                {ParamTypeCodes.Surface, typeof(Rhino.Geometry.Surface)},
                {ParamTypeCodes.Vector, typeof(Rhino.Geometry.Vector3d)},
                {ParamTypeCodes.File, typeof(System.Drawing.Bitmap)}
            };

            // Stored before MapTypeToGetter is built; every getter and the bake path read these
            // properties when they run.
            BakeRepository = bakeRepository;
            RhCommon3dmConverter = rhCommon3dmConverter;
            PlatformPipelineComponentFactory = platformPipelineComponentFactory;
            RhObjectAttributeConverter = rhObjectAttributeConverter;
            FileSystemUtils = fileSystemUtils;
            // Rectangle is given a null filter, so a rectangle list is drawn through repeated
            // prompts rather than picked from the document. Box, Plane, Vector and Bitmap use no
            // filter at all.
            MapTypeToGetter = new Dictionary<Type, Func<IPlatformPipelineDataContext, IPlatformPipelineGetResultUntyped>>
            {
                {typeof(Rhino.Geometry.Box), context => GetBoxes(context)},
                {typeof(Rhino.Geometry.Brep), context => GetGeometry("brep", FilterBrep, context)},
                {typeof(Rhino.Geometry.Circle), context => GetCircles(FilterCircle, context)},
                {typeof(Rhino.Geometry.Curve), context => GetGeometry("curve", FilterCurve, context)},
                {typeof(Rhino.Geometry.Line), context => GetLines(FilterLine, context)},
                {typeof(Rhino.Geometry.Mesh), context => GetGeometry("mesh", FilterMesh, context)},
                {typeof(Rhino.Geometry.Plane), context => GetPlanes(context)},
                {typeof(Rhino.Geometry.Point3d), context => GetGeometry("point", FilterPoint, context)},
                {typeof(Rhino.Geometry.Polyline), context => GetPolylines(FilterPolyline, context)},
                {typeof(Rhino.Geometry.Rectangle3d), context => GetRectangles(null, context)},
                {typeof(Rhino.Geometry.Surface), context => GetGeometry("surface", FilterSurface, context)},
                {typeof(Rhino.Geometry.Vector3d), context => GetVectors(context)},
                {typeof(System.Drawing.Bitmap), context => GetBitmapValue(context)}
            };
        }

        /// <summary>
        /// Receives the objects pushed by BakeRhino3dmObject; its BakeCommandName is the command
        /// run afterwards to add them to the document.
        /// </summary>
        private IBakeRepository BakeRepository { get; set; }

        private IRhCommon3dmConverter RhCommon3dmConverter { get; set; }

        private IPlatformPipelineComponentFactory PlatformPipelineComponentFactory { get; set; }

        private IRhObjectAttributeConverter RhObjectAttributeConverter { get; set; }

        private IFilesystemUtils FileSystemUtils { get; set; }

        /// <summary>
        /// Accepts only curve geometry that TryGetCircle recognizes within the document's model
        /// absolute tolerance, and hands back the Circle. componentIndex is ignored, as it is in
        /// every filter here.
        /// </summary>
        private bool FilterCircle(Rhino.DocObjects.RhinoObject rhObject, Rhino.Geometry.GeometryBase geometry,
            Rhino.Geometry.ComponentIndex componentIndex, out object obj)
        {
            obj = null;

            if (geometry == null)
                return false;
            if (geometry.ObjectType != Rhino.DocObjects.ObjectType.Curve)
                return false;

            var curve = (Rhino.Geometry.Curve) geometry;
            // The tolerance comes from the object's own document, so this filter needs a non-null
            // rhObject that belongs to a document.
            var tolerance = rhObject.Document.ModelAbsoluteTolerance;
            if (curve.TryGetCircle(out var circle, tolerance))
                obj = circle;

            // A Circle is a struct, so once it is boxed into obj, obj is non-null exactly when
            // TryGetCircle succeeded.
            return obj != null;
        }

        /// <summary>
        /// Passes any curve geometry through unchanged; all other object types are rejected.
        /// </summary>
        private bool FilterCurve(Rhino.DocObjects.RhinoObject rhObject,
            Rhino.Geometry.GeometryBase geometry, Rhino.Geometry.ComponentIndex componentIndex, out object obj)
        {
            obj = null;

            if (geometry == null)
                return false;
            if (geometry.ObjectType != Rhino.DocObjects.ObjectType.Curve)
                return false;

            obj = (Rhino.Geometry.Curve) geometry;
            return true;
        }

        /// <summary>
        /// Accepts a curve only if it converts to a polyline with exactly two points, then rebuilds
        /// it as a Line. A three-point polyline is rejected at the count check, and a curve that
        /// TryGetPolyline cannot convert (an arc, for example) fails here.
        /// </summary>
        private bool FilterLine(Rhino.DocObjects.RhinoObject rhObject,
            Rhino.Geometry.GeometryBase geometry, Rhino.Geometry.ComponentIndex componentIndex, out object obj)
        {
            obj = null;

            if (geometry == null)
                return false;
            if (geometry.ObjectType != Rhino.DocObjects.ObjectType.Curve)
                return false;

            if (((Rhino.Geometry.Curve) geometry).TryGetPolyline(out var polyline))
            {
                if (polyline.Count != 2)
                    return false;

                var line = new Rhino.Geometry.Line(polyline[0], polyline[1]);
                obj = line;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts point objects and returns their location as a new Point3d, built from X, Y and
        /// Z, rather than returning the Point geometry object.
        /// </summary>
        private bool FilterPoint(Rhino.DocObjects.RhinoObject rhObject,
            Rhino.Geometry.GeometryBase geometry, Rhino.Geometry.ComponentIndex componentIndex, out object obj)
        {
            obj = null;

            if (geometry == null)
                return false;
            if (geometry.ObjectType != Rhino.DocObjects.ObjectType.Point)
                return false;

            var point = (Rhino.Geometry.Point) geometry;
            obj = new Rhino.Geometry.Point3d(point.Location.X, point.Location.Y, point.Location.Z);
            return true;
        }

        /// <summary>
        /// Accepts any curve that TryGetPolyline can express as a polyline, whatever its point
        /// count, so two-point curves match here as well as in FilterLine.
        /// </summary>
        private bool FilterPolyline(Rhino.DocObjects.RhinoObject rhObject,
            Rhino.Geometry.GeometryBase geometry, Rhino.Geometry.ComponentIndex componentIndex, out object obj)
        {
            obj = null;

            if (geometry == null)
                return false;
            if (geometry.ObjectType != Rhino.DocObjects.ObjectType.Curve)
                return false;

            if (((Rhino.Geometry.Curve) geometry).TryGetPolyline(out var polyline))
                obj = polyline;
            return obj != null;
        }

        /// <summary>
        /// Folds Rhino command results into the pipeline's four states. Both cancel kinds become
        /// CANCEL. Failure, UnknownCommand, ExitRhino and any value not listed become FAILURE.
        /// </summary>
        private PlatformPipelineGetResultEnum ConvertGetResult(Rhino.Commands.Result result)
        {
            switch (result)
            {
                case Rhino.Commands.Result.Cancel:
                case Rhino.Commands.Result.CancelModelessDialog:
                    return PlatformPipelineGetResultEnum.CANCEL;
                case Rhino.Commands.Result.Failure:
                case Rhino.Commands.Result.UnknownCommand:
                case Rhino.Commands.Result.ExitRhino:
                    return PlatformPipelineGetResultEnum.FAILURE;
                case Rhino.Commands.Result.Nothing:
                    return PlatformPipelineGetResultEnum.NOTHING;
                case Rhino.Commands.Result.Success:
                    return PlatformPipelineGetResultEnum.SUCCESS;
                default:
                    return PlatformPipelineGetResultEnum.FAILURE;
            }
        }

        /// <summary>
        /// Collects points with SdGetCurve until a Get no longer returns Success or the curve
        /// reports itself periodic, then builds the curve from the collected points.
        /// </summary>
        private Rhino.Geometry.Curve GetCurve()
        {
            var gc = new SdGetCurve();
            gc.SetCommandPrompt("Pick first curve point");
            gc.Get();
            gc.SetCommandPrompt("Pick next curve point");
            // The first Get happens before the loop, so a cancel on the first prompt ends the loop
            // without adding any point.
            while (gc.CommandResult() == Rhino.Commands.Result.Success)
            {
                gc.CollectedPoints.Add(gc.Point());
                gc.Get();
                if (gc.IsPeriodic)
                    break;
            }

            return gc.GetCurve();
        }

        /// <summary>
        /// Lets the user pick existing document objects. The filter delegate is used twice: Rhino's
        /// picker uses it to decide which objects can be selected, and it is called again
        /// afterwards to get the converted value, because the picker's filter discards that value.
        /// </summary>
        private IPlatformPipelineGetResultUntyped GetGeometry(string name,
            TryCastRhinoObjectDelegate objectFilter, IPlatformPipelineDataContext options)
        {
            var tupleObjectsAndAttributes =
                new List<Tuple<object, ISdObjectAttributes>>();
            var result = PlatformPipelineComponentFactory.CreatePlatformPipelineDataCollectionUntyped();

            // select geometry
            var selectMessage = "Select " + name + " elements";
            var selectSubObjects = true;
            var resultRhino = Rhino.Commands.Result.Nothing;
            Rhino.DocObjects.ObjRef[] objrefs = new Rhino.DocObjects.ObjRef[] { };

            var selectMode = options.GetSetting(PlatformPipelineDataContextSettingName.SELECT_MODE);
            if (selectMode != null)
                selectMode = selectMode.ToLowerInvariant();

            // An ITEM structure allows one pick. Every other structure allows multiple picks, with
            // sub-objects selectable in both cases.
            if (options.Structure == ParamDataStructure.ITEM)
            {
                resultRhino = Rhino.Input.RhinoGet.GetOneObject(selectMessage, selectSubObjects,
                    new Rhino.Input.Custom.GetObjectGeometryFilter(
                        new GenericGetObjectGeometryFilter(objectFilter).Filter),
                    out var oneObjref);
                objrefs = new[] {oneObjref};
            }
            else
            {
                resultRhino = Rhino.Input.RhinoGet.GetMultipleObjects(selectMessage, selectSubObjects,
                    new Rhino.Input.Custom.GetObjectGeometryFilter(
                        new GenericGetObjectGeometryFilter(objectFilter).Filter),
                    out objrefs);
            }

            // When the selection does not succeed, an empty collection is returned with the mapped
            // status, so an Escape comes back as CANCEL rather than as an error.
            if (resultRhino != Rhino.Commands.Result.Success)
                return PlatformPipelineComponentFactory.CreateGetResult(result, ConvertGetResult(resultRhino));

            if (objrefs != null)
            {
                foreach (var objref in objrefs)
                {
                    if (objref == null)
                        continue;

                    // The filter runs on the whole RhinoObject's geometry with
                    // ComponentIndex.Unset, not on the picked sub-object.
                    var rhinoObject = objref.Object();

                    if (objectFilter(rhinoObject, rhinoObject.Geometry, Rhino.Geometry.ComponentIndex.Unset,
                        out var obj))
                    {
                        // get object attributes
                        ISdObjectAttributes attributes =
                            RhObjectAttributeConverter.ConvertRhinoObjectAttributesToSdObjectAttributes(rhinoObject,
                                options.AttributeInclusion, null);

                        tupleObjectsAndAttributes.Add(new Tuple<object, ISdObjectAttributes>(obj, attributes));
                    }
                }
            }

            // Only values the converter recognizes as RhinoCommon objects are converted and added.
            // Unrecognized values, and conversions that return null, are dropped without any
            // error.
            foreach (var tuple in tupleObjectsAndAttributes)
            {
                var obj = tuple.Item1;
                var attributes = tuple.Item2;

                // need to convert from RhinoCommon to rhino3dm?
                if (RhCommon3dmConverter.IsRCommonObject(obj))
                {
                    // convert it to 3dm!
                    var o = RhCommon3dmConverter.ConvertObjectToR3dm(obj);
                    if (o != null)
                        result.Add(o, attributes);
                }
            }

            // resultRhino can only be Success here, so the status is SUCCESS even when every
            // picked object was dropped and the collection is empty.
            return PlatformPipelineComponentFactory.CreateGetResult(result, ConvertGetResult(resultRhino));
        }

        /// <summary>
        /// Reports SUCCESS whatever FileSystemUtils returns; the returned value is added to the
        /// collection as it is, with no attributes.
        /// </summary>
        private IPlatformPipelineGetResultUntyped GetBitmapValue(IPlatformPipelineDataContext context)
        {
            var bmp = FileSystemUtils.GetBitmapFromFile();
            return CreateGetResultFromSingleGenericObject(bmp, null, PlatformPipelineGetResultEnum.SUCCESS);
        }

        /// <summary>
        /// Adds every object with null attributes. An empty sequence gives an empty collection that
        /// still carries the given status.
        /// </summary>
        private IPlatformPipelineGetResultUntyped
            CreateGetResultFromCollection(IEnumerable<object> objects, PlatformPipelineGetResultEnum result)
        {
            var collection = PlatformPipelineComponentFactory.CreatePlatformPipelineDataCollectionUntyped();
            foreach (var o in objects)
                collection.Add(o, null);
            return PlatformPipelineComponentFactory.CreateGetResult(collection, result);
        }

        /// <summary>
        /// Wraps one object and its attributes in a new collection; o is added without a null
        /// check.
        /// </summary>
        private IPlatformPipelineGetResultUntyped CreateGetResultFromSingleGenericObject(object o,
            ISdObjectAttributes attributes, PlatformPipelineGetResultEnum result)
        {
            var collection = PlatformPipelineComponentFactory.CreatePlatformPipelineDataCollectionUntyped();
            collection.Add(o, attributes);
            return PlatformPipelineComponentFactory.CreateGetResult(collection, result);
        }

        /// <summary>
        /// context.Type wins over ParameterType. For example, with Type null and ParameterType
        /// Point the lookup goes Point to Point3d to GetGeometry("point", FilterPoint). A Type that
        /// is missing from MapTypeToGetter gives null, and the parameter code is not tried instead.
        /// </summary>
        private Func<IPlatformPipelineDataContext, IPlatformPipelineGetResultUntyped>
            GetGetter(IPlatformPipelineDataContext context)
        {
            var type = context.Type;
            if (type == null && !MapParamTypeToR3GType.TryGetValue(context.ParameterType, out type))
                return null;
            if (MapTypeToGetter.TryGetValue(type, out var getter))
                return getter;
            return null;
        }

        /// <summary>
        /// Throws ArgumentException naming the Type, or the parameter code when Type is null, when
        /// no getter exists. The getter then runs through RhinoAppUtils.InvokeOnRhinoUiThread so
        /// that its prompts run on Rhino's UI thread.
        /// </summary>
        public IPlatformPipelineGetResultUntyped Get(IPlatformPipelineDataContext context)
        {
            var getter = GetGetter(context);
            if (getter == null)
                throw new ArgumentException("Rhino getter for " +
                                            (context.Type != null
                                                ? context.Type.ToString()
                                                : context.ParameterType.ToString()) +
                                            " is not implemented.");
            // perform get on rhino main ui thread!
            return RhinoAppUtils.InvokeOnRhinoUiThread(() => getter(context));
        }

        /// <summary>
        /// Uses the same lookup as Get without prompting, so a true result means Get will not throw
        /// for an unsupported type.
        /// </summary>
        public bool IsTypeSupportedForGet(IPlatformPipelineDataContext context)
        {
            return GetGetter(context) != null;
        }

        /// <summary>
        /// ITEM prompts once. Other structures keep prompting until the user cancels, and any
        /// non-success result other than a cancel just leads to another prompt. resultRhino starts
        /// at Success so the loop runs at least once.
        /// </summary>
        private IPlatformPipelineGetResultUntyped GetBoxes(IPlatformPipelineDataContext context)
        {
            var objects = new List<object>();

            var resultRhino = Rhino.Commands.Result.Success;
            if (context.Structure == ParamDataStructure.ITEM)
            {
                var o = GetBox(out resultRhino);
                if (resultRhino == Rhino.Commands.Result.Success)
                    objects.Add(o);
            }
            else
            {
                while (resultRhino != Rhino.Commands.Result.Cancel &&
                       resultRhino != Rhino.Commands.Result.CancelModelessDialog)
                {
                    var o = GetBox(out resultRhino);
                    if (resultRhino == Rhino.Commands.Result.Success)
                        objects.Add(o);
                }
            }

            // The status is always SUCCESS. In list mode the cancel only ends the loop, and in
            // ITEM mode a cancelled prompt gives an empty SUCCESS collection.
            return CreateGetResultFromCollection(objects, PlatformPipelineGetResultEnum.SUCCESS);
        }

        /// <summary>
        /// Same prompt pattern as GetBoxes. Starting from Nothing still enters the loop, because
        /// only the two cancel results stop it.
        /// </summary>
        private IPlatformPipelineGetResultUntyped GetPlanes(IPlatformPipelineDataContext context)
        {
            var objects = new List<object>();

            var resultRhino = Rhino.Commands.Result.Nothing;
            if (context.Structure == ParamDataStructure.ITEM)
            {
                var o = GetOnePlane(out resultRhino);
                if (resultRhino == Rhino.Commands.Result.Success)
                    objects.Add(o);
            }
            else
            {
                while (resultRhino != Rhino.Commands.Result.Cancel &&
                       resultRhino != Rhino.Commands.Result.CancelModelessDialog)
                {
                    var o = GetOnePlane(out resultRhino);
                    if (resultRhino == Rhino.Commands.Result.Success)
                        objects.Add(o);
                }
            }

            return CreateGetResultFromCollection(objects, PlatformPipelineGetResultEnum.SUCCESS);
        }

        /// <summary>
        /// In list mode, a non-null filter switches to selecting existing objects through
        /// GetGeometry. The constructor passes null, so rectangles are always drawn through
        /// prompts.
        /// </summary>
        private IPlatformPipelineGetResultUntyped GetRectangles(TryCastRhinoObjectDelegate objectFilter,
            IPlatformPipelineDataContext context)
        {
            var objects = new List<object>();

            var resultRhino = Rhino.Commands.Result.Nothing;
            if (context.Structure == ParamDataStructure.ITEM)
            {
                var o = GetOneRectangle(out resultRhino);
                if (resultRhino == Rhino.Commands.Result.Success)
                    objects.Add(o);
            }
            else
            {
                if (objectFilter != null)
                    return GetGeometry("rectangle", objectFilter, context);
                while (resultRhino != Rhino.Commands.Result.Cancel &&
                       resultRhino != Rhino.Commands.Result.CancelModelessDialog)
                {
                    var o = GetOneRectangle(out resultRhino);
                    if (resultRhino == Rhino.Commands.Result.Success)
                        objects.Add(o);
                }
            }

            return CreateGetResultFromCollection(objects, PlatformPipelineGetResultEnum.SUCCESS);
        }

        /// <summary>
        /// ITEM draws one circle through a prompt. In list mode the FilterCircle passed by the
        /// constructor makes this select existing circular curves through GetGeometry, and the
        /// prompt loop below is not reached.
        /// </summary>
        private IPlatformPipelineGetResultUntyped GetCircles(TryCastRhinoObjectDelegate objectFilter,
            IPlatformPipelineDataContext context)
        {
            var objects = new List<object>();

            var resultRhino = Rhino.Commands.Result.Nothing;
            if (context.Structure == ParamDataStructure.ITEM)
            {
                var o = GetOneCircle(out resultRhino);
                if (resultRhino == Rhino.Commands.Result.Success)
                    objects.Add(o);
            }
            else
            {
                if (objectFilter != null)
                    return GetGeometry("circle", objectFilter, context);
                while (resultRhino != Rhino.Commands.Result.Cancel &&
                       resultRhino != Rhino.Commands.Result.CancelModelessDialog)
                {
                    var o = GetOneCircle(out resultRhino);
                    if (resultRhino == Rhino.Commands.Result.Success)
                        objects.Add(o);
                }
            }

            return CreateGetResultFromCollection(objects, PlatformPipelineGetResultEnum.SUCCESS);
        }

        /// <summary>
        /// Mirrors GetCircles: one drawn polyline for ITEM, otherwise selection through
        /// FilterPolyline and GetGeometry.
        /// </summary>
        private IPlatformPipelineGetResultUntyped GetPolylines(TryCastRhinoObjectDelegate objectFilter,
            IPlatformPipelineDataContext context)
        {
            var objects = new List<object>();

            var resultRhino = Rhino.Commands.Result.Nothing;
            if (context.Structure == ParamDataStructure.ITEM)
            {
                var o = GetOnePolyline(out resultRhino);
                if (resultRhino == Rhino.Commands.Result.Success)
                    objects.Add(o);
            }
            else
            {
                if (objectFilter != null)
                    return GetGeometry("polyline", objectFilter, context);
                while (resultRhino != Rhino.Commands.Result.Cancel &&
                       resultRhino != Rhino.Commands.Result.CancelModelessDialog)
                {
                    var o = GetOnePolyline(out resultRhino);
                    if (resultRhino == Rhino.Commands.Result.Success)
                        objects.Add(o);
                }
            }

            return CreateGetResultFromCollection(objects, PlatformPipelineGetResultEnum.SUCCESS);
        }

        /// <summary>
        /// Mirrors GetCircles: one drawn line for ITEM, otherwise selection of two-point curves
        /// through FilterLine and GetGeometry.
        /// </summary>
        private IPlatformPipelineGetResultUntyped GetLines(TryCastRhinoObjectDelegate objectFilter,
            IPlatformPipelineDataContext context)
        {
            var objects = new List<object>();

            var resultRhino = Rhino.Commands.Result.Nothing;
            if (context.Structure == ParamDataStructure.ITEM)
            {
                var o = GetOneLine(out resultRhino);
                if (resultRhino == Rhino.Commands.Result.Success)
                    objects.Add(o);
            }
            else
            {
                if (objectFilter != null)
                    return GetGeometry("line", objectFilter, context);
                while (resultRhino != Rhino.Commands.Result.Cancel &&
                       resultRhino != Rhino.Commands.Result.CancelModelessDialog)
                {
                    var o = GetOneLine(out resultRhino);
                    if (resultRhino == Rhino.Commands.Result.Success)
                        objects.Add(o);
                }
            }

            return CreateGetResultFromCollection(objects, PlatformPipelineGetResultEnum.SUCCESS);
        }

        /// <summary>
        /// Unlike the other prompt getters, ITEM reports the real outcome. A cancelled prompt
        /// returns an empty collection with status CANCEL instead of SUCCESS.
        /// </summary>
        private IPlatformPipelineGetResultUntyped GetVectors(IPlatformPipelineDataContext context)
        {
            var objects = new List<object>();

            var resultRhino = Rhino.Commands.Result.Success;
            if (context.Structure == ParamDataStructure.ITEM)
            {
                var o = GetOneVector(out resultRhino);
                if (resultRhino == Rhino.Commands.Result.Success)
                    return CreateGetResultFromSingleGenericObject(o, null, PlatformPipelineGetResultEnum.SUCCESS);
                return CreateGetResultFromCollection(objects, ConvertGetResult(resultRhino));
            }

            // The list loop starts from the Success value set above and ends only on a cancel,
            // after which the collected vectors are returned as SUCCESS.
            while (resultRhino != Rhino.Commands.Result.Cancel &&
                   resultRhino != Rhino.Commands.Result.CancelModelessDialog)
            {
                var o = GetOneVector(out resultRhino);
                if (resultRhino == Rhino.Commands.Result.Success)
                    objects.Add(o);
            }

            return CreateGetResultFromCollection(objects, PlatformPipelineGetResultEnum.SUCCESS);
        }

        /// <summary>
        /// Checks only context.Type; ParameterType is not consulted, so a context with only a
        /// parameter code depends on how IsR3dmType treats a null type.
        /// </summary>
        public bool IsTypeSupportedForBake(IPlatformPipelineDataContext context)
        {
            return RhCommon3dmConverter.IsR3dmType(context.Type);
        }

        /// <summary>
        /// An unsupported type gives a result with count 0, and the document is not touched.
        /// </summary>
        public IPlatformPipelineBakeResult Bake(IPlatformPipelineDataCollectionUntyped typedCollection,
            IPlatformPipelineDataContext context, Rhino.RhinoDoc doc)
        {
            if (IsTypeSupportedForBake(context))
                return BakeRhino3dmObject(typedCollection, context, doc);

            return PlatformPipelineComponentFactory.CreateBakeResult(0);
        }

        private IPlatformPipelineBakeResult BakeRhino3dmObject(IPlatformPipelineDataCollectionUntyped collection,
            IPlatformPipelineDataContext context, Rhino.RhinoDoc doc)
        {
            var bakedCount = 0;

            // Each item's value is converted back to RhinoCommon. A failed conversion gives a null
            // type, which is passed on to IsTypeSupported through the null-conditional operator.
            foreach (var item in collection)
            {
                var rcObject = RhCommon3dmConverter.ConvertObjectToRhinoCommon(item.Value);

                if (BakeRepository.IsTypeSupported(rcObject?.GetType()))
                {
                    Rhino.DocObjects.ObjectAttributes objectAttributes = null;
                    // Rhino attributes are built only when the item has attributes and the context
                    // says which to include; otherwise objectAttributes stays null for Push. The
                    // conversion uses doc, so it runs on the UI thread.
                    if (item.Attributes != null && context.AttributeInclusion != null)
                        objectAttributes = RhinoAppUtils.InvokeOnRhinoUiThread(() =>
                            RhObjectAttributeConverter.ConvertSdObjectAttributesToRhinoObjectAttributes(
                                item.Attributes,
                                context.AttributeInclusion, doc));

                    // bakedCount counts only the pushes that returned true, so the reported number
                    // can be lower than the size of the collection.
                    var bakeResult = BakeRepository.Push(rcObject, objectAttributes);
                    if (bakeResult)
                        bakedCount++;
                }
            }

            // The bake command runs once for the whole batch, after all pushes. The "-_" prefix is
            // Rhino's scripted form of a command, so it runs without dialogs under its English
            // name. The count returned below reflects the pushes, not the outcome of the command.
            if (bakedCount > 0)
            {
                // bake geometry by triggering rhino command
                Rhino.RhinoApp.InvokeOnUiThread(new Action(() =>
                    Rhino.RhinoApp.RunScript("-_" + BakeRepository.BakeCommandName, true)));
            }

            return PlatformPipelineComponentFactory.CreateBakeResult(bakedCount);
        }

        private partial class GenericGetObjectGeometryFilter
        {
            /// <summary>
            /// Adapts a four-argument filter delegate to the three-argument signature that
            /// GetObjectGeometryFilter expects.
            /// </summary>
            public GenericGetObjectGeometryFilter(TryCastRhinoObjectDelegate caster)
            {
                this.caster = caster;
            }

            public bool Filter(Rhino.DocObjects.RhinoObject rhObject, Rhino.Geometry.GeometryBase geometry,
                Rhino.Geometry.ComponentIndex componentIndex)
            {
                // The converted value is discarded; only the accept or reject decision matters
                // while Rhino is selecting.
                return caster(rhObject, geometry, componentIndex, out _);
            }
        }
    }
}

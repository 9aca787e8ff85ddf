/*
 * Holds one geometry asset made of polylines, Bezier curves, point arrays and surface patches plus
 * lists of spheres, cylinders, circles and arcs, all sharing one binary buffer. Construction has
 * every item build its accessors against that buffer. ToJObject numbers the items, accessors and
 * transforms, then builds the JSON description. CreateBinarySdgtf packs that JSON and the buffer
 * bytes into one stream behind a fixed 21-byte header, padding the JSON so the binary part starts
 * on a 4-byte boundary.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using System.Text;
using System.Collections.Generic;
using ElviDex.Public.Misc;
using global::System.Diagnostics.CodeAnalysis;
using global::System.Linq;
using global::System.Reflection;

namespace ElviDex.Public.Sdgtf
{
    internal class SdgtfAsset : ISdgtfAsset, IJsonSerializable
    {
        public SdgtfAsset
        (
            ISdgtfBuffer binaryBuffer,
            IEnumerable<ISdgtfPolyline> polylines,
            IEnumerable<ISdgtfBezierCurve> bezierCurves,
            IEnumerable<ISdgtfPointArray> pointArrays,
            IEnumerable<ISdgtfSurfacePatch> surfacePatches,
            ISdgtfSphereList spheres,
            ISdgtfCylinderList cylinders,
            ISdgtfCircleList circles,
            ISdgtfArcList arcs
        )
        {
            BinaryBuffer = binaryBuffer;

            Polylines = polylines;
            BezierCurves = bezierCurves;
            PointArrays = pointArrays;
            SurfacePatches = surfacePatches;
            Spheres = spheres;
            Cylinders = cylinders;
            Circles = circles;
            Arcs = arcs;

            // Accessors are built here so the Accessors property has content straight after
            // construction; every collection and list passed in must be non-null, since each is
            // enumerated or called.
            CreateAccessors();
        }

        private void CreateAccessors()
        {
            foreach (var item in Polylines)
                item.CreateAccessors(BinaryBuffer);
            foreach (var item in BezierCurves)
                item.CreateAccessors(BinaryBuffer);
            foreach (var item in PointArrays)
                item.CreateAccessors(BinaryBuffer);
            foreach (var item in SurfacePatches)
                item.CreateAccessors(BinaryBuffer);

            Spheres.CreateAccessors(BinaryBuffer);
            Cylinders.CreateAccessors(BinaryBuffer);
            Circles.CreateAccessors(BinaryBuffer);
            Arcs.CreateAccessors(BinaryBuffer);
        }

        /// <summary>
        /// Recomputed on every read; a null transform list counts as empty, and Distinct keeps a
        /// transform shared by several items only once, by its default equality.
        /// </summary>
        public IEnumerable<ISdgtfTransform> Transformations
        {
            get
            {
                return
                    Polylines.SelectMany(o => o.Transformations ?? new List<ISdgtfTransform>()).Concat(
                    BezierCurves.SelectMany(o => o.Transformations ?? new List<ISdgtfTransform>()).Concat(
                    PointArrays.SelectMany(o => o.Transformations ?? new List<ISdgtfTransform>()).Concat(
                    SurfacePatches.SelectMany(o => o.Transformations ?? new List<ISdgtfTransform>())
                    ))).Distinct();
            }
        }

        /// <summary>
        /// Gathers accessors from all eight sources; unlike transforms, a null accessor collection
        /// is not guarded against.
        /// </summary>
        public IEnumerable<ISdgtfAccessor> Accessors
        {
            get
            {
                return
                    Polylines.SelectMany(o => o.Accessors).Concat(
                    BezierCurves.SelectMany(o => o.Accessors).Concat(
                    PointArrays.SelectMany(o => o.Accessors).Concat(
                    SurfacePatches.SelectMany(o => o.Accessors).Concat(
                    Spheres.Accessors.Concat(
                    Cylinders.Accessors.Concat(
                    Circles.Accessors.Concat(
                    Arcs.Accessors
                    ))))))).Distinct();
            }
        }

        public IEnumerable<ISdgtfPolyline> Polylines { get; private set; }
        public IEnumerable<ISdgtfBezierCurve> BezierCurves { get; private set; }
        public IEnumerable<ISdgtfPointArray> PointArrays { get; private set; }
        public IEnumerable<ISdgtfSurfacePatch> SurfacePatches { get; private set; }
        public ISdgtfSphereList Spheres { get; private set; }
        public ISdgtfCylinderList Cylinders { get; private set; }
        public ISdgtfCircleList Circles { get; private set; }
        public ISdgtfArcList Arcs { get; private set; }

        public ISdgtfBuffer BinaryBuffer { get; private set; }

        public global::System.IO.Stream CreateBinarySdgtf()
        {
            // The buffer is padded before its length feeds totalLength, so the whole document
            // length stays a multiple of 4.
            BinaryBuffer.FillToMultipleBytes(4);
            var fBuffer = BinaryBuffer.Stream;

            var jsonString = JsonConvert.SerializeObject(ToJObject(), settings: new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.None });
            // ASCII writes one byte per character, so this count equals the string length and
            // matches the bytes written below.
            var fStrictJsonLen = Encoding.ASCII.GetByteCount(jsonString);
            var preJsonLen = 21 + fStrictJsonLen; // 21 bytes header: magic, version, total length, JSON chunk length and type
            // pad remaining bytes to get 4-byte aligned JSON chunk
            var fPadSpaces = 0;
            // Example: 100 JSON bytes give 121, and 121 % 4 is 1, so 3 spaces are added, making
            // the JSON chunk 103 bytes and header plus JSON 124.
            if (preJsonLen % 4 != 0)
                fPadSpaces = (4 - (preJsonLen % 4));
            var fJsonLen = fStrictJsonLen + fPadSpaces;

            // Header (5 + 4 + 4 + 4 + 4 = 21 bytes), padded JSON and the padded buffer; the same
            // value is written into the header and used as the stream capacity.
            var totalLength = 21 + fJsonLen + (int)fBuffer.Length;
            var fDocumentStream = new global::System.IO.MemoryStream(totalLength);
            // Five ASCII bytes of magic, followed by version 1 as a 4-byte unsigned integer.
            fDocumentStream.Write(Encoding.ASCII.GetBytes("sdgTF"), 0, 5);
            // write version info
            uint fVersion = 1;
            fDocumentStream.Write(global::System.BitConverter.GetBytes(fVersion), 0, 4);
            fDocumentStream.Write(global::System.BitConverter.GetBytes((uint)totalLength), 0, 4);
            // indicates json chunk length
            fDocumentStream.Write(global::System.BitConverter.GetBytes(fJsonLen), 0, 4);
            // write json chunk type: 0x00000000 (JSON chunk)
            uint fType = 0;
            // The chunk type written is 0.
            fDocumentStream.Write(global::System.BitConverter.GetBytes(fType), 0, 4);
            // write json chunk data
            fDocumentStream.Write(Encoding.ASCII.GetBytes(jsonString), 0, fStrictJsonLen);
            if (fPadSpaces > 0)
            {
                // insert space chars as padding
                for (int i = 0; i < fPadSpaces; i++)
                    fDocumentStream.Write(Encoding.ASCII.GetBytes(" "), 0, 1);
            }
            // The buffer is rewound so CopyTo copies it from the start and not from wherever
            // earlier writes left its position.
            fBuffer.Seek(0, global::System.IO.SeekOrigin.Begin);
            fBuffer.CopyTo(fDocumentStream);
            // Rewound so the caller can read the document from its first byte.
            fDocumentStream.Seek(0, global::System.IO.SeekOrigin.Begin);
            return fDocumentStream;
        }

        /// <summary>
        /// Gives the items of one collection serials 0, 1, 2 and so on in enumeration order; each
        /// collection starts again at 0, and a null collection is skipped.
        /// </summary>
        void EnumerateProperties<T>(IEnumerable<T> props) where T : ISdgtfEnumerableProperty
        {
            if (props == null) return;
            var counter = 0;
            foreach (var item in props)
            {
                item.Id.Serial = counter++;
            }
        }

        /// <summary>
        /// Null or zero elements count as empty; Count() enumerates the sequence to decide.
        /// </summary>
        bool IsEmpty<T>(IEnumerable<T> props) => ( props == null || props.Count() == 0 );


        /// <summary>
        /// Serials are reassigned on every call before anything is serialized. Empty collections
        /// become null and are dropped by NullValueHandling.Ignore, so the JSON has no key for
        /// them. Items are keyed by Id.Value, and ToDictionary throws ArgumentException on a
        /// duplicate key. Transforms alone are written as an array, sorted by Id.Value.
        /// </summary>
        public JObject ToJObject()
        {
            EnumerateProperties(Polylines);
            EnumerateProperties(BezierCurves);
            EnumerateProperties(PointArrays);
            EnumerateProperties(SurfacePatches);
            EnumerateProperties(Accessors);
            EnumerateProperties(Transformations);

            return JObject.FromObject(new
            {
                asset = new { generator = "ElviDexSdgTFWriter", format = new { name = "ElviDexGeometryTransferFormat", version = "1.0.0" }, version = 1 },
                polyline = IsEmpty(Polylines) ? null : Polylines.Select(o => o).ToDictionary(o => (object)o.Id.Value, o => o.ToJObject()),
                bezierCurve = IsEmpty(BezierCurves) ? null : BezierCurves.Select(o => o).ToDictionary(o => (object)o.Id.Value, o => o.ToJObject()),
                pointArray = IsEmpty(PointArrays) ? null : PointArrays.Select(o => o).ToDictionary(o => (object)o.Id.Value, o => o.ToJObject()),
                surfacePatches = IsEmpty(SurfacePatches) ? null : SurfacePatches.Select(o => o).ToDictionary(o => (object)o.Id.Value, o => o.ToJObject()),
                spheres =  Spheres.IsEmpty ? null : Spheres.ToJObject(),
                cylinders = Cylinders.IsEmpty ? null : Cylinders.ToJObject(),
                circles = Circles.IsEmpty ? null : Circles.ToJObject(),
                arcs = Arcs.IsEmpty ? null : Arcs.ToJObject(),
                accessors = IsEmpty(Accessors) ? null : Accessors.Select(o => o).ToDictionary(o => (object)o.Id.Value, o => o.ToJObject()),
                transforms = IsEmpty(Transformations) ? null : Transformations.OrderBy(o => (object)o.Id.Value).Select(o => o.ToJObject())
            }, new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore });
        }


    }
}

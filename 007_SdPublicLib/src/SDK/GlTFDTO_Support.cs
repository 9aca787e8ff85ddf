/*
 * POCO classes that hold glTF images, textures and accessors while a file is built, and turn them
 * into JSON objects. Each object carries a GltfV1PropertyId. When an object refers to another, it
 * writes that object's id through VersionSpecificRepresentation, so one object graph yields string
 * ids for glTF 1.0 and numeric serials for 2.0. In 1.0 mode, image and texture return null from
 * ToJObject and leave the work to the plain serializer, while accessor always builds its own
 * JObject. Ids read Serial only when JSON is written, so numbering has to be set beforehand or
 * every id stays at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

// POCOs holding the data during glTF building and generating the json part of a glTF file.
// See http://json.schemastore.org/glTF
namespace ElviDex.Public.Gltf
{
    internal class GltfBuilderOptions : IGltfBuilderOptions
    {
        public GltfBuilderOptions(bool useGlTFv1, bool mergeMeshes)
        {
            UseGlTFv1 = useGlTFv1;
            MergeMeshes = mergeMeshes;
        }

        /// <summary>
        /// Leaves both flags false, so objects built with these options take the glTF 2.0 output
        /// paths.
        /// </summary>
        public GltfBuilderOptions()
        {
        }

        public bool UseGlTFv1 { get; set; }
        public bool MergeMeshes { get; set; }
    }

    /// <summary>
    /// Common base that owns a per-object list of extensions. Only subclasses can add to it through
    /// AddExtension. None of the ToJObject methods here write the list.
    /// </summary>
    internal class GltfV1Base
    {
        List<IGltfV1Extension> _Extensions;

        public GltfV1Base()
        {
            _Extensions = new List<IGltfV1Extension>();
        }

        protected void AddExtension(IGltfV1Extension extension)
        {
            _Extensions.Add( extension );
        }

        public IEnumerable<IGltfV1Extension> Extensions
        {
            get { return _Extensions; }
        }
    }

    internal class GltfV1Extension : IGltfV1Extension
    {
        public GltfV1Extension(string name, bool required)
        {
            Name = name;
            Required = required;
        }

        public string Name { get; private set; }

        public bool Required { get; private set; }
    }

    internal class GltfV1Image : GltfV1Base, IGltfV1Image
    {
        public GltfV1Image(string uri, string mimeType, IGltfV1BufferView bufferView)
        {
            Id = new GltfV1PropertyId( "image" );
            Uri = uri;
            MimeType = mimeType;
            BufferView = bufferView;
        }

        public string Uri { get; private set; }

        public string MimeType { get; private set; }

        public IGltfV1BufferView BufferView { get; private set; }

        public IGltfPropertyId Id { get; private set; }

        /// <summary>
        /// An image without a Uri is compared by the reference of its buffer view, and otherwise by
        /// the Uri string alone. For example, two embedded images that point to the same buffer
        /// view count as equal. The argument must not be null.
        /// </summary>
        public bool Equals(IGltfV1Image other)
        {
            if (Uri == null)
            {
                return BufferView == other.BufferView;
            }

            return Uri == other.Uri;
        }

        public JObject ToJObject(IGltfBuilderOptions options)
        {
            if (options.UseGlTFv1)
            {
                // the base json serializer is enough
                return null;
            }

            // Null members are dropped by NullValueHandling.Ignore, so an embedded image with no
            // Uri and a buffer view whose Serial is 3 becomes {"mimeType": ..., "bufferView": 3}.
            // A missing buffer view omits the key entirely.
            var jsn = new
            {
                uri = Uri
                ,
                mimeType = MimeType
                ,
                bufferView = (BufferView == null) ? (Object)null : ((IGltfV1Base)BufferView).Id.VersionSpecificRepresentation( options )
            };
            return JObject.FromObject( jsn
                    , new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore } );
        }
    }

    internal class GltfV1Texture : GltfV1Base, IGltfV1Texture
    {
        public GltfV1Texture(IGltfV1Image image)
        {
            Id = new GltfV1PropertyId( "texture" );
            Image = image;
        }

        public IGltfV1Image Image { get; private set; }

        public IGltfPropertyId Id { get; private set; }

        /// <summary>
        /// Textures are equal only when they point to the same image instance.
        /// </summary>
        public bool Equals(IGltfV1Texture other)
        {
            return Image == other.Image;
        }

        public JObject ToJObject(IGltfBuilderOptions options)
        {
            if (options.UseGlTFv1)
            {
                // the base json serializer is enough
                return null;
            }

            // The source is written as the image's id in the form the current version needs, which
            // here is the numeric serial.
            var jsn = new
            {
                source = ((IGltfV1Base)Image).Id.VersionSpecificRepresentation( options )
            };
            return JObject.FromObject( jsn
                        , new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore } );
        }
    }

    /// <summary>
    /// In gltf 1.0, the id is a string, in 2.0 it is a number, so internally we have to take
    /// care of providing one or the other depending on the version set.
    /// </summary>
    internal class GltfV1PropertyId : IGltfPropertyId
    {
        /// <summary>
        /// Once this is set to a non-null value, Value returns it in place of the generated string,
        /// and Override(null) brings the generated id back. It only affects 1.0 output, because
        /// VersionSpecificRepresentation returns Serial in 2.0 mode.
        /// </summary>
        private object overriddenValue;

        public GltfV1PropertyId(string defaultId)
        {
            Type = defaultId;
        }

        private string Type { get; set; }

        public object Value
        {
            get
            {
                if (overriddenValue != null)
                {
                    return overriddenValue;
                }

                // For example, type "accessor" with Serial 5 yields "accessor_5".
                return new StringBuilder( Type ).Append( "_" ).Append( Serial ).ToString();
            }
        }

        public int Serial { get; set; }

        public void Override(object value)
        {
            overriddenValue = value;
        }

        /// <summary>
        /// Output the correct type of id depending on the actual gltf version
        /// </summary>
        public Object VersionSpecificRepresentation(IGltfBuilderOptions options)
        {
            // In 1.0 mode this returns the string (or overridden) id. In 2.0 mode it returns the
            // boxed Serial, ignoring any override.
            if (options.UseGlTFv1)
            {
                return Value;
            }

            return Serial;
        }
    }

    internal class GltfV1Accessor : GltfV1Base, IGltfV1Accessor
    {
        /// <summary>
        /// Min, max and normalized are optional. The stride is derived once from Type and
        /// ComponentType, which cannot change afterwards. For example, VEC3 of FLOAT gives 3 × 4 =
        /// 12 bytes, and MAT4 of UNSIGNED_SHORT gives 16 × 2 = 32. An unlisted type or component
        /// type gives 0.
        /// </summary>
        public GltfV1Accessor(
            IGltfV1BufferView bufferView
            , long byteOffset
            , GltfAccessorComponentType componentType
            , UInt32 count
            , GltfAccessorType type
            , float[] min = null
            , float[] max = null
            , bool? normalized = null )
        {
            Id = new GltfV1PropertyId( "accessor" );
            BufferView = bufferView;
            ByteOffset = byteOffset;
            ComponentType = componentType;
            Count = count;
            Type = type;
            Min = min;
            Max = max;
            Normalized = normalized;

            // densely packed stride
            ByteStride = (UInt32)( NumberOfComponents * BytesPerComponent );
        }

        public IGltfV1BufferView BufferView { get; private set; }

        public Int64 ByteOffset { get; private set; }

        /// <summary>
        /// This is assuming that the values in the buffer are densely packed together with no 
        /// alignments in between.
        /// </summary>
        public UInt32 ByteStride
        {
            get;
            private set;
        }

        public GltfAccessorComponentType ComponentType { get; private set; }

        public UInt32 Count { get; private set; }

        public GltfAccessorType Type { get; private set; }

        public float[] Min { get; set; }

        public float[] Max { get; set; }

        public bool? Normalized { get; set; }

        public bool MinMaxValid
        {
            get
            {
                // Both arrays must hold exactly one value per component. For example, a VEC3
                // accessor needs three floats in each; otherwise min and max are left out of the
                // JSON.
                if ((Min != null) && (Max != null) && Min.Count() == NumberOfComponents && Max.Count() == NumberOfComponents)
                {
                    return true;
                }

                return false;
            }
        }

        public IGltfPropertyId Id { get; private set; }

        /// <summary>
        /// NUMBER OF COMPONENTS
        /// </summary>
        public int NumberOfComponents
        {
            get
            {
                // Matrix types count every cell, so MAT3 has 9 components. An unknown type yields
                // 0.
                switch (Type)
                {
                    case GltfAccessorType.MAT2: return 2 * 2;
                    case GltfAccessorType.MAT3: return 3 * 3;
                    case GltfAccessorType.MAT4: return 4 * 4;
                    case GltfAccessorType.SCALAR: return 1;
                    case GltfAccessorType.VEC2: return 2;
                    case GltfAccessorType.VEC3: return 3;
                    case GltfAccessorType.VEC4: return 4;
                    default: return 0;
                }
            }
        }

        /// <summary>
        /// BYTES PER COMPONENT
        /// </summary>
        public int BytesPerComponent
        {
            get
            {
                // Signed and unsigned variants have the same size; an unknown component type
                // yields 0.
                switch (ComponentType)
                {
                    case GltfAccessorComponentType.BYTE: return 1;
                    case GltfAccessorComponentType.UNSIGNED_BYTE: return 1;
                    case GltfAccessorComponentType.SHORT: return 2;
                    case GltfAccessorComponentType.UNSIGNED_SHORT: return 2;
                    case GltfAccessorComponentType.INT: return 4;
                    case GltfAccessorComponentType.UNSIGNED_INT: return 4;
                    case GltfAccessorComponentType.FLOAT: return 4;
                    default: return 0;
                }
            }
        }

        /// <summary>
        /// This is version dependent
        /// </summary>
        public virtual JObject ToJObject(IGltfBuilderOptions options)
        {
            // The default JsonSerializer writes componentType as its numeric enum value, while
            // type is written as the enum name through Enum.GetName. byteStride becomes null in
            // 2.0 mode and normalized may be null; both are then omitted by
            // NullValueHandling.Ignore.
            var jsn = new
            {
                bufferView = ((IGltfV1Base)BufferView).Id.VersionSpecificRepresentation( options )
                ,
                byteOffset = this.ByteOffset
                ,
                // only written for gltf 1.0
                byteStride = ( options.UseGlTFv1 ? this.ByteStride : (UInt32?)null )
                ,
                componentType = this.ComponentType
                ,
                count = this.Count
                ,
                type = Enum.GetName( typeof( GltfAccessorType ), this.Type )

                ,
                normalized = Normalized
            };
            JObject jo = JObject.FromObject( jsn
                            , new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore } );

            // min and max are added after serialization, and only when MinMaxValid holds, so a
            // half-filled pair never reaches the output.
            if (this.MinMaxValid)
            {
                jo[ "min" ] = new JArray( this.Min );
                jo[ "max" ] = new JArray( this.Max );
            }

            return jo;
        }
    }
}

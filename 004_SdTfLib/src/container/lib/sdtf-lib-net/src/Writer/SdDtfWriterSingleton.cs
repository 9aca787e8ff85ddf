using System.Collections.Generic;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Writer
{
    /// <summary>
    /// A simple writer singleton.
    /// </summary>
    public class SdDtfWriterSingleton : ISdDtfWriter
    {
        /// <summary>
        /// Null until the SerializationOptions getter first runs. It then keeps the factory-made
        /// defaults for all later calls.
        /// </summary>
        private ISdDtfSerializationOptionsReadOnly _serializationOptions = null;

        public SdDtfWriterSingleton(ISdDtfComponentFactory componentFactory)
        {
            this.ComponentFactory = componentFactory;
        }

        private ISdDtfComponentFactory ComponentFactory { get; set; }
        private ISdDtfSerializationOptionsReadOnly SerializationOptions
        {
            get
            {
                if (_serializationOptions == null)
                    _serializationOptions = ComponentFactory.CreateSerializationOptions();
                return _serializationOptions;
            }
        }

        public string GeneratorName { get { return "ElviDexSdtfWriter"; } }

        public System.IO.Stream CreateStream(ISdDtfAsset asset, ISdDtfComponentFactory factory, ISdDtfSerializationOptionsReadOnly options)
        {
            var stream = new System.IO.MemoryStream();
            WriteToStream(asset, factory, options, stream);

            // Rewinds the stream so the caller can read the serialized bytes from the beginning.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            return stream;
        }

        public System.IO.Stream CreateStream(ISdDtfAsset asset)
        {
            return CreateStream(asset, this.ComponentFactory, SerializationOptions);
        }

        public long WriteToFile(ISdDtfAsset asset, string filePath)
        {
            return WriteToFile(asset, ComponentFactory, SerializationOptions, filePath);
        }

        public long WriteToFile(ISdDtfAsset asset, ISdDtfComponentFactory factory, ISdDtfSerializationOptionsReadOnly options, string filePath)
        {
            // FileMode.Create overwrites an existing file. The using block closes the file even if
            // serialization throws.
            using (var fileStream = System.IO.File.Open(filePath, System.IO.FileMode.Create))
            {
                return WriteToStream(asset, factory, options, fileStream);
            }
        }

        public long WriteToStream(ISdDtfAsset asset, ISdDtfComponentFactory factory, ISdDtfSerializationOptionsReadOnly options, System.IO.Stream outStream)
        {
            var fileInfo = factory.CreateFileInfo(GeneratorName, options.Copyright);
            var binarySdDtfStream = asset.CreateBinarySdDtf(options, factory, fileInfo);
            // The length is captured before copying and returned as the number of bytes written.
            var length = binarySdDtfStream.Length;
            // CopyTo starts at the current position, so the binary stream is rewound first to copy
            // it in full.
            binarySdDtfStream.Seek(0, System.IO.SeekOrigin.Begin);
            // The output stream is left positioned after the copied bytes and stays open.
            // CreateStream rewinds its own memory stream afterwards.
            binarySdDtfStream.CopyTo(outStream);
            return length;
        }
    }
}

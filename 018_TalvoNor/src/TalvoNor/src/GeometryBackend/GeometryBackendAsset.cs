using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    public class GeometryBackendAsset : IGeometryBackendAsset
    {
        /// <summary>
        /// Creates a new <see cref="GeometryBackendAsset"/> from a <see cref="GeometryBackendOutputContentDto"/>.
        /// </summary>
        /// <param name="context">The geometry backend context providing access to the model.</param>
        /// <param name="outputContentDto">The output content DTO containing asset metadata and location.</param>
        /// <param name="outputId">The output id associated with this asset.</param>
        public GeometryBackendAsset(IGeometryBackendContext context, GeometryBackendOutputContentDto outputContentDto, string outputId)
        {
            Context = context;

            this.Size = outputContentDto.Size;
            this.Format = outputContentDto.Format;
            this.ContentType = outputContentDto.ContentType;
            this.Href = outputContentDto.Href;

            this.OutputId = outputId;
            if (string.IsNullOrEmpty(Href)) throw new ArgumentException("For constructing a GeometryBackendAsset use output or export content which contains an Href");
        }

        /// <summary>
        /// Creates a new <see cref="GeometryBackendAsset"/> from a <see cref="GeometryBackendExportContentDto"/>.
        /// </summary>
        /// <param name="context">The geometry backend context providing access to the model.</param>
        /// <param name="exportContentDto">The export content DTO containing asset metadata and location.</param>
        /// <param name="exportId">The export id associated with this asset.</param>
        /// <param name="filename">The filename of the exported asset.</param>
        public GeometryBackendAsset(IGeometryBackendContext context, GeometryBackendExportContentDto exportContentDto, string exportId, string filename)
        {
            Context = context;

            this.Size = exportContentDto.Size;
            this.Format = exportContentDto.Format;
            this.ContentType = exportContentDto.ContentType;
            this.Href = exportContentDto.Href;

            this.ExportId = exportId;
            this.Filename = filename;
            if (string.IsNullOrEmpty(Href)) throw new ArgumentException("For constructing a GeometryBackendAsset use output or export content which contains an Href");
        }

        /// <inheritdoc/>
        public int Size { get; private set; }

        /// <inheritdoc/>
        public string Format { get; private set; }

        /// <inheritdoc/>
        public string ContentType { get; private set; }

        /// <inheritdoc/>
        public string Filename { get; private set; }

        /// <inheritdoc/>
        public string OutputId { get; private set; }

        /// <inheritdoc/>
        public string ExportId { get; private set; }

        private IGeometryBackendContext Context { get; set; }

        private string Href { get; set; }

        public Task<Stream> GetStream()
        {
            return this.Context.GeometryBackendClient.GetAsset(this.Context, this.Href);
        }
    }
}

namespace IxreNo
{
    using System.Collections.Generic;

    internal interface IConverter
    {
        /// <summary>
        /// Export the file described in <see cref="IConversion"/>. The
        /// <see cref="IConversion"/> just describes the export, the options for
        /// the actual exports are described by both <paramref name="optionsReader"/>
        /// as well as <paramref name="meshingSettingsReader"/>.
        /// </summary>
        /// <param name="conversion">
        /// Defines the input and output of the conversion including certain export <see cref="IConversion.MoveToOrigin"/>,
        /// <see cref="IConversion.ShiftX"/>, <see cref="IConversion.ShiftY"/> and <see cref="IConversion.ShiftZ"/>.
        /// </param>
        /// <param name="optionsReader">
        /// The reader for options to use when generating the mesh ("bake for export") for each
        /// Rhino object.
        /// </param>
        /// <param name="meshingSettingsReader">
        /// The reader for named <see cref="MeshingSettings"/>, which is set on the export options.
        /// </param>
        /// <param name="blockReplacementReader">
        /// The reader for block replacements.
        /// </param>
        /// <param name="messages">
        /// When defined, log messages are written to this list for logging.
        /// </param>
        /// <returns>
        /// <c>true</c> if the export succeeded. Please note that due to the way
        /// the Rhino SDK works, required for the decimation functionality, it's
        /// likely that you can not run several conversions per Rhino session,
        /// unfortunately.
        /// </returns>
        bool Process(
            IConversion conversion,
            IBakeForExportOptionsReader optionsReader,
            IMeshingSettingsReader meshingSettingsReader,
            IBlockReplacementReader blockReplacementReader,
            ref List<string> messages);
    }
}

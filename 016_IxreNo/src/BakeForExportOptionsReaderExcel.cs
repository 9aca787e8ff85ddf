/*
 * Reads per-material export options from an Excel workbook and hands them out for Rhino objects by
 * layer name. InitializeFromFile picks a worksheet, then runs ParseColumns and ParseRows in that
 * order. ParseColumns maps header cells in row 1 to column kinds. ParseRows builds one options
 * object per later row and keys it by its short name. GetOptionsForRhinoObject later looks up that
 * dictionary with the layer name of an object, optionally renamed by a conversion. ToJObject and
 * ToString dump the parsed state as JSON.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Rhino.DocObjects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace IxreNo
{
    class BakeForExportOptionsReaderExcel : IBakeForExportOptionsReader
    {
        /// <summary>
        /// Header cells are matched against these member names, ignoring case. Unknown sits first
        /// and serves as the no-match result; GetColumnType's loop starts past it, so it is never
        /// matched from a header.
        /// </summary>
        enum ColumnType
        {
            Unknown,
            Ignore,
            RemoveHoles,
            TextureCoordinateScaleX,
            TextureCoordinateScaleY,
            TextureCoordinateScaleZ,
            TextureIsLandscape,
            RandomizeTextureCoordinates,
            Color,
            Metalness,
            Roughness,
            Transparency,
            BitmapTexture,
            MetalnessRoughnessTexture,
            Name,
            ShortName,
            ColorName,
            MaterialName,
            MaterialAttribute,
            MeshingSettings
        }

        /// <summary>
        /// Maps each recognised column kind to its 1-based worksheet column, filled by ParseColumns
        /// and walked per row by ParseRows.
        /// </summary>
        private Dictionary<ColumnType, int> ColumnTypeIndex;
        /// <summary>
        /// Directory of the workbook, given to every row's options so relative texture paths can be
        /// resolved against it.
        /// </summary>
        private string DefaultFilePath { get; set; }

        /// <summary>
        /// Returns true only when both parsing passes finish without throwing. Any exception, such
        /// as an unreadable file, a workbook with no sheets, or an empty sheet whose Dimension is
        /// null, is caught and turned into a message, and false is returned.
        /// </summary>
        public bool InitializeFromFile(string filename)
        {
            bool success = false;
            try
            {
                // Messages are reset on each call, so they only describe the latest file.
                _Messages = new List<string>();
                DefaultFilePath = Path.GetDirectoryName(filename);
                using (ExcelPackage ep = new ExcelPackage(new FileInfo(filename)))
                {
                    ExcelWorksheet ws = ep.Workbook.Worksheets["Materials"];
                    // The German sheet name is tried second, so a workbook with both uses
                    // "Materials".
                    if (ws == null) ws = ep.Workbook.Worksheets["Materialien"];
                    if (ws == null)
                    {
                        ws = ep.Workbook.Worksheets.First();
                        _Messages.Add(String.Format("Worksheet 'Materials' or 'Materialien' not found, falling back to first worksheet named {0}", ws.Name));
                    }

                    // Columns must be mapped before rows are read, because ParseRows only visits
                    // the columns found here.
                    if (!ParseColumns(ws)) return false;
                    if (!ParseRows(ws)) return false;
                }
                success = true;
            }
            catch (Exception e)
            {
                _Messages.Add(String.Format("Exception while reading export options from file {0}: {1}", filename, e.Message));
            }
            return success;
        }

        bool ParseColumns(ExcelWorksheet ws)
        {
            ColumnTypeIndex = new Dictionary<ColumnType, int>();
            // Only row 1 is read as the header. When a header appears twice, the first column
            // wins.
            for (int i = 1; i <= ws.Dimension.End.Column; ++i)
            {
                ColumnType type = GetColumnType(ws.Cells[1, i].Value);
                if (type != ColumnType.Unknown && !ColumnTypeIndex.ContainsKey(type))
                    ColumnTypeIndex.Add(type, i);
            }
            return true;
        }

        ColumnType GetColumnType(object value)
        {
            // Non-string header values, such as numbers or empty cells, never map to a column
            // kind.
            string str = value as string;
            if (str == null) return ColumnType.Unknown;
            var names = typeof(ColumnType).GetEnumNames();
            var values = typeof(ColumnType).GetEnumValues();
            // GetUpperBound(0) is the last index, so the loop covers every member except the
            // first. For example, a header "removeholes" matches the name at index 2 and yields
            // RemoveHoles.
            for (int i = 1, n = values.GetUpperBound(0); i <= n; ++i)
            {
                if (String.Compare(str, names[i], true) == 0)
                    return (ColumnType)values.GetValue(i);
            }
            return ColumnType.Unknown;
        }

        private Dictionary<string, IBakeForExportOptions> BakeForExportOptions { get; set; }
        private List<string> _Messages;
        public IEnumerable<string> Messages => _Messages;
        /// <summary>
        /// Data starts at row 2. Each cell is read with the type its column needs; when a read
        /// fails, that property keeps the default from the new BakeForExportOptions.
        /// </summary>
        bool ParseRows(ExcelWorksheet ws)
        {
            BakeForExportOptions = new Dictionary<string, IBakeForExportOptions>();
            for (int row = 2; row <= ws.Dimension.End.Row; ++row)
            {
                BakeForExportOptions options = new BakeForExportOptions();
                foreach (var kvp in ColumnTypeIndex)
                {
                    var columnType = kvp.Key;
                    var colIndex = kvp.Value;
                    var cell = ws.Cells[row, colIndex];
                    if (columnType == ColumnType.ShortName && cell.TryGetValue<string>(out var strValue))
                        options.ShortName = strValue;
                    else if (columnType == ColumnType.BitmapTexture && cell.TryGetValue<string>(out strValue))
                        options.BitmapTexture = strValue;
                    else if (columnType == ColumnType.Color)
                    {
                        // Text in the cell such as an RGB string takes priority. The cell's fill
                        // colour is used only when no colour was set from the text.
                        string color = cell.GetValue<string>();
                        if (color != null && Utilities.ColorFromRgbString(color, out var clr))
                            options.Color = clr;
                        if (!options.HasColor)
                        {
                            string rgbString = cell.Style.Fill.BackgroundColor.Rgb;
                            if (rgbString != null)
                            {
                                // The fill colour is an ARGB hex string. Eight hex digits parse to
                                // the 32-bit pattern, so "FFFF0000" becomes -65536, which FromArgb
                                // turns into alpha 255, red 255, green 0, blue 0.
                                int value = Int32.Parse(rgbString.Replace("#", ""), NumberStyles.HexNumber);
                                options.Color = Color.FromArgb(value);
                            }
                        }
                    }
                    else if (columnType == ColumnType.ColorName && cell.TryGetValue<string>(out strValue))
                        options.ColorName = strValue;
                    else if (columnType == ColumnType.Ignore && cell.TryGetValue(false, out var boolValue))
                        options.Ignore = boolValue;
                    else if (columnType == ColumnType.MaterialAttribute && cell.TryGetValue<string>(out strValue))
                        options.MaterialAttribute = strValue;
                    else if (columnType == ColumnType.MaterialName && cell.TryGetValue<string>(out strValue))
                        options.MaterialName = strValue;
                    else if (columnType == ColumnType.Metalness && cell.TryGetValue<double>(out var doubleValue))
                        options.Metalness = doubleValue;
                    else if (columnType == ColumnType.MetalnessRoughnessTexture && cell.TryGetValue<string>(out strValue))
                        options.MetalnessRoughnessTexture = strValue;
                    else if (columnType == ColumnType.Name && cell.TryGetValue<string>(out strValue))
                        options.Name = strValue;
                    else if (columnType == ColumnType.RandomizeTextureCoordinates && cell.TryGetValue(false, out boolValue))
                        options.RandomizeTextureCoordinates = boolValue;
                    else if (columnType == ColumnType.RemoveHoles && cell.TryGetValue(false, out boolValue))
                        options.RemoveHoles = boolValue;
                    else if (columnType == ColumnType.Roughness && cell.TryGetValue<double>(out doubleValue))
                        options.Roughness = doubleValue;
                    else if (columnType == ColumnType.TextureCoordinateScaleX && cell.TryGetValue<double>(out doubleValue))
                        options.TextureCoordinateScaleX = doubleValue;
                    else if (columnType == ColumnType.TextureCoordinateScaleY && cell.TryGetValue<double>(out doubleValue))
                        options.TextureCoordinateScaleY = doubleValue;
                    else if (columnType == ColumnType.TextureCoordinateScaleZ && cell.TryGetValue<double>(out doubleValue))
                        options.TextureCoordinateScaleZ = doubleValue;
                    else if (columnType == ColumnType.Transparency && cell.TryGetValue<double>(out doubleValue))
                        options.Transparency = doubleValue;
                    else if (columnType == ColumnType.TextureIsLandscape && cell.TryGetValue(false, out boolValue))
                        options.TextureIsLandscape = boolValue;
                    else if (columnType == ColumnType.MeshingSettings && cell.TryGetValue(out strValue) && strValue.Length > 0)
                        options.MeshingSettings = strValue;
                }
                // Runs after every column has been read, so it sees the final texture paths of the
                // row.
                options.ApplyDefaultPath(DefaultFilePath);

                // Rows without a short name cannot be looked up and are dropped. With duplicate
                // short names, only the first row is kept.
                if (options.ShortName != null && options.ShortName.Length > 0 && !BakeForExportOptions.ContainsKey(options.ShortName))
                    BakeForExportOptions.Add(options.ShortName, options);
            }
            return true;
        }

        /// <summary>
        /// The lookup key is the name of the object's layer, passed through the conversion when one
        /// is given. Three outcomes are possible. A null name gives fresh default options. A known
        /// name gives the shared parsed instance. An unknown name gives null, with a message in
        /// each case.
        /// </summary>
        public IBakeForExportOptions GetOptionsForRhinoObject(RhinoObject rhinoObject, IConversion conversion, ref List<string> messages)
        {
            string optionName = rhinoObject.Document.Layers[rhinoObject.Attributes.LayerIndex].Name;
            if (conversion != null)
                optionName = conversion.GetOptionsNameForLayerName(optionName);

            if (optionName == null)
            {
                string infoMessage = string.Format("Using default export options for object {0}", rhinoObject.Id);
                messages.Add(infoMessage);
                return new BakeForExportOptions();
            }

            if (BakeForExportOptions.TryGetValue(optionName, out var exportOptions))
            {
                string infoMessage = string.Format("Using export options \"{0}\" for object {1}", optionName, rhinoObject.Id);
                messages.Add(infoMessage);
                return exportOptions;
            }

            // When conversion is null, the file name in the message is empty.
            messages.Add(string.Format("Unknown export options \"{0}\" for conversion to file {1}", optionName, conversion?.OutputFileName));
            return null;
        }

        /// <summary>
        /// Needs InitializeFromFile to have run first, since both dictionaries are created during
        /// parsing. Column kinds are written under their enum names.
        /// </summary>
        public JObject ToJObject()
        {
            return JObject.FromObject(new
            {
                BakeForExportOptions = BakeForExportOptions.ToDictionary(o => o.Key, o => o.Value.ToJObject()),
                ColumnTypeIndex = ColumnTypeIndex.ToDictionary(o => o.Key.ToString(), o => o.Value),
            });
        }

        public override string ToString()
        {
            // Null-valued properties are kept in the output, so options left unset still appear as
            // null.
            return JsonConvert.SerializeObject(ToJObject(), Formatting.Indented, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Include });
        }
    }
}

/*
 * Reads a list of conversion jobs from a spreadsheet workbook. InitializeFromFile picks a
 * worksheet, then ParseColumns maps each header cell in row 1 either to a known setting or to a
 * layer-name column, and ParseRows turns each following row into a Conversion using those two
 * maps. Each row can take defaults from the row before it and gets the workbook's folder as its
 * default path before it is validated. Problems are collected in Messages instead of being thrown,
 * and the parsed state can be dumped as JSON.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IxreNo
{
    class ConversionReaderExcel : IConversionReader
    {
        /// <summary>
        /// Header cells are matched against these member names without regard to case, so a header
        /// "shiftx" maps to ShiftX; Unknown must stay first because GetColumnType skips position 0.
        /// </summary>
        enum ColumnType
        {
            Unknown,
            InputFileName,
            InputFilePath,
            OutputFileName,
            OutputFilePath,
            ExportMaterial,
            ExportNormals,
            ZipOutputFile,
            MoveToOrigin,
            ShiftX,
            ShiftY,
            ShiftZ,
            KeepObjects,
            UseBlockReplacements,
            MeshingSettings
        }

        /// <summary>
        /// Maps each recognised setting to its 1-based worksheet column; only the first header of
        /// each kind is kept.
        /// </summary>
        private Dictionary<ColumnType, int> ColumnTypeIndex;
        /// <summary>
        /// Maps the exact text of each unrecognised header to its column; these columns hold
        /// per-layer option names.
        /// </summary>
        private Dictionary<string, int> LayerNameColumns;
        /// <summary>
        /// Folder of the workbook, passed to each Conversion through ApplyDefaultPath.
        /// </summary>
        private string DefaultFilePath { get; set; }

        /// <summary>
        /// Returns false either when row parsing fails or when any exception escapes, such as an
        /// unreadable file; the reason is added to Messages in both cases.
        /// </summary>
        public bool InitializeFromFile(string filename)
        {
            bool success = false;
            try
            {
                // Messages is reset first so the catch block below can always append to it.
                _Messages = new List<string>();
                DefaultFilePath = Path.GetDirectoryName(filename);
                using (ExcelPackage ep = new ExcelPackage(new FileInfo(filename)))
                {
                    ExcelWorksheet ws = ep.Workbook.Worksheets["Conversions"];
                    if (ws == null) ws = ep.Workbook.Worksheets["Konvertierungen"];
                    if (ws == null)
                    {
                        // With neither preferred sheet present, the first sheet is used and a note
                        // is added to Messages, but reading still goes on.
                        ws = ep.Workbook.Worksheets.First();
                        _Messages.Add(String.Format("Worksheet 'Conversions' or 'Konvertierungen' not found, falling back to first worksheet named {0}", ws.Name));
                    }

                    if (!ParseColumns(ws)) return false;
                    if (!ParseRows(ws)) return false;
                }
                success = true;
            }
            catch (Exception e)
            {
                _Messages.Add(String.Format("Exception while reading conversions from file {0}: {1}", filename, e.Message));
            }
            return success;
        }

        bool ParseColumns(ExcelWorksheet ws)
        {
            ColumnTypeIndex = new Dictionary<ColumnType, int>();
            LayerNameColumns = new Dictionary<string, int>();
            // Scans the header row up to the last used column.
            for (int i = 1; i <= ws.Dimension.End.Column; ++i)
            {
                object colValue = ws.Cells[1, i].Value;
                ColumnType type = GetColumnType(colValue);
                // A second header of an already mapped type fails both branches and is ignored.
                if (type != ColumnType.Unknown && !ColumnTypeIndex.ContainsKey(type))
                    ColumnTypeIndex.Add(type, i);
                else if (type == ColumnType.Unknown)
                {
                    // Headers that are not text, such as numbers or blank cells, fail this cast
                    // and are not recorded as layer columns.
                    string columnName = colValue as string;
                    if (columnName != null && !LayerNameColumns.ContainsKey(columnName))
                        LayerNameColumns.Add(columnName, i);
                }
            }
            return true;
        }

        ColumnType GetColumnType(object value)
        {
            string str = value as string;
            if (str == null) return ColumnType.Unknown;
            var names = typeof(ColumnType).GetEnumNames();
            var values = typeof(ColumnType).GetEnumValues();
            // Starts at 1 to skip Unknown. For example, with 15 members the upper bound is 14, so
            // entries 1 to 14 are compared.
            for (int i = 1, n = values.GetUpperBound(0); i <= n; ++i)
            {
                if (String.Compare(str, names[i], true) == 0)
                    return (ColumnType)values.GetValue(i);
            }
            return ColumnType.Unknown;
        }

        private List<string> _Messages;
        public IEnumerable<string> Messages => _Messages;

        List<IConversion> _Conversions;
        public IEnumerable<IConversion> Conversions => _Conversions;

        /// <summary>
        /// Only recognised setting columns are checked; a row with values only in layer columns
        /// still counts as empty.
        /// </summary>
        bool IsRowEmpty(ExcelWorksheet ws, int row)
        {
            foreach (var kvp in ColumnTypeIndex)
            {
                int colIndex = kvp.Value;
                if (ws.Cells[row, colIndex].Value != null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Row 1 holds the headers, so data starts at row 2; row numbers in messages are worksheet
        /// row numbers.
        /// </summary>
        bool ParseRows(ExcelWorksheet ws)
        {
            _Conversions = new List<IConversion>();
            for (int row = 2; row <= ws.Dimension.End.Row; ++row)
            {
                // The first empty row ends parsing successfully, and any rows after it are not
                // read. If no header was recognised, every row is empty and the list stays empty.
                if (IsRowEmpty(ws, row)) return true;
                Conversion c = new Conversion();
                foreach (var kvp in ColumnTypeIndex)
                {
                    var columnType = kvp.Key;
                    var colIndex = kvp.Value;
                    var cell = ws.Cells[row, colIndex];
                    if (columnType == ColumnType.InputFileName)
                    {
                        // Input and output file names are the only values whose absence fails the
                        // whole read at once; conversions already added stay in the list.
                        if (cell.Value == null)
                        {
                            _Messages.Add(String.Format("Value for InputFileName on row {0} must not be empty", row));
                            return false;
                        }
                        c.InputFileName = cell.GetValue<string>();
                    }
                    else if (columnType == ColumnType.InputFilePath && cell.TryGetValue<string>(out var path))
                        c.InputFilePath = path;
                    else if (columnType == ColumnType.OutputFileName)
                    {
                        if (cell.Value == null)
                        {
                            _Messages.Add(String.Format("Value for OutputFileName on row {0} must not be empty", row));
                            return false;
                        }
                        c.OutputFileName = cell.GetValue<string>();
                    }
                    else if (columnType == ColumnType.OutputFilePath && cell.TryGetValue<string>(out path))
                        c.OutputFilePath = path;
                    else if (columnType == ColumnType.ExportMaterial && cell.TryGetValue(c.ExportMaterial, out bool val))
                        c.ExportMaterial = val;
                    else if (columnType == ColumnType.ExportNormals && cell.TryGetValue(c.ExportNormals, out val))
                        c.ExportNormals = val;
                    else if (columnType == ColumnType.ZipOutputFile && cell.TryGetValue(c.ZipOutputFile, out val))
                        c.ZipOutputFile = val;
                    else if (columnType == ColumnType.MoveToOrigin && cell.TryGetValue(c.MoveToOrigin, out val))
                        c.MoveToOrigin = val;
                    else if (columnType == ColumnType.UseBlockReplacements && cell.TryGetValue(c.UseBlockReplacements, out val))
                        c.UseBlockReplacements = val;
                    else if (columnType == ColumnType.ShiftX && cell.TryGetValue<double>(out var doubleValue))
                        c.ShiftX = doubleValue;
                    else if (columnType == ColumnType.ShiftY && cell.TryGetValue<double>(out doubleValue))
                        c.ShiftY = doubleValue;
                    else if (columnType == ColumnType.ShiftZ && cell.TryGetValue<double>(out doubleValue))
                        c.ShiftZ = doubleValue;
                    else if (columnType == ColumnType.KeepObjects && cell.TryGetValue(c.KeepObjects, out val))
                        c.KeepObjects = val;
                    else if (columnType == ColumnType.MeshingSettings && cell.TryGetValue(out string strVal) && strVal.Length > 0)
                        c.MeshingSettings = strVal;
                }

                // Defaults come only from the previous accepted conversion, and they are applied
                // before the default path and before the IsValid check.
                if (_Conversions.Count > 0)
                    c.SetDefaultsFrom(_Conversions.Last());
                c.ApplyDefaultPath(DefaultFilePath);

                if (!c.IsValid)
                {
                    _Messages.Add(String.Format("Conversion defined on row {0} is missing some details", row));
                    return false;
                }
                // Layer options are applied after the conversion has been added to the list, and
                // blank layer cells are skipped.
                _Conversions.Add((IConversion)c);
                foreach (var kvp in LayerNameColumns)
                {
                    string layerName = kvp.Key;
                    int colIndex = kvp.Value;
                    var cell = ws.Cells[row, colIndex];
                    if (cell.Value != null)
                    {
                        string optionsName = cell.GetValue<string>();
                        c.SetOptionsNameForLayerName(layerName, optionsName);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Column keys are written as enum names, for example "ShiftX", next to their column
        /// numbers.
        /// </summary>
        public JObject ToJObject()
        {
            return JObject.FromObject(new
            {
                Conversions = Conversions.Select(o => o.ToJObject()),
                ColumnTypeIndex = ColumnTypeIndex.ToDictionary(o => o.Key.ToString(), o => o.Value),
                LayerNameColumns = LayerNameColumns.ToDictionary(o => o.Key, o => o.Value),
            });
        }

        public override string ToString()
        {
            // Null values are kept in the output, so settings that were never set still show up as
            // keys.
            return JsonConvert.SerializeObject(ToJObject(), Formatting.Indented, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Include });
        }

    }
}

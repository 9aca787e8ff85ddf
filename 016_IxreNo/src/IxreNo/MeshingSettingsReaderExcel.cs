/*
 * Reads named sets of meshing settings from an Excel worksheet, one row per set.
 * InitializeFromFile chooses a sheet, and ParseColumns maps the row-1 headers to ColumnType
 * members. ParseRows then builds one MeshingSettings per later row, starting from the class
 * defaults and overwriting only columns that are present and readable. The resulting map is keyed
 * by Name and served by GetMeshingSettings, which reports unknown names into the caller's list.
 * Exceptions during loading become a message and a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OfficeOpenXml;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Newtonsoft.Json;

namespace IxreNo
{
  /// <summary>
  /// Reads meshing settings from an Excel file
  /// </summary>
  class MeshingSettingsReaderExcel : IMeshingSettingsReader
  {
    /// <summary>
    /// Each member name must match its header text, compared without case, and the MeshingSettings
    /// property it fills. Unknown must stay first because GetColumnType starts at index 1.
    /// </summary>
    private enum ColumnType
    {
      Unknown,
      Name,
      GridMaxCount,
      MinimumTolerance,
      RelativeTolerance,
      MinimumEdgeLength,
      Tolerance,
      GridAmplification,
      GridAspectRatio,
      GridAngle,
      GridMinCount,
      JaggedSeams,
      SimplePlanes,
      RefineGrid,
      MaximumEdgeLength,
      RefineAngle,
    }

    /// <summary>
    /// Maps each recognised header to its 1-based column number; when a type appears twice, the
    /// leftmost header wins.
    /// </summary>
    Dictionary<ColumnType, int> ColumnTypeIndex;

    public bool InitializeFromFile(string filename)
    {
      bool result = false;

      try
      {
        _Messages = new List<string>();
        using (ExcelPackage package = new ExcelPackage(new System.IO.FileInfo(filename)))
        {
          ExcelWorksheet ws = package.Workbook.Worksheets["Meshing"];
          if (ws == null)
            ws = package.Workbook.Worksheets["MeshingSettings"];
          if (ws == null)
          {
            // Throws when the workbook has no worksheets; the catch turns that into a message.
            ws = package.Workbook.Worksheets.First();
            _Messages.Add($"Worksheet 'Meshing' or 'MeshingSettings' not found, falling back to first worksheet named {ws.Name}");
          }

          if (!ParseColumns(ws))
            return false;

          if (!ParseRows(ws))
            return false;
        }

        result = true;
      }
      catch (Exception e)
      {
        _Messages.Add($"Exception while reading meshing settings from file {filename}: {e.Message}");
      }

      return result;
    }

    private bool ParseColumns(ExcelWorksheet ws)
    {
      ColumnTypeIndex = new Dictionary<ColumnType, int>();
      for (int i = 1; i <= ws.Dimension.End.Column; i++)
      {
        ColumnType ct = GetColumnType(ws.Cells[1, i].Value);
        if (ct != ColumnType.Unknown && !ColumnTypeIndex.ContainsKey(ct))
        {
          ColumnTypeIndex.Add(ct, i);
        }
      }
      return true;
    }

    private ColumnType GetColumnType(object value)
    {
      // Only string header cells can name a column; anything else gives Unknown.
      if (!(value is string s))
        return ColumnType.Unknown;

      string[] names = typeof(ColumnType).GetEnumNames();
      Array values = typeof(ColumnType).GetEnumValues();
      int valuesUpper = values.GetUpperBound(0);
      // Index 0 is Unknown and is skipped. For example, the header "gridangle" matches names[9],
      // "GridAngle", and returns that member.
      for (int i = 1; i <= valuesUpper; i++)
      {
        if (string.Compare(s, names[i], true) == 0)
          return (ColumnType)values.GetValue(i);
      }

      return ColumnType.Unknown;
    }

    /// <summary>
    /// GetMeshingSettings returns the stored instances themselves, so a caller that changes one
    /// changes it for later lookups too.
    /// </summary>
    Dictionary<string, IMeshingSettings> MeshingSettingsPerName { get; set; }

    List<string> _Messages { get; set; }
    public IEnumerable<string> Messages => _Messages;

    private bool ParseRows(ExcelWorksheet ws)
    {
      MeshingSettingsPerName = new Dictionary<string, IMeshingSettings>();

      // Start reading with row 2
      for (int i = 2; i <= ws.Dimension.End.Row; i++)
      {
        // Each row starts from a fresh instance with the constructor defaults. A column missing
        // from the sheet, or a cell that TryGetValue cannot convert, keeps the default; for
        // example, a row with only a Name gets GridMaxCount 100.
        MeshingSettings ms = new MeshingSettings();

        // Loop through columns
        foreach (var kv in ColumnTypeIndex)
        {
          // what is the column type?
          ColumnType ct = kv.Key;

          // at what position?
          int j = kv.Value;

          // get the range
          ExcelRange range = ws.Cells[i, j];

          // Each column type reaches exactly one branch; the chain only decides which property a
          // successful read fills.
          if (ct == ColumnType.Name && range.TryGetValue(out string name))
            ms.Name = name;
          else if (ct == ColumnType.GridMaxCount && range.TryGetValue(out int gridMaxCount))
            ms.GridMaxCount = gridMaxCount;
          else if (ct == ColumnType.MinimumTolerance && range.TryGetValue(out double minimumTolerance))
            ms.MinimumTolerance = minimumTolerance;
          else if (ct == ColumnType.RelativeTolerance && range.TryGetValue(out double relativeTolerance))
            ms.RelativeTolerance = relativeTolerance;
          else if (ct == ColumnType.MinimumEdgeLength && range.TryGetValue(out double minimumEdgeLength))
            ms.MinimumEdgeLength = minimumEdgeLength;
          else if (ct == ColumnType.Tolerance && range.TryGetValue(out double tolerance))
            ms.Tolerance = tolerance;
          else if (ct == ColumnType.GridAmplification && range.TryGetValue(out double gridAmplification))
            ms.GridAmplification = gridAmplification;
          else if (ct == ColumnType.GridAspectRatio && range.TryGetValue(out double gridAspectRatio))
            ms.GridAspectRatio = gridAspectRatio;
          else if (ct == ColumnType.GridAngle && range.TryGetValue(out double gridAngle))
            ms.GridAngle = gridAngle;
          else if (ct == ColumnType.GridMinCount && range.TryGetValue(out int gridMinCount))
            ms.GridMinCount = gridMinCount;
          else if (ct == ColumnType.JaggedSeams && range.TryGetValue(false, out bool jaggedSeams))
            ms.JaggedSeams = jaggedSeams;
          else if (ct == ColumnType.SimplePlanes && range.TryGetValue(false, out bool simplePlanes))
            ms.SimplePlanes= simplePlanes;
          else if (ct == ColumnType.RefineGrid && range.TryGetValue(false, out bool refineGrid))
            ms.RefineGrid = refineGrid;
          else if (ct == ColumnType.MaximumEdgeLength && range.TryGetValue(out double maximumEdgeLength))
            ms.MaximumEdgeLength = maximumEdgeLength;
          else if (ct == ColumnType.RefineAngle && range.TryGetValue(out double refineAngle))
            ms.RefineAngle = refineAngle;
        }

        // Rows without a name are dropped, and when a name repeats, the first row is kept.
        if (ms.Name != null && ms.Name.Length > 0 && !MeshingSettingsPerName.ContainsKey(ms.Name))
        {
          MeshingSettingsPerName.Add(ms.Name, ms);
        }
      }

      return true;
    }

    public JObject ToJObject()
    {
      return JObject.FromObject(new
      {
        BlockReplacements = MeshingSettingsPerName.ToDictionary(o => o.Key, o => o.Value.ToJObject()),
        ColumnTypeIndex = ColumnTypeIndex.ToDictionary(o => o.Key.ToString(), o => o.Value)
      });
    }

    public override string ToString()
    {
      return JsonConvert.SerializeObject(ToJObject(), Formatting.Indented, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Include });
    }

    public IMeshingSettings GetMeshingSettings(string name, ref List<string> messages)
    {
      // Lookup is case-sensitive. The dictionary stays null until ParseRows has run, so a load
      // must have reached that step first.
      if (MeshingSettingsPerName.TryGetValue(name, out IMeshingSettings settings))
      {
        return settings;
      }

      // messages must not be null. On a miss a note is appended and null is returned, so any
      // fallback is up to the caller.
      messages.Add($"Unknown meshing settings \"{name}\"");
      return null;
    }

    public IMeshingSettings GetDefaultMeshingSettings()
    {
      // Returns a new instance on each call, so changes to it never reach the stored settings or
      // later defaults.
      return new MeshingSettings();
    }
  }
}

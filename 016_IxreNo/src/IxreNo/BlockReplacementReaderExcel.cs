/*
 * Loads a map from block names to replacements out of an Excel workbook and resolves each
 * replacement against the workbook's folder. InitializeFromFile picks a worksheet. ParseColumns
 * then maps the header cells in row 1 to column types, and ParseRows reads every later row through
 * that map, so ParseColumns must run first. ReplacementForBlockName looks names up in the filled
 * dictionary and turns relative replacements into paths under DefaultFilePath. Problems go into
 * Messages instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OfficeOpenXml;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Newtonsoft.Json;

namespace IxreNo
{
  class BlockReplacementReaderExcel : IBlockReplacementReader
  {
    /// <summary>
    /// A column can only have one of these three types
    /// </summary>
    enum ColumnType
    {
      /// <summary>
      /// Unknown must stay the first member, because GetColumnType starts its search at index 1 and
      /// so a header reading "Unknown" never maps to a column.
      /// </summary>
      Unknown,
      BlockName,
      Replacement,
    }

    /// <summary>
    /// Directory of the workbook passed to InitializeFromFile; for a bare filename such as
    /// "blocks.xlsx" it is empty, and ReplacementForBlockName then returns replacements unchanged.
    /// </summary>
    private string DefaultFilePath { get; set; }

    /// <summary>
    /// Maps each recognised column type to the 1-based column number of the header that names it;
    /// if two headers name the same type, the leftmost one is kept.
    /// </summary>
    Dictionary<ColumnType, int> ColumnTypeIndex;

    public bool InitializeFromFile(string filename)
    {
      bool result = false;

      try
      {
        // Messages are reset on every call, so only notes from the latest load are reported.
        _Messages = new List<string>();

        DefaultFilePath = System.IO.Path.GetDirectoryName(filename);

        using (ExcelPackage package = new ExcelPackage(new System.IO.FileInfo(filename)))
        {
          ExcelWorksheet ws = package.Workbook.Worksheets["Blocks"];
          if (ws == null)
            ws = package.Workbook.Worksheets["Blöcke"];
          if (ws == null)
          {
            // First() throws when the workbook has no worksheet at all; the catch below turns that
            // into a message and a false result.
            ws = package.Workbook.Worksheets.First();
            _Messages.Add($"Worksheet 'Blocks' or 'Blöcke' not found, falling back to first worksheet named {ws.Name}");
          }

          // Parse the first row to see what type of columns we have
          if (!ParseColumns(ws))
            return false;

          // Parse all other rows
          if (!ParseRows(ws))
            return false;
        }

        result = true;
      }
      catch (Exception e)
      {
        // Any exception from opening or parsing ends here, so callers see only a false result and
        // this message text.
        _Messages.Add($"Exception while reading block replacement options from file {filename}: {e.Message}");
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
      // Only string cells can name a column; numbers, dates and empty cells give Unknown.
      if (!(value is string s))
        return ColumnType.Unknown;


      string[] names = typeof(ColumnType).GetEnumNames();
      Array values = typeof(ColumnType).GetEnumValues();

      int valuesUpper = values.GetUpperBound(0);
      for (int i = 1; i <= valuesUpper; i++)
      {
        // The comparison ignores case, so "blockname" and "REPLACEMENT" both match their members.
        if (string.Compare(s, names[i], true) == 0)
          return (ColumnType)values.GetValue(i);
      }

      return ColumnType.Unknown;
    }

    Dictionary<string, string> BlockReplacements { get; set; }

    List<string> _Messages { get; set; }
    public IEnumerable<string> Messages => _Messages;

    private bool ParseRows(ExcelWorksheet ws)
    {
      BlockReplacements = new Dictionary<string, string>();

      // Start reading with row 2
      for (int i = 2; i <= ws.Dimension.End.Row; i++)
      {
        string blockName = null;
        string replacement = null;

        // Loop through columns
        foreach (var kv in ColumnTypeIndex)
        {
          // what is the column type?
          ColumnType ct = kv.Key;

          // at what position?
          int j = kv.Value;

          // get the range
          ExcelRange range = ws.Cells[i, j];

          // When TryGetValue does not yield a string, the variable stays null and the check below
          // drops the row.
          if (ct == ColumnType.BlockName && range.TryGetValue(out string bn))
            blockName = bn;
          else if (ct == ColumnType.Replacement && range.TryGetValue(out string r))
            replacement = r;
        }

        // A row is kept only when both cells are non-empty; for a repeated block name the first
        // row wins and later ones are ignored.
        if (blockName != null && blockName.Length > 0
          && replacement != null && replacement.Length > 0
          && !BlockReplacements.ContainsKey(blockName))
        {
          BlockReplacements.Add(blockName, replacement);
        }
      }

      return true;
    }

    public JObject ToJObject()
    {
      return JObject.FromObject(new
      {
        BlockReplacements = BlockReplacements.ToDictionary(o => o.Key, o => o.Value),
        ColumnTypeIndex = ColumnTypeIndex.ToDictionary(o => o.Key.ToString(), o => o.Value)
      });
    }

    public override string ToString()
    {
      return JsonConvert.SerializeObject(ToJObject(), Formatting.Indented, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Include });
    }

    public string ReplacementForBlockName(string blockName)
    {
      // Lookup uses the exact, case-sensitive key and returns null for an unknown name; the
      // dictionary is set only in ParseRows, so a load must have reached that step first.
      if (!BlockReplacements.ContainsKey(blockName))
        return null;

      string result = BlockReplacements[blockName];

      // Check if replacement is a pathname
      if(System.IO.Path.IsPathRooted(result))
      {
        // Nothing to do
        return result;
      }

      // Not rooted, a relative path. Adjust.
      if (DefaultFilePath == null || DefaultFilePath.Length == 0)
        return result;

      // Example: for a workbook in folder D, the replacement "parts/bolt.dwg" becomes
      // Path.Combine(D, "parts/bolt.dwg"), so the path is resolved from the workbook's folder and
      // not from the working directory.
      return System.IO.Path.Combine(DefaultFilePath, result);
    }

  }
}

/*
 * Holds one named set of meshing parameters, seeded with defaults by the constructor.
 * MeshingSettingsReaderExcel overwrites single properties from spreadsheet cells, so any value a
 * row leaves out keeps its default. ToJObject and ToString expose all values as JSON.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace IxreNo
{
  class MeshingSettings : IMeshingSettings
  {
    /// <summary>
    /// These values are also what GetDefaultMeshingSettings hands out. Changing one here alters
    /// every spreadsheet row whose matching column is missing or unreadable.
    /// </summary>
    public MeshingSettings()
    {
      Name = "Default meshing settings";

      GridMaxCount = 100;         // conversion option name: GridMaxCount
      MinimumTolerance = 0.1;     // conversion option name: MinimumTolerance
      RelativeTolerance = 1;      // conversion option name: RelativeTolerance
      MinimumEdgeLength = 1;      // conversion option name: MinimumEdgeLength
      Tolerance = 1;              // conversion option name: Tolerance
      GridAmplification = 1;      // conversion option name: GridAmplification
      GridAspectRatio = 0;        // conversion option name: GridAspectRatio
      GridAngle = 0;              // conversion option name: GridAngle
      GridMinCount = 10;          // conversion option name: GridMinCount

      JaggedSeams = false;
      SimplePlanes = true;
      RefineGrid = true;

      MaximumEdgeLength = 1e12;   // conversion option name: MaximumEdgeLength
      RefineAngle = 0;            // conversion option name: RefineAngle
    }

    public string Name { get; set; }
    public int GridMaxCount { get; set; }
    public double MinimumTolerance { get; set; }
    public double RelativeTolerance { get; set; }
    public double MinimumEdgeLength { get; set; }
    public double Tolerance { get; set; }
    public double GridAmplification { get; set; }
    public double GridAspectRatio { get; set; }
    public double GridAngle { get; set; }
    public int GridMinCount { get; set; }
    public bool JaggedSeams { get; set; }
    public bool SimplePlanes { get; set; }
    public bool RefineGrid { get; set; }
    public double MaximumEdgeLength { get; set; }
    public double RefineAngle { get; set; }

    public JObject ToJObject()
    {
      // The anonymous-type member names become the JSON property names, so renaming a property
      // also renames its JSON key.
      return JObject.FromObject(new
      {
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
        RefineAngle

      });
    }

    public override string ToString()
    {
      // NullValueHandling.Include keeps a null Name in the output as an explicit null instead of
      // leaving it out.
      return JsonConvert.SerializeObject(ToJObject(), Formatting.Indented, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Include });
    }
  }
}

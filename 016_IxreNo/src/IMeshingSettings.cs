namespace IxreNo
{
    using ElviDex.Newtonsoft.Json.Linq;

    /// <summary>
    /// An interface that defines all the options that can be set for Rhino's
    /// "meshing settings" functionality, which is used when converting a Rhino
    /// geometry to glTF.
    /// </summary>
    internal interface IMeshingSettings
    {
        string Name { get; }

        int GridMaxCount { get; set; }
        double MinimumTolerance { get; set; }
        double RelativeTolerance { get; set; }
        double MinimumEdgeLength { get; set; }
        double Tolerance { get; set; }
        double GridAmplification { get; set; }
        double GridAspectRatio { get; set; }
        double GridAngle { get; set; }
        int GridMinCount { get; set; }
        bool JaggedSeams { get; set; }
        bool SimplePlanes { get; set; }
        bool RefineGrid { get; set; }
        double MaximumEdgeLength { get; set; }
        double RefineAngle { get; set; }

        JObject ToJObject();
    }
}

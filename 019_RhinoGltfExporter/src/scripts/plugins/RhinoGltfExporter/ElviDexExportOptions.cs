using System;

namespace LordaRio
{
    /// <summary>
    /// Contains the export options
    /// </summary>
    public class ElviDexGltfExportOptions
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ElviDexGltfExportOptions()
        {
            ZipResultingFile = false;
            UseGltfv2 = true;
            SkipPartiallySupportedObjects = true;
        }

        #region Properties
        /// <summary>
        /// If true, material of the object will be exported as well
        /// </summary>
        public bool ExportMaterial { get; set; }

        /// <summary>
        /// If true, the object material is preferred over the object color
        /// </summary>
        public bool MaterialSourceIsMaterial { get; set; }

        /// <summary>
        /// If true, the resulting file will be zipped
        /// </summary>
        public bool ZipResultingFile { get; set; }

        /// <summary>
        /// If true, export normals
        /// </summary>
        public bool ExportNormals { get; set; }

        /// <summary>
        /// If true, export texture coordinates
        /// </summary>
        public bool ExportTextureCoordinates { get; set; }

        /// <summary>
        /// If true, export vertex colors
        /// </summary>
        public bool ExportVertexColors { get; set; }

        /// <summary>
        /// If true, the object names will be exported
        /// </summary>
        public bool UseObjectNames { get; set; }
        
        /// <summary>
        /// If true, the ElviDex glTF extension will be used
        /// </summary>
        public bool UseGltfv1Extension { get; set; }

        /// <summary>
        /// If true, the glTF version 2 encoder will be used
        /// </summary>
        public bool UseGltfv2 { get; set; }

        /// <summary>
        /// If true, partially supported objects will be skipped
        /// </summary>
        public bool SkipPartiallySupportedObjects { get; set; }
        #endregion

        /// <summary>
        /// Allows the user to specify the export options
        /// </summary>
        public void AskUser()
        {
            #region OptionToggles
            Rhino.Input.Custom.OptionToggle optExportMaterials = new Rhino.Input.Custom.OptionToggle(ExportMaterial, "No", "Yes");
            Rhino.Input.Custom.OptionToggle optMaterialSourceIsMaterial = new Rhino.Input.Custom.OptionToggle(MaterialSourceIsMaterial, "DisplayColor", "Material");
            Rhino.Input.Custom.OptionToggle optZipResultingFile = new Rhino.Input.Custom.OptionToggle(ZipResultingFile, "No", "Yes");
            Rhino.Input.Custom.OptionToggle optExportNormals = new Rhino.Input.Custom.OptionToggle(ExportNormals, "No", "Yes");
            Rhino.Input.Custom.OptionToggle optExportTextureCoordinates = new Rhino.Input.Custom.OptionToggle(ExportTextureCoordinates, "No", "Yes");
            Rhino.Input.Custom.OptionToggle optExportVertexColors = new Rhino.Input.Custom.OptionToggle(ExportVertexColors, "No", "Yes");
            Rhino.Input.Custom.OptionToggle optUseObjectNames = new Rhino.Input.Custom.OptionToggle(UseObjectNames, "No", "Yes");
            Rhino.Input.Custom.OptionToggle optUseGltfv1Extension = new Rhino.Input.Custom.OptionToggle(UseGltfv1Extension, "None", "ElviDex");
            Rhino.Input.Custom.OptionToggle optUseGltfv2 = new Rhino.Input.Custom.OptionToggle(UseGltfv2, "glTF1", "glTF2");
            Rhino.Input.Custom.OptionToggle optSkipPartiallySupportedObjects = new Rhino.Input.Custom.OptionToggle(SkipPartiallySupportedObjects, "No", "Yes");
            #endregion

            Rhino.Input.Custom.GetOption go = new Rhino.Input.Custom.GetOption();
            go.SetCommandPrompt("Options for glTF export");
            go.AddOptionToggle("Zip", ref optZipResultingFile);
            go.AddOptionToggle("Materials", ref optExportMaterials);
            go.AddOptionToggle("MaterialSource", ref optMaterialSourceIsMaterial);
            go.AddOptionToggle("Normals", ref optExportNormals);
            go.AddOptionToggle("TextureCoord", ref optExportTextureCoordinates);
            go.AddOptionToggle("VertexColors", ref optExportVertexColors);
            go.AddOptionToggle("ObjectNames", ref optUseObjectNames);
            go.AddOptionToggle("glTFv1Extension", ref optUseGltfv1Extension);
            go.AddOptionToggle("Version", ref optUseGltfv2);
            go.AddOptionToggle("SkipPartiallySupportedObjects", ref optSkipPartiallySupportedObjects);

            while (true)
            {
                var rc = go.Get();
                if (rc == Rhino.Input.GetResult.Option)
                    continue;

                break;
            }

            // Transfer values
            ExportMaterial = optExportMaterials.CurrentValue;
            MaterialSourceIsMaterial = optMaterialSourceIsMaterial.CurrentValue;
            ZipResultingFile = optZipResultingFile.CurrentValue;
            ExportNormals = optExportNormals.CurrentValue;
            ExportTextureCoordinates = optExportTextureCoordinates.CurrentValue;
            ExportVertexColors = optExportVertexColors.CurrentValue;
            UseObjectNames = optUseObjectNames.CurrentValue;
            UseGltfv1Extension = optUseGltfv1Extension.CurrentValue;
            UseGltfv2 = optUseGltfv2.CurrentValue;
            SkipPartiallySupportedObjects = optSkipPartiallySupportedObjects.CurrentValue;
        }
    }
}

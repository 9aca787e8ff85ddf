/*
 * Holds the settings for one conversion job: input and output names and folders, export and zip
 * flags, origin and shift options, a block replacement flag, meshing settings text, and a map from
 * layer names to options names. Each optional setting is stored in a nullable field, so the class
 * can tell "never given" apart from "given". The public getter returns a fixed default when
 * nothing was given, and a matching Has property reports whether a value was given.
 * SetDefaultsFrom fills only the unset values from another IConversion, ApplyDefaultPath resolves
 * empty or relative folders against a base folder, and ToJObject and ToString render the effective
 * values as JSON.
 */
using System.Collections.Generic;
using System.IO;
using ElviDex.Newtonsoft.Json.Linq;

namespace IxreNo
{
    internal class Conversion : IConversion
    {
        /// <summary>
        /// Null means the caller never set the value. When unset, the getters answer true for
        /// ExportMaterial and ExportNormals and false for ZipOutputFile.
        /// </summary>
        private bool? _ExportMaterial;
        private bool? _ExportNormals;
        private bool? _ZipOutputFile;

        /// <summary>
        /// Same null-means-unset scheme. When unset, KeepObjects and MoveToOrigin read false, the
        /// three shifts read 0.0 and UseBlockReplacements reads true.
        /// </summary>
        private bool? _KeepObjects;
        private bool? _MoveToOrigin;
        private double? _ShiftX;
        private double? _ShiftY;
        private double? _ShiftZ;
        private bool? _UseBlockReplacements;

        /// <summary>
        /// Filled only through SetOptionsNameForLayerName. It uses the default string comparer, so
        /// layer lookups are case-sensitive.
        /// </summary>
        private Dictionary<string, string> OptionsNameForLayerName;
        
        public Conversion()
        {
            OptionsNameForLayerName = new Dictionary<string, string>();
            // Leaves UseBlockReplacements unset, so its getter answers true and SetDefaultsFrom
            // can still fill it from another conversion.
            _UseBlockReplacements = null;
        }

        public string InputFileName { get; set; }
        public string OutputFileName { get; set; }
        public string InputFilePath { get; set; }
        public string OutputFilePath { get; set; }
        public bool ExportMaterial
        {
            get
            {
                // An unset value reads as true, but HasExportMaterial stays false. Reading the
                // default therefore does not stop SetDefaultsFrom from replacing it later.
                if(!_ExportMaterial.HasValue)
                {
                    return true;
                }
                return _ExportMaterial.Value;
            }
            set
            {
                _ExportMaterial = value;
            }
        }
        public bool ExportNormals
        {
            get
            {
                if (!_ExportNormals.HasValue)
                {
                    return true;
                }
                return _ExportNormals.Value;
            }
            set
            {
                _ExportNormals = value;
            }
        }
        public bool ZipOutputFile
        {
            get
            {
                if (!_ZipOutputFile.HasValue)
                {
                    return false;
                }
                return _ZipOutputFile.Value;
            }
            set
            {
                _ZipOutputFile = value;
            }
        }
        /// <summary>
        /// Checks only that both file names are non-null and non-empty. The folders are not
        /// checked, and a name made only of spaces still counts as valid.
        /// </summary>
        public bool IsValid 
        {
            get
            {
                return InputFileName != null && InputFileName.Length > 0
                    && OutputFileName != null && OutputFileName.Length > 0;
            }
        }
        public string InputFile
        {
            get
            {
                // Nulls are swapped for "" because Path.Combine rejects null arguments. For
                // example, a null path with the name "a.dwg" yields "a.dwg". If the name is itself
                // rooted, Path.Combine returns the name and drops the path.
                return Path.Combine(InputFilePath == null ? "" : InputFilePath, InputFileName == null ? "" : InputFileName);
            }
        }
        public string OutputFile
        {
            get
            {
                return Path.Combine(OutputFilePath == null ? "" : OutputFilePath, OutputFileName == null ? "" : OutputFileName);
            }
        }
        /// <summary>
        /// These Has properties expose whether a value was explicitly set. SetDefaultsFrom relies
        /// on them to decide what to copy.
        /// </summary>
        public bool HasExportMaterial
        {
            get
            {
                return _ExportMaterial.HasValue;
            }
        }
        public bool HasExportNormals
        {
            get
            {
                return _ExportNormals.HasValue;
            }
        }
        public bool HasZipOutputFile
        {
            get
            {
                return _ZipOutputFile.HasValue;
            }
        }
        public bool KeepObjects
        {
            get
            {
                if (!_KeepObjects.HasValue)
                {
                    return false;
                }
                return _KeepObjects.Value;
            }
            set
            {
                _KeepObjects = value;
            }
        }
        public bool HasKeepObjects
        {
            get
            {
                return _KeepObjects.HasValue;
            }
        }

        public bool MoveToOrigin
        {
            get
            {
                if (!_MoveToOrigin.HasValue)
                {
                    return false;
                }
                return _MoveToOrigin.Value;
            }
            set
            {
                _MoveToOrigin = value;
            }
        }
        public bool HasMoveToOrigin
        {
            get
            {
                return _MoveToOrigin.HasValue;
            }
        }
        /// <summary>
        /// An unset shift reads as 0.0. HasShiftX lets callers tell that apart from an explicit
        /// 0.0.
        /// </summary>
        public double ShiftX
        {
            get
            {
                if (!_ShiftX.HasValue)
                {
                    return 0.0;
                }
                return _ShiftX.Value;
            }
            set
            {
                _ShiftX = value;
            }
        }
        public bool HasShiftX
        {
            get
            {
                return _ShiftX.HasValue;
            }
        }
        public double ShiftY
        {
            get
            {
                if (!_ShiftY.HasValue)
                {
                    return 0.0;
                }
                return _ShiftY.Value;
            }
            set
            {
                _ShiftY = value;
            }
        }
        public bool HasShiftY
        {
            get
            {
                return _ShiftY.HasValue;
            }
        }
        public double ShiftZ
        {
            get
            {
                if (!_ShiftZ.HasValue)
                {
                    return 0.0;
                }
                return _ShiftZ.Value;
            }
            set
            {
                _ShiftZ = value;
            }
        }
        public bool HasShiftZ
        {
            get
            {
                return _ShiftZ.HasValue;
            }
        }
        public bool UseBlockReplacements
        {
            get
            {
                if (!_UseBlockReplacements.HasValue)
                {
                    return true;
                }
                return _UseBlockReplacements.Value;
            }
            set
            {
                _UseBlockReplacements = value;
            }
        }
        public bool HasUseBlockReplacements
        {
            get
            {
                return _UseBlockReplacements.HasValue;
            }
        }

        public string MeshingSettings { get; set; }

        /// <summary>
        /// Copies each value from other only where this object has none, so anything already set
        /// here wins, even if it was set to the default. Folder and meshing strings count as
        /// missing only when null, so "" blocks copying, unlike ApplyDefaultPath, which treats ""
        /// as missing. The file names and the layer map are never copied. other must not be null.
        /// Because every copy is guarded by other's Has flag, the copied value is the one other was
        /// given, not its default.
        /// </summary>
        public void SetDefaultsFrom(IConversion other)
        {
            if(this.InputFilePath == null && other.InputFilePath != null)
            {
                this.InputFilePath = other.InputFilePath;
            }
            if (this.OutputFilePath == null && other.OutputFilePath != null)
            {
                this.OutputFilePath = other.OutputFilePath;
            }
            if(!HasExportMaterial && other.HasExportMaterial)
            {
                this.ExportMaterial = other.ExportMaterial;
            }
            if (!HasExportNormals && other.HasExportNormals)
            {
                this.ExportNormals = other.ExportNormals;
            }
            if (!HasZipOutputFile && other.HasZipOutputFile)
            {
                this.ZipOutputFile = other.ZipOutputFile;
            }
            if (!HasMoveToOrigin && other.HasMoveToOrigin)
            {
                this.MoveToOrigin = other.MoveToOrigin;
            }
            if (!HasShiftX && other.HasShiftX)
            {
                this.ShiftX = other.ShiftX;
            }
            if (!HasShiftY && other.HasShiftY)
            {
                this.ShiftY = other.ShiftY;
            }
            if (!HasShiftZ && other.HasShiftZ)
            {
                this.ShiftZ = other.ShiftZ;
            }
            if (!HasKeepObjects && other.HasKeepObjects)
            {
                this.KeepObjects = other.KeepObjects;
            }
            if (!HasUseBlockReplacements && other.HasUseBlockReplacements)
            {
                this.UseBlockReplacements = other.UseBlockReplacements;
            }
            if (this.MeshingSettings == null && other.MeshingSettings != null)
            {
                this.MeshingSettings = other.MeshingSettings;
            }
        }
        /// <summary>
        /// Dictionary.Add throws if the layer name is already mapped or is null, so each layer can
        /// be assigned only once.
        /// </summary>
        public void SetOptionsNameForLayerName(string layerName, string optionsName)
        {
            OptionsNameForLayerName.Add(layerName, optionsName);
        }
        /// <summary>
        /// Returns null when the layer has no mapping. A null layerName makes TryGetValue throw.
        /// </summary>
        public string GetOptionsNameForLayerName(string layerName)
        {
            if (OptionsNameForLayerName.TryGetValue(layerName, out string name))
            {
                return name;
            }
            return null;
        }

        /// <summary>
        /// An empty or null folder becomes defaultPath, and a relative folder is placed under it.
        /// For example, with defaultPath "C:\base", "out" becomes "C:\base\out", while "D:\x" stays
        /// as it is. A second call after the first resolved a relative folder against a rooted base
        /// finds it rooted and leaves it unchanged.
        /// </summary>
        public void ApplyDefaultPath(string defaultPath)
        {
            if(this.InputFilePath == null || this.InputFilePath.Length == 0)
            {
                this.InputFilePath = defaultPath;
            }
            else if(!Path.IsPathRooted(this.InputFilePath))
            {
                this.InputFilePath = Path.Combine(defaultPath, this.InputFilePath);
            }
            if (this.OutputFilePath == null || this.OutputFilePath.Length == 0)
            {
                this.OutputFilePath = defaultPath;
            }
            else if (!Path.IsPathRooted(this.OutputFilePath))
            {
                this.OutputFilePath = Path.Combine(defaultPath, this.OutputFilePath);
            }
        }

        /// <summary>
        /// Builds the JSON from the effective values, so unset options show their defaults. Has
        /// flags are included only for ExportMaterial, ExportNormals and ZipOutputFile. The layer
        /// map appears under the key "OptionsForName".
        /// </summary>
        public JObject ToJObject()
        {
            return JObject.FromObject(new
            {
                InputFileName = InputFileName,
                OutputFileName = OutputFileName,
                InputFilePath = InputFilePath,
                OutputFilePath = OutputFilePath,
                InputFile = InputFile,
                OutputFile = OutputFile,
                ExportMaterial = ExportMaterial,
                ExportNormals = ExportNormals,
                ZipOutputFile = ZipOutputFile,
                HasExportMaterial = HasExportMaterial,
                HasExportNormals = HasExportNormals,
                HasZipOutputFile = HasZipOutputFile,
                IsValid = IsValid,
                OptionsForName = OptionsNameForLayerName,
                KeepObjects = KeepObjects,
                MoveToOrigin = MoveToOrigin,
                ShiftX = ShiftX,
                ShiftY = ShiftY,
                ShiftZ = ShiftZ,
                UseBlockReplacements = UseBlockReplacements,
                MeshingSettings = MeshingSettings
            }
            );
        }

        public override string ToString()
        {
            // Produces indented JSON and keeps null names, paths and meshing settings as explicit
            // nulls rather than dropping them.
            return ElviDex.Newtonsoft.Json.JsonConvert.SerializeObject(ToJObject(),
                ElviDex.Newtonsoft.Json.Formatting.Indented,
                new ElviDex.Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = ElviDex.Newtonsoft.Json.NullValueHandling.Include });
        }
    }
}

/*
 * Converts a document payload to and from two stores: the flat GH_SettingsServer value table,
 * through the static Remove and the Write/Read pair that take it, and Grasshopper's GH_IO chunks,
 * through the overridden Write/Read pair. Both routes use the same key constants; the value table
 * prefixes them with VTKey, while GH_IO chunks use them bare. Writing stores optional fields only
 * when they are set, stamps the saved, Rhino and Grasshopper versions from the running process,
 * and joins id lists with commas. Reading builds a new DocumentPayload from the stored entries,
 * with empty parameter group lists, and replaces Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GH_IO;
using GH_IO.Serialization;
using Rhino;
using ElviDex.Public.Model;

namespace ElviDex.Public.Grasshopper
{
  /// <summary>
  /// A Goo object that wraps a ElviDex document payload.
  /// A document payload carries all ElviDex-specific metadata that is
  /// inserted into the ElviDex glTF file. This metadata includes the target ElviDex app
  /// and version, tolerance settings, ElviDex Rhino library version,
  /// source Rhino and Grasshopper versions, target platform model IDs, and other info.
  /// This document payload can be included in the Grasshopper definition and set at runtime,
  /// giving Grasshopper developers and graph creators additional control over how their
  /// graphs are interpreted by ElviDex when geometry is converted to glTF.
  /// </summary>
  public class DocumentPayloadGoo : GH_Goo<IDocumentPayload>, GH_ISerializable
  {
    /// <summary>
    /// Key names for every stored field; if one is renamed, entries written under the old name are
    /// no longer found by either Read.
    /// </summary>
    private const string IoAppNameKey = "AppName";
    private const string IoDocumentName = "DocumentName";
    private const string IoAppDescriptionKey = "AppDescription";
    private const string IoDocumentIdKey = "DocumentId";
    private const string IoPlatformModelIdsKey = "PlatformModelIds";
    private const string IoPendingModelIdsKey = "PendingModelIds";
    private const string IoGltfVersionKey = "GltfVersion";
    private const string IoVersionCreatedKey = "VersionCreated";
    private const string IoVersionSavedKey = "VersionSaved";
    private const string IoRhinoVersionKey = "RhinoVersion";
    private const string IoGrasshopperVersionKey = "GrasshopperVersion";
    private const string IoInputGroupsKey = "InputGroups";
    private const string IoOutputGroupsKey = "OutputGroups";
    private const string IoAbsoluteToleranceKey = "AbsoluteTolerance";
    private const string IoRelativeToleranceKey = "RelativeTolerance";
    private const string IoAngleToleranceKey = "AngleTolerance";
    private const string IoUnitSystemKey = "UnitSystem";
    private const string IoDistanceDisplayPrecision = "DistanceDisplayPrecision";

    /// <summary>
    /// Reports valid for any Value, null included.
    /// </summary>
    public override bool IsValid
    {
      get
      {
        return true;
      }
    }

    public override string TypeName
    {
      get
      {
        return "Document Payload";
      }
    }

    public override string TypeDescription
    {
      get
      {
        return "ElviDex Document Payload";
      }
    }

    /// <summary>
    /// Namespaces a key in the shared settings table, for example AppName becomes ElviDex.AppName;
    /// the GH_IO paths use keys without this prefix.
    /// </summary>
    static string VTKey(string key)
    {
      return "ElviDex." + key;
    }

    /// <summary>
    /// Deletes the fourteen listed payload entries from the value table and returns whether at
    /// least one of them existed. The check runs before any deletion, so the result reflects the
    /// table as it was on entry; the || chain stops at the first key it finds.
    /// </summary>
    public static bool Remove(GH_SettingsServer valueTable)
    {
      bool result = valueTable.ConstainsEntry(VTKey(IoAppNameKey)) || valueTable.ConstainsEntry(VTKey(IoDocumentName)) || valueTable.ConstainsEntry(VTKey(IoAppDescriptionKey)) || valueTable.ConstainsEntry(VTKey(IoDocumentIdKey)) || valueTable.ConstainsEntry(VTKey(IoGltfVersionKey)) || valueTable.ConstainsEntry(VTKey(IoVersionCreatedKey)) || valueTable.ConstainsEntry(VTKey(IoVersionSavedKey)) || valueTable.ConstainsEntry(VTKey(IoRhinoVersionKey)) || valueTable.ConstainsEntry(VTKey(IoGrasshopperVersionKey)) || valueTable.ConstainsEntry(VTKey(IoAbsoluteToleranceKey)) || valueTable.ConstainsEntry(VTKey(IoRelativeToleranceKey)) || valueTable.ConstainsEntry(VTKey(IoAngleToleranceKey)) || valueTable.ConstainsEntry(VTKey(IoUnitSystemKey)) || valueTable.ConstainsEntry(VTKey(IoDistanceDisplayPrecision));

      valueTable.DeleteValue(VTKey(IoAppNameKey));
      valueTable.DeleteValue(VTKey(IoDocumentName));
      valueTable.DeleteValue(VTKey(IoAppDescriptionKey));
      valueTable.DeleteValue(VTKey(IoDocumentIdKey));
      valueTable.DeleteValue(VTKey(IoGltfVersionKey));
      valueTable.DeleteValue(VTKey(IoVersionCreatedKey));
      valueTable.DeleteValue(VTKey(IoVersionSavedKey));
      valueTable.DeleteValue(VTKey(IoRhinoVersionKey));
      valueTable.DeleteValue(VTKey(IoGrasshopperVersionKey));
      valueTable.DeleteValue(VTKey(IoAbsoluteToleranceKey));
      valueTable.DeleteValue(VTKey(IoRelativeToleranceKey));
      valueTable.DeleteValue(VTKey(IoAngleToleranceKey));
      valueTable.DeleteValue(VTKey(IoUnitSystemKey));
      valueTable.DeleteValue(VTKey(IoDistanceDisplayPrecision));

      return result;
    }

    /// <summary>
    /// Returns false and writes nothing when Value is null. Null strings and an empty DocumentId
    /// are not written, so a later Read finds no entry and leaves them null or empty; the remaining
    /// entries are written every time.
    /// </summary>
    public bool Write(GH_SettingsServer valueTable)
    {
      if (Value == null)
        return false;

      if (Value.AppName != null)
      {
        valueTable.SetValue(VTKey(IoAppNameKey), Value.AppName);
      }

      if (Value.DocumentName != null)
      {
        valueTable.SetValue(VTKey(IoDocumentName), Value.DocumentName);
      }

      if (Value.Description != null)
      {
        valueTable.SetValue(VTKey(IoAppDescriptionKey), Value.Description);
      }

      if (Value.DocumentId != Guid.Empty)
      {
        valueTable.SetValue(VTKey(IoDocumentIdKey), Value.DocumentId.ToString());
      }

      // Stores the enum member's name rather than its number, so Read can parse it back by name.
      string gltfVersion = Enum.GetName(typeof(DocumentPayloadGltfVersionEnum), Value.GltfVersion);
      valueTable.SetValue(VTKey(IoGltfVersionKey), gltfVersion);

      valueTable.SetValue(VTKey(IoVersionCreatedKey), Value.VersionCreated.ToString());

      // VersionSaved records this assembly's version at write time, not Value.VersionSaved; the
      // Rhino and Grasshopper versions likewise come from the running host.
      valueTable.SetValue(VTKey(IoVersionSavedKey), typeof(DocumentPayloadGoo).Assembly.GetName().Version.ToString());

      valueTable.SetValue(VTKey(IoRhinoVersionKey), RhinoApp.Version.ToString());
      valueTable.SetValue(VTKey(IoGrasshopperVersionKey), Versioning.VersionString);

      valueTable.SetValue(VTKey(IoAbsoluteToleranceKey), Value.ToleranceSettings.AbsoluteTolerance);
      valueTable.SetValue(VTKey(IoRelativeToleranceKey), Value.ToleranceSettings.RelativeTolerance);
      valueTable.SetValue(VTKey(IoAngleToleranceKey), Value.ToleranceSettings.AngleToleranceDegrees);
      valueTable.SetValue(VTKey(IoUnitSystemKey), Value.ToleranceSettings.UnitSystem);
      valueTable.SetValue(VTKey(IoDistanceDisplayPrecision), Value.ToleranceSettings.DistanceDisplayPrecision);

      // Ids are joined with commas; an empty list yields an empty string, which Read turns back
      // into an empty list.
      valueTable.SetValue(VTKey(IoPlatformModelIdsKey), string.Join(",", Value.PlatformModelIds.Select(g => g.ToString()).ToList()));
      valueTable.SetValue(VTKey(IoPendingModelIdsKey), string.Join(",", Value.PendingModelIds.Select(g => g.ToString()).ToList()));

      return true;
    }

    /// <summary>
    /// Rebuilds Value only when every required entry is present with the expected type: the glTF
    /// version, both version strings and the Rhino and Grasshopper versions as text, the three
    /// tolerances as floating point, and the unit system and display precision as integers. At the
    /// first missing or mistyped one it returns false and Value keeps its previous payload. App
    /// name, document name, description, document id and both id lists are optional and fall back
    /// to null, Guid.Empty or an empty list.
    /// </summary>
    public bool Read(GH_SettingsServer valueTable)
    {
      string appName = null;
      if (valueTable.ConstainsEntry(VTKey(IoAppNameKey)) && valueTable.EntryType(VTKey(IoAppNameKey)) == GH_SettingsType.text)
      {
        appName = valueTable.GetValue(VTKey(IoAppNameKey), "");
      }

      string documentName = null;
      if (valueTable.ConstainsEntry(VTKey(IoDocumentName)) && valueTable.EntryType(VTKey(IoDocumentName)) == GH_SettingsType.text)
      {
        documentName = valueTable.GetValue(VTKey(IoDocumentName), "");
      }

      string appDescription = null;
      if (valueTable.ConstainsEntry(VTKey(IoAppDescriptionKey)) && valueTable.EntryType(VTKey(IoAppDescriptionKey)) == GH_SettingsType.text)
      {
        appDescription = valueTable.GetValue(VTKey(IoAppDescriptionKey), "");
      }

      Guid documentId = Guid.Empty;
      // A document id present as text must be a parseable Guid, because Guid.Parse is used here
      // rather than TryParse.
      if (valueTable.ConstainsEntry(VTKey(IoDocumentIdKey)) && valueTable.EntryType(VTKey(IoDocumentIdKey)) == GH_SettingsType.text)
      {
        documentId = Guid.Parse(valueTable.GetValue(VTKey(IoDocumentIdKey), ""));
      }

      string gltfVersion = null;
      if (valueTable.ConstainsEntry(VTKey(IoGltfVersionKey)) && valueTable.EntryType(VTKey(IoGltfVersionKey)) == GH_SettingsType.text)
      {
        gltfVersion = valueTable.GetValue(VTKey(IoGltfVersionKey), "");
      }
      else
      {
        return false;
      }
      // Gltf2 is the fallback when the stored name matches no member; matching ignores case, so
      // gltf2 and GLTF2 both give Gltf2.
      DocumentPayloadGltfVersionEnum gltfVersionEnum = DocumentPayloadGltfVersionEnum.Gltf2;
      if (gltfVersion != null && Enum.TryParse(gltfVersion, true, out DocumentPayloadGltfVersionEnum gltfVersionEnum2))
      {
        gltfVersionEnum = gltfVersionEnum2;
      }

      // Version strings must suit the Version(string) constructor, which takes two to four
      // dot-separated numeric parts such as 1.2.3.4.
      Version versionCreated = new Version(0, 0, 0, 0);
      if (valueTable.ConstainsEntry(VTKey(IoVersionCreatedKey)) && valueTable.EntryType(VTKey(IoVersionCreatedKey)) == GH_SettingsType.text)
      {
        versionCreated = new Version(valueTable.GetValue(VTKey(IoVersionCreatedKey), ""));
      }
      else
      {
        return false;
      }

      Version versionSaved = new Version(0, 0, 0, 0);
      if (valueTable.ConstainsEntry(VTKey(IoVersionSavedKey)) && valueTable.EntryType(VTKey(IoVersionSavedKey)) == GH_SettingsType.text)
      {
        versionSaved = new Version(valueTable.GetValue(VTKey(IoVersionSavedKey), ""));
      }
      else
      {
        return false;
      }

      string rhinoVersion = null;
      if (valueTable.ConstainsEntry(VTKey(IoRhinoVersionKey)) && valueTable.EntryType(VTKey(IoRhinoVersionKey)) == GH_SettingsType.text)
      {
        rhinoVersion = valueTable.GetValue(VTKey(IoRhinoVersionKey), "");
      }
      else
      {
        return false;
      }

      string grasshopperVersion = null;
      if (valueTable.ConstainsEntry(VTKey(IoGrasshopperVersionKey)) && valueTable.EntryType(VTKey(IoGrasshopperVersionKey)) == GH_SettingsType.text)
      {
        grasshopperVersion = valueTable.GetValue(VTKey(IoGrasshopperVersionKey), "");
      }
      else
      {
        return false;
      }

      // Each tolerance must be stored as floating point; an entry stored with any other type
      // counts as missing and makes the whole read fail.
      double absTol = -1;
      if (valueTable.ConstainsEntry(VTKey(IoAbsoluteToleranceKey)) && valueTable.EntryType(VTKey(IoAbsoluteToleranceKey)) == GH_SettingsType.floating_point)
      {
        absTol = valueTable.GetValue(VTKey(IoAbsoluteToleranceKey), -1d);
      }
      else
      {
        return false;
      }

      double relTol = -1;
      if (valueTable.ConstainsEntry(VTKey(IoRelativeToleranceKey)) && valueTable.EntryType(VTKey(IoRelativeToleranceKey)) == GH_SettingsType.floating_point)
      {
        relTol = valueTable.GetValue(VTKey(IoRelativeToleranceKey), -1d);
      }
      else
      {
        return false;
      }

      double angleTol = -1;
      if (valueTable.ConstainsEntry(VTKey(IoAngleToleranceKey)) && valueTable.EntryType(VTKey(IoAngleToleranceKey)) == GH_SettingsType.floating_point)
      {
        angleTol = valueTable.GetValue(VTKey(IoAngleToleranceKey), -1d);
      }
      else
      {
        return false;
      }

      int unitSystem = -1;
      if (valueTable.ConstainsEntry(VTKey(IoUnitSystemKey)) && valueTable.EntryType(VTKey(IoUnitSystemKey)) == GH_SettingsType.integer)
      {
        unitSystem = valueTable.GetValue(VTKey(IoUnitSystemKey), -1);
      }
      else
      {
        return false;
      }

      int distanceDisplayPrecision = 0;
      if (valueTable.ConstainsEntry(VTKey(IoDistanceDisplayPrecision)) && valueTable.EntryType(VTKey(IoDistanceDisplayPrecision)) == GH_SettingsType.integer)
      {
        distanceDisplayPrecision = valueTable.GetValue(VTKey(IoDistanceDisplayPrecision), -1);
      }
      else
      {
        return false;
      }

      // Values are bundled in the order absolute, relative, angle in degrees, unit system, display
      // precision, the same fields that Write takes from ToleranceSettings.
      ModelToleranceSettings toleranceSettings = new ModelToleranceSettings(absTol, relTol, angleTol, unitSystem, distanceDisplayPrecision);

      List<Guid> platformModelIds = new List<Guid>();
      if (valueTable.ConstainsEntry(VTKey(IoPlatformModelIdsKey)) && valueTable.EntryType(VTKey(IoPlatformModelIdsKey)) == GH_SettingsType.text)
      {
        string platformModelIdsString = valueTable.GetValue(VTKey(IoPlatformModelIdsKey), "");
        if (!string.IsNullOrEmpty(platformModelIdsString))
        {
          // Segments that are not valid Guids map to Guid.Empty and are then dropped together with
          // explicit empty ids; for example, one valid id, an empty segment and a malformed
          // segment yield a one-element list instead of a failure.
          platformModelIds = platformModelIdsString.Split(',').Select(g => Guid.TryParse(g, out Guid guid) ? guid : Guid.Empty).Where(g => g != Guid.Empty).ToList();
        }
      }

      List<Guid> pendingModelIds = new List<Guid>();
      if (valueTable.ConstainsEntry(VTKey(IoPendingModelIdsKey)) && valueTable.EntryType(VTKey(IoPendingModelIdsKey)) == GH_SettingsType.text)
      {
        string pendingModelIdsString = valueTable.GetValue(VTKey(IoPendingModelIdsKey), "");
        if (!string.IsNullOrEmpty(pendingModelIdsString))
        {
          pendingModelIds = pendingModelIdsString.Split(',').Select(g => Guid.TryParse(g, out Guid guid) ? guid : Guid.Empty).Where(g => g != Guid.Empty).ToList();
        }
      }

      // Both parameter representation lists start empty, because neither Read restores input or
      // output groups.
      Value = new DocumentPayload(
        documentName,
        appName,
        appDescription,
        new List<ISdParameterRepresentation>(),
        new List<ISdParameterRepresentation>(),
        toleranceSettings,
        gltfVersionEnum,
        versionCreated,
        versionSaved,
        rhinoVersion,
        grasshopperVersion,
        documentId,
        platformModelIds,
        pendingModelIds
      );

      return true;
    }

    /// <summary>
    /// With a null Value only the base goo data is written. Otherwise the same fields as the
    /// settings-table Write go into the chunk under bare keys, with typed setters for the Guid,
    /// doubles and integers, and base.Write runs last.
    /// </summary>
    public override bool Write(GH_IO.Serialization.GH_IWriter writer)
    {
      if (Value == null)
        return base.Write(writer);

      if (Value.AppName != null)
      {
        writer.SetString(IoAppNameKey, Value.AppName);
      }

      if (Value.DocumentName != null)
      {
        writer.SetString(IoDocumentName, Value.DocumentName);
      }

      if (Value.Description != null)
      {
        writer.SetString(IoAppDescriptionKey, Value.Description);
      }

      if (Value.DocumentId != Guid.Empty)
      {
        writer.SetGuid(IoDocumentIdKey, Value.DocumentId);
      }

      string gltfVersion = Enum.GetName(typeof(DocumentPayloadGltfVersionEnum), Value.GltfVersion);
      writer.SetString(IoGltfVersionKey, gltfVersion);

      writer.SetString(IoVersionCreatedKey, Value.VersionCreated.ToString());

      writer.SetString(IoVersionSavedKey, typeof(DocumentPayloadGoo).Assembly.GetName().Version.ToString());

      writer.SetString(IoRhinoVersionKey, RhinoApp.Version.ToString());
      writer.SetString(IoGrasshopperVersionKey, Versioning.VersionString);

      // Output and input groups are always stored as the literal {}; the Read overload below does
      // not load these items.
      writer.SetString(IoOutputGroupsKey, "{}");
      writer.SetString(IoInputGroupsKey, "{}");

      writer.SetDouble(IoAbsoluteToleranceKey, Value.ToleranceSettings.AbsoluteTolerance);
      writer.SetDouble(IoRelativeToleranceKey, Value.ToleranceSettings.RelativeTolerance);
      writer.SetDouble(IoAngleToleranceKey, Value.ToleranceSettings.AngleToleranceDegrees);
      writer.SetInt32(IoUnitSystemKey, Value.ToleranceSettings.UnitSystem);
      writer.SetInt32(IoDistanceDisplayPrecision, Value.ToleranceSettings.DistanceDisplayPrecision);

      writer.SetString(IoPlatformModelIdsKey, string.Join(",", Value.PlatformModelIds.Select(g => g.ToString()).ToList()));
      writer.SetString(IoPendingModelIdsKey, string.Join(",", Value.PendingModelIds.Select(g => g.ToString()).ToList()));

      return base.Write(writer);
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
      string appName = null;
      if (reader.ItemExists(IoAppNameKey))
      {
        appName = reader.GetString(IoAppNameKey);
      }

      string documentName = null;
      if (reader.ItemExists(IoDocumentName))
      {
        documentName = reader.GetString(IoDocumentName);
      }

      string appDescription = null;
      if (reader.ItemExists(IoAppDescriptionKey))
      {
        appDescription = reader.GetString(IoAppDescriptionKey);
      }

      Guid documentId = Guid.Empty;
      if (reader.ItemExists(IoDocumentIdKey))
      {
        // Read with GetGuid to match the typed SetGuid in Write, whereas the settings table stores
        // the id as text.
        documentId = reader.GetGuid(IoDocumentIdKey);
      }

      string gltfVersion = null;
      if (reader.ItemExists(IoGltfVersionKey))
      {
        gltfVersion = reader.GetString(IoGltfVersionKey);
      }
      DocumentPayloadGltfVersionEnum gltfVersionEnum = DocumentPayloadGltfVersionEnum.Gltf2;
      if (gltfVersion != null && Enum.TryParse(gltfVersion, true, out DocumentPayloadGltfVersionEnum gltfVersionEnum2))
      {
        gltfVersionEnum = gltfVersionEnum2;
      }

      Version versionCreated = new Version(0, 0, 0, 0);
      if (reader.ItemExists(IoVersionCreatedKey))
      {
        versionCreated = new Version(reader.GetString(IoVersionCreatedKey));
      }

      Version versionSaved = new Version(0, 0, 0, 0);
      if (reader.ItemExists(IoVersionSavedKey))
      {
        versionSaved = new Version(reader.GetString(IoVersionSavedKey));
      }

      string rhinoVersion = null;
      if (reader.ItemExists(IoRhinoVersionKey))
      {
        rhinoVersion = reader.GetString(IoRhinoVersionKey);
      }

      string grasshopperVersion = null;
      if (reader.ItemExists(IoGrasshopperVersionKey))
      {
        grasshopperVersion = reader.GetString(IoGrasshopperVersionKey);
      }

      double absTol = -1;
      if (reader.ItemExists(IoAbsoluteToleranceKey))
      {
        absTol = reader.GetDouble(IoAbsoluteToleranceKey);
      }

      double relTol = -1;
      if (reader.ItemExists(IoRelativeToleranceKey))
      {
        relTol = reader.GetDouble(IoRelativeToleranceKey);
      }

      double angleTol = -1;
      if (reader.ItemExists(IoAngleToleranceKey))
      {
        angleTol = reader.GetDouble(IoAngleToleranceKey);
      }

      int unitSystem = -1;
      if (reader.ItemExists(IoUnitSystemKey))
      {
        unitSystem = reader.GetInt32(IoUnitSystemKey);
      }

      int distanceDisplayPrecision = 0;
      if (reader.ItemExists(IoDistanceDisplayPrecision))
      {
        distanceDisplayPrecision = reader.GetInt32(IoDistanceDisplayPrecision);
      }

      ModelToleranceSettings toleranceSettings = new ModelToleranceSettings(absTol, relTol, angleTol, unitSystem, distanceDisplayPrecision);

      List<Guid> platformModelIds = new List<Guid>();
      if (reader.ItemExists(IoPlatformModelIdsKey))
      {
        string platformModelIdsString = reader.GetString(IoPlatformModelIdsKey);
        if (!string.IsNullOrEmpty(platformModelIdsString))
        {
          // Same comma parsing as the settings path: empty or unparseable segments are dropped.
          platformModelIds = platformModelIdsString.Split(',').Select(g => Guid.TryParse(g, out Guid guid) ? guid : Guid.Empty).Where(g => g != Guid.Empty).ToList();
        }
      }

      List<Guid> pendingModelIds = new List<Guid>();
      if (reader.ItemExists(IoPendingModelIdsKey))
      {
        string pendingModelIdsString = reader.GetString(IoPendingModelIdsKey);
        if (!string.IsNullOrEmpty(pendingModelIdsString))
        {
          pendingModelIds = pendingModelIdsString.Split(',').Select(g => Guid.TryParse(g, out Guid guid) ? guid : Guid.Empty).Where(g => g != Guid.Empty).ToList();
        }
      }

      Value = new DocumentPayload(
        documentName,
        appName,
        appDescription,
        new List<ISdParameterRepresentation>(),
        new List<ISdParameterRepresentation>(),
        toleranceSettings,
        gltfVersionEnum,
        versionCreated,
        versionSaved,
        rhinoVersion,
        grasshopperVersion,
        documentId,
        platformModelIds,
        pendingModelIds
      );

      return base.Read(reader);
    }

    /// <summary>
    /// Requires a non-null Value, since Clone is called on it directly; the new goo wraps whatever
    /// Clone returns.
    /// </summary>
    public override IGH_Goo Duplicate()
    {
      return new DocumentPayloadGoo(Value.Clone());
    }

    public override string ToString()
    {
      return TypeDescription;
    }

    /// <summary>
    /// Starts with an empty DocumentPayload, so Value is non-null before any Read or Duplicate.
    /// </summary>
    public DocumentPayloadGoo()
    {
      Value = new DocumentPayload();
    }

    /// <summary>
    /// Stores the given payload as it is; if it is null, both Write overloads skip the payload
    /// fields.
    /// </summary>
    public DocumentPayloadGoo(IDocumentPayload db)
    {
      Value = db;
    }
  }
}

using System;
using ElviDex.Common.Attributes;
using ElviDex.Public.Model;

namespace ElviDex.Public.Pipeline
{
  /// <summary>
  ///   What a get or bake operation works on: the type and structure of the data, the parameter or chunk it
  ///   belongs to, and which object attributes are taken over.
  /// </summary>
  public interface IPlatformPipelineDataContext
  {
    Type Type { get; }
    ParamTypeCodes ParameterType { get; }
    ParamDataStructure Structure { get; }
    IAttributeInclusionSettings AttributeInclusion { get; }

    /// <summary>
    ///   Name of the parameter or chunk.
    /// </summary>
    string Name { get; }

    /// <summary>
    ///   Id of the parameter or chunk.
    /// </summary>
    Guid Id { get; }

    /// <summary>
    ///   Sets the type, unless one is set already.
    /// </summary>
    void SetTypeIfNull(Type type);

    /// <summary>
    ///   A setting of the context, or null if it is not set.
    /// </summary>
    string GetSetting(PlatformPipelineDataContextSettingName name);
  }
}

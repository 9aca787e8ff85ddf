/*
 * Describes the data a pipeline handles: its structure, parameter type, name, id, attribute
 * inclusion and .NET type, plus a dictionary of named string settings.
 */
using System;
using System.Collections.Generic;
using ElviDex.Common.Attributes;
using ElviDex.Public.Model;

namespace ElviDex.Public.Pipeline
{
    internal class PlatformPipelineDataContext : IPlatformPipelineDataContext
    {
        public PlatformPipelineDataContext(ParamDataStructure structure, IAttributeInclusionSettings attributeInclusion, string name, Guid id, ParamTypeCodes parameterType, Type type)
        {
            Structure = structure;
            AttributeInclusion = attributeInclusion;
            Name = name;
            Id = id;
            ParameterType = parameterType;
            Type = type;
        }

        /// <summary>
        /// Only SetTypeIfNull changes the type after construction, and only when none was given, so
        /// a type once set is never replaced.
        /// </summary>
        public Type Type { get; private set; }
        public ParamTypeCodes ParameterType { get; }
        public ParamDataStructure Structure { get; }
        public IAttributeInclusionSettings AttributeInclusion { get; }
        public string Name { get; }
        public Guid Id { get; }
        public IDictionary<PlatformPipelineDataContextSettingName, string> Settings { get; } = new Dictionary<PlatformPipelineDataContextSettingName, string>();

        public void SetTypeIfNull(Type type)
        {
            if (Type == null)
                Type = type;
        }

        public string GetSetting(PlatformPipelineDataContextSettingName name)
        {
            // A missing setting and one stored as null both come back as null.
            return Settings.TryGetValue(name, out var value) ? value : null;
        }
    }
}

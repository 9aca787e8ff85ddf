/*
 * Builds a table of converters keyed by a (source type, target type) pair. Each converter takes a
 * boxed enum value and returns the boxed target value. Parameter type codes go through the
 * injected parameter utility, and the other two pairs go through the enum mapper's name-based
 * mapping. The lambdas capture the two injected services, so those services are used when a
 * converter runs, not when the table is built.
 */
using System;
using System.Collections.Generic;
using ElviDex.Common.Mapper;
using ElviDex.Public.Model;
using ElviDex.Public.Pipeline;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.Stargate.Dto.Commands;

namespace ElviDex.Public.Mappings
{
    /// <summary>
    /// Holds static mapping configurations used by this assembly.
    /// </summary>
    public class SdMapperConfigurationParameterEnums : ISdMapperConfiguration
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public SdMapperConfigurationParameterEnums(ISdParamUtils sdParamUtils, ISdEnumMapper enumMapper)
        {
            SdParamUtils = sdParamUtils;
            EnumMapper = enumMapper;
        }

        private ISdParamUtils SdParamUtils { get; set; }

        private ISdEnumMapper EnumMapper { get; set; }

        public Dictionary<Tuple<Type, Type>, Func<object, object>> GetMappers()
        {
            // A new dictionary is built on each call. Each lambda casts its object argument to the
            // key's source enum type, so a boxed value of any other type throws
            // InvalidCastException when that converter runs. For the two name-based entries, the
            // last delegate argument yields ParamDataStructure.Empty or GetDataResultEnum.Unknown
            // respectively.
            return new Dictionary<Tuple<Type, Type>, Func<object, object>>
            {
                {
                    new Tuple<Type, Type>(typeof(ParameterTypeEnum), typeof(ParamTypeCodes ) ),
                    v => SdParamUtils.ConvertType( (ParameterTypeEnum)v )
                },
                {
                    new Tuple<Type, Type>(typeof(ParameterStructureEnum), typeof(ParamDataStructure)),
                    v => EnumMapper.MapEnumByName<ParameterStructureEnum, ParamDataStructure>(
                        (ParameterStructureEnum)v
                        , false
                        , s=>s
                        , e=>ParamDataStructure.Empty )
                }, 
                {
                    new Tuple<Type, Type>(typeof( PlatformPipelineGetResultEnum ), typeof( GetDataResultEnum ) )
                    , v => EnumMapper.MapEnumByName<PlatformPipelineGetResultEnum, GetDataResultEnum>(
                        (PlatformPipelineGetResultEnum)v
                        , false
                        , s=>s
                        , e=>GetDataResultEnum.Unknown )
                }
            };
        }
    }
}

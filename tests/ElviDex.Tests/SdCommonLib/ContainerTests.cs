/*
 * Checks the container's resolution rules: named arguments given as an anonymous object or as
 * name-value pairs, implementations found under derived service types, configurations applied at
 * start-up, and a preferred implementation chosen among several. Most tests use the shared
 * container from SdtfTests; the preference test builds its own.
 */
using ElviDex.Common.Container;
using ElviDex.Public.Model.ParameterValueParsing;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.PrimitiveConverter;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Tests.SdPublicLib;
using Xunit;

namespace ElviDex.Tests.SdCommonLib
{
    public class ContainerTests
    {
        [Fact]
        public void ArgumentsAsAnonymousObjectOrNamePairs()
        {
            // The anonymous object's property names act as argument names, so value reaches the
            // result's Value.
            var fromObject = SdtfTests.Container.Resolve<IParameterSdtfParseResult>(new { value = "2" });
            Assert.Equal("2", fromObject.Value);

            var fromPairs = SdtfTests.Container.Resolve<IParameterSdtfParseResult>(new[]
            {
                new KeyValuePair<string, object>("assetIdOrUrl", "s/ns/id"),
                new KeyValuePair<string, object>("chunkId", "c"),
                new KeyValuePair<string, object>("chunkName", "n"),
            });
            Assert.Equal("s/ns/id", fromPairs.AssetIdOrUrl);
            Assert.Equal("n", fromPairs.ChunkName);
        }

        [Fact]
        public void ImplementationsRegisteredUnderADerivedServiceOnly()
        {
            var container = SdtfTests.Container;
            // Nothing is registered directly under the base reader service, so ResolveAll finds
            // none. ResolveAllImplementationsOf also looks under services derived from it, and
            // finds as many as are registered as ISdDtfDataItemReader.
            Assert.Empty(container.ResolveAll<ISdDtfComponentReaderBase<ISdDtfDataItem>>());
            var readers = container.ResolveAllImplementationsOf<ISdDtfComponentReaderBase<ISdDtfDataItem>>().ToList();
            Assert.Equal(container.ResolveAll<ISdDtfDataItemReader>().Count(), readers.Count);
            Assert.Contains(readers, r => r is IMaterialSdDtfDataItemReader);
        }

        [Fact]
        public void StartUpAppliesTheConfigurationsOfTheLoadedAssemblies()
        {
            // TalvoNor's IocConfigurationTalvoNor prefers the JSON-file SDK environment off Windows
            var environment = SdtfTests.Container.Resolve<ElviDex.SDK.Util.ISdkEnvironment>();
            Assert.IsType<ElviDex.SDK.Util.SdkEnvironmentJsonConfigSingleton>(environment);
        }

        [Fact]
        public void PreferredImplementationWins()
        {
            // A fresh container, so the preferences set below do not reach the shared one that
            // other tests use.
            var container = Initializer.InitializeContainer(typeof(ContainerTests).Assembly, new[] { "SdCommonLib", "SdPublicLib" });
            Assert.True(container.ResolveAll<IPrimitiveConverter>().Count() > 1);

            container.SetPreferredImplementation(typeof(IPrimitiveConverter), typeof(SdTfPathPrimitiveConverter));
            Assert.IsType<SdTfPathPrimitiveConverter>(container.Resolve<IPrimitiveConverter>());
            // A second call replaces the first preference, so the latest one wins.
            container.SetPreferredImplementation(typeof(IPrimitiveConverter), typeof(SdTfComplexPrimitiveConverter));
            Assert.IsType<SdTfComplexPrimitiveConverter>(container.Resolve<IPrimitiveConverter>());
        }
    }
}

/*
 * Checks the parameter string parser and the stored asset pool, both resolved from the shared
 * container. Parse turns a JSON object holding an asset or a value into a result, and anything
 * else into an empty one. The pool downloads an sdTF asset once through the given downloader,
 * names the file after the id's GUID, and reuses it on later calls. CountingDownloader counts its
 * calls and writes what it was asked for, so the tests can see which call produced the file.
 */
using ElviDex.Public.Logging;
using ElviDex.Public.Model.ParameterValueParsing;
using ElviDex.Public.Pool;
using Xunit;

namespace ElviDex.Tests.SdPublicLib
{
    public class ParameterAndPoolTests
    {
        private const string AssetId = "s/ns/3f2504e0-4f89-11d3-9a0c-0305e82c3301";

        private static IParameterSdtfParseResult Parse(string value)
        {
            return SdtfTests.Container.Resolve<IParameterSdtfArgumentParser>().Parse(value);
        }

        /// <summary>
        /// Writes a file for each call and counts the calls.
        /// </summary>
        private class CountingDownloader : IAssetDownloader
        {
            public int Calls;
            public bool Succeed = true;

            /// <summary>
            /// The file is written even when Succeed is false, so a test can check that the pool
            /// removes what a failed download left.
            /// </summary>
            public Task<bool> DownloadAsync(string assetIdOrUrl, string modelId, string filepath, ILogMessage parent = default)
            {
                Calls++;
                File.WriteAllText(filepath, assetIdOrUrl + "@" + modelId);
                return Task.FromResult(Succeed);
            }
        }

        private static IStoredAssetPoolPublic CreatePool()
        {
            var pool = SdtfTests.Container.Resolve<IStoredAssetPoolPublic>();
            // A new folder for each pool, so files cached by other tests never satisfy a lookup.
            Assert.True(pool.InitPoolDirectory(Path.Combine(Path.GetTempPath(), "elvidex_pool_" + Guid.NewGuid())));
            return pool;
        }

        [Fact]
        public async Task ParameterStringsAndAssetPool()
        {
            var asset = Parse("{\"asset\":{\"id\":\"" + AssetId + "\",\"chunk\":{\"name\":\"X\"}}}");
            Assert.True(asset.HasAssetIdOrUrl);
            Assert.Equal(AssetId, asset.AssetIdOrUrl);
            Assert.Equal("X", asset.ChunkName);
            // Only the chunk name was given, so the chunk id stays null.
            Assert.Null(asset.ChunkId);
            Assert.False(asset.HasValue);

            var value = Parse("{\"value\":\"1.5\"}");
            Assert.Equal("1.5", value.Value);
            Assert.False(value.HasAssetIdOrUrl);

            // a plain value is neither an asset nor a JSON value: the result is empty
            Assert.True(Parse("1.5").IsEmpty);

            var pool = CreatePool();
            var downloader = new CountingDownloader();
            var first = await pool.GetOrAddSdtfAsset(asset.AssetIdOrUrl, "model", downloader);
            var second = await pool.GetOrAddSdtfAsset(asset.AssetIdOrUrl, "model", downloader);
            // The second call finds the cached file and does not download again.
            Assert.Equal(1, downloader.Calls);
            Assert.Equal(first, second);
            // The file is named after the GUID at the end of the asset id, with .sdtf added.
            Assert.Equal(Path.Combine(pool.PoolDirectory, "3f2504e0-4f89-11d3-9a0c-0305e82c3301.sdtf"), first);
            Assert.Equal(AssetId + "@model", File.ReadAllText(first));
        }

        [Theory]
        [InlineData(AssetId, true)]
        [InlineData("3f2504e0-4f89-11d3-9a0c-0305e82c3301", true)]
        [InlineData("https://host/any/path", true)]
        [InlineData("http://host/3f2504e0-4f89-11d3-9a0c-0305e82c3301", false)]
        [InlineData("x/ns/3f2504e0-4f89-11d3-9a0c-0305e82c3301", false)]
        [InlineData("s/n s/3f2504e0-4f89-11d3-9a0c-0305e82c3301", false)]
        [InlineData("s/my ns/3f2504e0-4f89-11d3-9a0c-0305e82c3301/3f2504e0-4f89-11d3-9a0c-0305e82c3302", false)]
        [InlineData("s/ns/not-a-guid", false)]
        [InlineData("a/b/c/d/3f2504e0-4f89-11d3-9a0c-0305e82c3301", false)]
        public void AssetPathRules(string id, bool isAsset)
        {
            // The bare string and the id inside a JSON asset follow the same rules. Accepted are
            // an s/namespace/GUID id with no space in the namespace, a bare GUID, or an https URL.
            // Refused are http, any other prefix, extra segments and a last part that is not a
            // GUID.
            Assert.Equal(isAsset, Parse(id).HasAssetIdOrUrl);
            Assert.Equal(isAsset, Parse("{\"asset\":{\"id\":\"" + id + "\"}}").HasAssetIdOrUrl);
        }

        [Fact]
        public void EmptyOrMalformedParameterStringsGiveEmptyResults()
        {
            Assert.True(Parse(null).IsEmpty);
            Assert.True(Parse("{\"value\":\"\"}").IsEmpty);
            // An asset given as a string rather than as an object is not read as an asset.
            Assert.True(Parse("{\"asset\":\"" + AssetId + "\"}").IsEmpty);
            Assert.True(Parse("{not json").IsEmpty);
        }

        [Fact]
        public async Task PoolKeepsNoFileOfAFailedDownloadAndNeedsADownloader()
        {
            var pool = CreatePool();
            var downloader = new CountingDownloader { Succeed = false };

            Assert.Null(await pool.GetOrAddSdtfAsset(AssetId, "model", downloader));
            // The downloader wrote a file, but the failed download leaves none in the pool.
            Assert.Empty(Directory.GetFiles(pool.PoolDirectory));
            Assert.Null(await pool.GetOrAddSdtfAsset(AssetId, "model"));
            // With no downloader the pool returns null, and the unchanged count shows the earlier
            // downloader was not reused.
            Assert.Equal(1, downloader.Calls);
        }
    }
}

/*
 * Checks SDK pieces that work without any backend. It compiles query filters and sorters into
 * their wire keys and values, and accepts or rejects BAKE_DATA command payloads against their
 * schema.
 */
using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.Stargate.Validators;
using Xunit;

namespace ElviDex.Tests.TalvoNor
{
    public class SdkWithoutServerTests
    {
        [Fact]
        public void ModelQueryBodyCompilesFiltersAndSortersToTheWireNames()
        {
            var body = new QueryBody<ModelQueryEmbeddableFields, ModelQuery> { Limit = 5, StrictLimit = false };
            body.AddFilter(q => q.Property<ModelQuery, string>(x => x.Title).Like("box")
                .Or().Property<ModelQuery, string>(x => x.Slug).Like("box"));
            body.AddFilter(q => q.Property<ModelQuery, string>(x => x.UserId).EqualTo("u-1"));
            body.AddSorter(SorterType.Created_At, SortOrder.Desc);

            var filters = body.Filters.Select(f => f.Compile()).ToList();

            // Or joins the two Like filters into a single key separated by "|", with "[%]" marking
            // Like. The values keep the same order as the properties.
            Assert.Equal("title[%]|slug[%]", filters[0].Key);
            Assert.Equal(new object[] { "box", "box" }, (IEnumerable<object>)filters[0].Value);
            // EqualTo compiles to "[=]", and the UserId property becomes the wire name user_id.
            Assert.Equal("user_id[=]", filters[1].Key);
            Assert.Equal("u-1", filters[1].Value);
            Assert.Equal("created_at", body.Sorters[0].Property);
            Assert.Equal("desc", body.Sorters[0].Order);
        }

        [Fact]
        public void BakeDataCommandPayloadIsAcceptedOrRejectedByItsSchema()
        {
            var valid = JObject.Parse("{ model: { id: 'm-1' }, output: { id: 'o-1', chunk: { name: 'mesh' } }, parameters: { p1: '5' } }");
            var numberParameter = JObject.Parse("{ model: { id: 'm-1' }, output: { id: 'o-1' }, parameters: { p1: 5 } }");
            var noOutput = JObject.Parse("{ model: { id: 'm-1' }, parameters: {} }");

            Assert.True(BakeDataCommandPayloadValidator.IsCommandDto(valid));
            // Rejected because the parameter value 5 is a number, while the valid payload gives
            // the parameter as the string '5'.
            Assert.False(BakeDataCommandPayloadValidator.IsCommandDto(numberParameter));
            // Rejected because the output object is missing.
            Assert.False(BakeDataCommandPayloadValidator.IsCommandDto(noOutput));
        }
    }
}

/*
 * Walks the platform client of a signed-in SDK through models, saved states, secrets, bookmarks,
 * tags and the user, against the local backend. A new Guid in the title keeps the model, the
 * secret key and the query by title unique on the shared backend. Every later step depends on the
 * id of the model created first.
 */
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using Xunit;

namespace ElviDex.Tests.TalvoNor
{
    [Collection("Backend")]
    public class PlatformTests
    {
        private readonly BackendFixture backend;

        public PlatformTests(BackendFixture backend) => this.backend = backend;

        [Fact]
        public async Task ModelsSavedStatesSecretsBookmarksTagsAndUser()
        {
            var sdk = await backend.SignedIn();
            var platform = sdk.PlatformClient;
            var title = "S2 " + Guid.NewGuid();

            var created = (await platform.ModelApi.Create(new ModelCreateDto { Title = title, Filename = "s2.gh", Tags = new List<string> { "s2-tag" } })).Data;
            Assert.Equal(created.Id, (await platform.ModelApi.Get(created.Id)).Data.Id);
            // Get accepts either the model's id or its slug and returns the same model.
            Assert.Equal(created.Id, (await platform.ModelApi.Get(created.Slug)).Data.Id);
            Assert.Equal(created.Id, (await platform.ModelApi.QueryByTitle(title, true, true)).Id);
            Assert.Equal("patched", (await platform.ModelApi.Patch(created.Id, new ModelPatchDto { Description = "patched" })).Data.Description);

            var state = (await platform.SavedStateApi.Create(new SavedStateCreateDto { Name = "s2 state", ModelId = created.Id, Parameters = new Dictionary<string, string> { ["p"] = "1" } })).Data;
            Assert.Equal("s2 renamed", (await platform.SavedStateApi.Patch(state.Id, new SavedStatePatchDto { Name = "s2 renamed" })).Data.Name);
            // The filter on the new model's id returns only the state created just above.
            var states = (await platform.SavedStateApi.Query(filters: new[] { Queriable<SavedStateQuery>.Start.Property(s => s.ModelId).EqualTo(created.Id) })).Data.Result;
            Assert.Equal(state.Id, states.Single().Id);
            Assert.Equal("1", states.Single().Parameters["p"]);

            await platform.UserSecretsApi.Create(new SecretDto { Key = "s2-" + title, Value = "v" });
            // Other secrets may exist for the user, so the test only requires that this key and
            // value pair is among the first 100.
            Assert.Contains((await platform.UserSecretsApi.Query(100, true)).Data.Result, s => s.Key == "s2-" + title && s.Value == "v");
            Assert.NotNull((await platform.OrganizationSecretsApi.Query(10, true)).Data.Result);

            Assert.True(await platform.BookmarkApi.CreateBookmarkForModel(created.Id));
            Assert.True((await platform.ModelApi.Get(created.Id)).Data.Bookmark.Bookmarked);

            // Single requires the name filter to match exactly one tag, the one created with the
            // model.
            var tags = (await platform.TagApi.Query(filters: new[] { Queriable<TagQuery>.Start.Property(t => t.Name).EqualTo("s2-tag") })).Data.Result;
            Assert.Equal("s2-tag", tags.Single().Name);

            var user = (await platform.UserApi.Get<UserDto>(sdk.AuthenticationClient.GetUserId(), true, UserGetEmbeddableFields.Organization)).Data;
            Assert.Equal(BackendFixture.User, user.Email);
            // The user's backend system reports the local backend's base URL as its model view
            // URL.
            Assert.Equal(backend.BaseUrl, user.BackendSystem.ModelViewUrl);
        }
    }
}

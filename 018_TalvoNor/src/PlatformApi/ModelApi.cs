/*
 * Wraps the models resource: title search, ticket decryption, creation, patching, restoring and
 * slug swaps. Title searches combine a ModelQuery filter, a newest-first sorter and a one-result
 * limit in a QueryBody for the base Query method. The other methods wrap a DTO in
 * HttpTransmittableJson and send it through the platform client to paths built by
 * MakeResourcePath. Owned searches take the user id from the authentication client's latest
 * successful response.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
    internal class ModelApi
        : BaseResourceApi<
                ModelPublicDto,
                ModelGetEmbeddableFields,
                ModelQueryEmbeddableFields,
                ModelQuery,
                ModelCreateDto,
                ModelPatchDto
            >,
            IModelApi
    {
        public ModelApi(PlatformHttpClient client)
            : base(client) { }

        protected override string ResourcePrefix()
        {
            return "models";
        }

        public async Task<ModelPublicDto> QueryByTitle(
            string title,
            bool exact,
            bool owned,
            IEnumerable<ModelQueryEmbeddableFields> fields
        )
        {
            return await QueryByTitle<ModelPublicDto>(title, exact, owned, fields);
        }

        public async Task<Tresponse> QueryByTitle<Tresponse>(
            string title,
            bool exact,
            bool owned,
            IEnumerable<ModelQueryEmbeddableFields> fields
        )
            where Tresponse : ModelPublicDto
        {
            var f = exact
                ? ModelQuery.Start.Property(m => m.Title).EqualTo(title)
                : ModelQuery.Start.Property(m => m.Title).Like(title);

            if (owned)
            {
                // The user id is derived from the access token of the latest successful
                // authentication, so this branch needs such a response to exist.
                var uid = Client.AuthenticationClient.GetUserId(Client.AuthenticationClient.LatestSuccessResponse.AccessToken);
                f = f.And().Property(m => m.UserId).EqualTo(uid);
            }

            // Models with a DeletedAt value are always filtered out, so a deleted model is never
            // found here, even one that Undelete could restore.
            f = f.And().Property(m => m.DeletedAt).IsNull();

            // Only null is replaced with User and Backend_System; an empty list is sent as it is.
            fields ??= new List<ModelQueryEmbeddableFields>
            {
                ModelQueryEmbeddableFields.User,
                ModelQueryEmbeddableFields.Backend_System,
            };

            var sorter = new Sorter(SorterType.Created_At, SortOrder.Desc);

            // Newest-first sorting with Limit 1 yields the most recently created match: for two
            // models titled Bridge created at 100 and 200, the one created at 200 is returned.
            var body = new QueryBody<ModelQueryEmbeddableFields, ModelQuery>
            {
                Limit = 1,
                StrictLimit = true,
                Filters = { f },
                Sorters = { sorter },
                EmbeddableFields = fields.ToList(),
            };
            var response = await Query<Tresponse>(body);
            // Yields null when the response, its data or its result is null, or when nothing
            // matched.
            return response?.Data?.Result?.FirstOrDefault();
        }

        /// <summary>
        /// Sends the ticket to the decrypt_ticket path under models and returns the Data part of
        /// the response.
        /// </summary>
        public async Task<DecryptTicketResultDto> DecryptTicket(string ticket)
        {
            var r = new HttpTransmittableJson<ModelDecryptTicketRequestDto>(
                new ModelDecryptTicketRequestDto
                {
                    Ticket = ticket,
                }
            );
            var d = await Client.GenericPlatformCreateRequest<
                DecryptTicketResultDto,
                ModelDecryptTicketRequestDto
            >(MakeResourcePath("decrypt_ticket"), r);
            return d.Data;
        }

        public Task<CreateResponseDto<ModelDto>> Create(ModelCreateDto data)
        {
            return base.Create<ModelDto, ModelCreateDto>(data);
        }

        public Task<PatchResponseDto<ModelDto>> Patch(string model_id, ModelPatchDto data)
        {
            return Patch<ModelDto, ModelPatchDto>(model_id, data);
        }

        public Task<PatchResponseDto<ModelDto>> Patch(string modelId)
        {
            return Client.EmptyPlatformPatchRequest<ModelDto>(MakeResourcePath(modelId));
        }

        public virtual Task<PatchResponseDto<ModelAdminDto>> Undelete(string id)
        {
            // Restores a model by patching it with an empty UndeletePatchDto serialised with
            // KeepNullSettings instead of the default settings the other bodies here use; the
            // response is typed as ModelAdminDto.
            return Client.GenericPlatformPatchRequest<
                ModelAdminDto,
                Client.Resources.Interfaces.Generic.UndeletePatchDto
            >(
                MakeResourcePath(id),
                new HttpTransmittableJson<Client.Resources.Interfaces.Generic.UndeletePatchDto>(
                    new Client.Resources.Interfaces.Generic.UndeletePatchDto(),
                    HttpTransmittableJson<Client.Resources.Interfaces.Generic.UndeletePatchDto>.KeepNullSettings
                )
            );
        }

        public Task<CreateResponseDto<ModelSlugSwapResponseDto>> SwapSlug(string modelId, string otherModelId,
            string otherSlug)
        {
            // Posts to swap_slug below the model's own path, naming the other model and its slug;
            // this uses a plain post request, not the create request used elsewhere in this class.
            return Client.GenericPlatformPostRequest<ModelSlugSwapResponseDto, ModelSlugSwapDto>(
                $"{MakeResourcePath(modelId)}/swap_slug",
                new HttpTransmittableJson<ModelSlugSwapDto>(
                    new ModelSlugSwapDto()
                    {
                        Other = otherModelId,
                        OtherSlug = otherSlug
                    }
                )
            );
        }
    }
}

using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Request;
using ElviDex.SDK.PlatformBackend.DTO.Response;

namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// The API for API clients (apiclients)
/// </summary>
public interface IApiClientApi :
  IGetAction<ApiClientDto, ApiClientGetEmbeddableFields>,
  IQueryAction<ApiClientDto, ApiClientQueryEmbeddableFields, ApiClientQuery>,
  ICreateAction<ApiClientDto, ApiClientCreateDto>,
  IPatchAction<ApiClientDto, ApiClientPatchDto>,
  IDeleteAction
{
}

/// <summary>
/// The API for access domains (domains)
/// </summary>
public interface IDomainApi :
  IGetAction<DomainDto, DomainGetEmbeddableFields>,
  IQueryAction<DomainDto, DomainQueryEmbeddableFields, DomainQuery>,
  ICreateAction<DomainDto, DomainCreateDto>,
  IPatchAction<DomainDto, DomainPatchDto>,
  IDeleteAction
{
}

/// <summary>
/// The API for images (images)
/// </summary>
public interface IImageApi :
  IGetAction<ImageDto, ImageGetEmbeddableFields>,
  IQueryAction<ImageDto, ImageQueryEmbeddableFields, ImageQuery>,
  ICreateAction<ImageDto, ImageCreateDto>,
  IDeleteAction
{
}

/// <summary>
/// The API for job logs (joblogs)
/// </summary>
public interface IJobLogApi :
  IGetAction<JobLogDto, JobLogEmbeddableFields>,
  IQueryAction<JobLogDto, JobLogEmbeddableFields, JobLogQuery>
{
}

/// <summary>
/// The API for OpenID providers (openid_providers)
/// </summary>
public interface IOpenIdProviderApi :
  IGetAction<OpenIdProviderDto, OpenIdProviderGetEmbeddableFields>,
  IQueryAction<OpenIdProviderDto, OpenIdProviderQueryEmbeddableFields, OpenIdProviderQuery>,
  ICreateAction<OpenIdProviderDto, OpenIdProviderCreateDto>,
  IPatchAction<OpenIdProviderDto, OpenIdProviderPatchDto>,
  IDeleteAction
{
}

/// <summary>
/// The API for saved states (saved_states)
/// </summary>
public interface ISavedStateApi :
  IGetAction<SavedStateDto, SavedStateGetEmbeddableFields>,
  IQueryAction<SavedStateDto, SavedStateQueryEmbeddableFields, SavedStateQuery>,
  ICreateAction<SavedStateDto, SavedStateCreateDto>,
  IPatchAction<SavedStateDto, SavedStatePatchDto>,
  IDeleteAction
{
}

/// <summary>
/// The API for tags (tags)
/// </summary>
public interface ITagApi :
  IGetAction<TagDto, TagGetEmbeddableFields>,
  IQueryAction<TagDto, TagQueryEmbeddableFields, TagQuery>,
  IPatchAction<TagDto, TagPatchDto>,
  IDeleteAction
{
}

/// <summary>
/// The API for the secrets of the signed-in user (user_secrets)
/// </summary>
public interface IUserSecretsApi :
  IGetAction<SecretDto, UserSecretsGetEmbeddableFields>,
  IQueryAction<SecretDto, UserSecretsQueryEmbeddableFields, UserSecretsQuery>,
  ICreateAction<SecretDto, SecretDto>,
  IPatchAction<SecretDto, SecretsPatchDto>,
  IDeleteAction
{
}

/// <summary>
/// The API for the secrets of organizations (organization_secrets)
/// </summary>
public interface IOrganizationSecretsApi :
  IGetAction<SecretDto, OrganizationSecretsGetEmbeddableFields>,
  IQueryAction<SecretDto, OrganizationSecretsQueryEmbeddableFields, OrganizationSecretsQuery>,
  ICreateAction<SecretDto, SecretDto>,
  IPatchAction<SecretDto, SecretsPatchDto>,
  IDeleteAction
{
}

/// <summary>
/// The API for the credit metrics of users (user_credit_metrics)
/// </summary>
public interface IUserCreditMetricsApi :
  IGetAction<AnalyticsCreditMetricsUserDto, UserCreditMetricsGetEmbeddableFields>,
  IQueryAction<AnalyticsCreditMetricsUserDto, UserCreditMetricsQueryEmbeddableFields, UserCreditMetricsQuery>
{
}

/// <summary>
/// The API for the credit metrics of organizations (organization_credit_metrics)
/// </summary>
public interface IOrganizationCreditMetricsApi :
  IGetAction<AnalyticsCreditMetricsOrganizationDto, OrganizationCreditMetricsGetEmbeddableFields>,
  IQueryAction<AnalyticsCreditMetricsOrganizationDto, OrganizationCreditMetricsQueryEmbeddableFields, OrganizationCreditMetricsQuery>
{
}

/// <summary>
/// The API for the model session analytics of users (user_model_sessions)
/// </summary>
public interface IUserAnalyticsApi :
  IGetAction<UserModelSessionAnalyticsPerTimestampDto, UserAnalyticsGetEmbeddableFields>,
  IQueryAction<UserModelSessionAnalyticsPerTimestampDto, UserAnalyticsQueryEmbeddableFields, UserAnalyticsQuery>
{
}

/// <summary>
/// The API for the model session analytics of organizations
/// </summary>
public interface IOrganizationAnalyticsApi :
  IGetAction<OrganizationModelSessionAnalyticsPerTimestampDto, OrganizationAnalyticsGetEmbeddableFields>,
  IQueryAction<OrganizationModelSessionAnalyticsPerTimestampDto, OrganizationAnalyticsQueryEmbeddableFields, OrganizationAnalyticsQuery>
{
}

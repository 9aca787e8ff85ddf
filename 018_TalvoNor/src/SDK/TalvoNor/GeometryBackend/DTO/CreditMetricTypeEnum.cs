namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// What a credit metrics entry is counted for (derived from the entry's ids).
/// </summary>
public enum CreditMetricTypeEnum
{
	Unknown,
	System,
	ModelUser,
	ModelOrganization,
	User,
	Organization,
	Model,
}

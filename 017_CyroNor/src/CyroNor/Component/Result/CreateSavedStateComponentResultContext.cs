using ElviDex.SDK.PlatformBackend.DTO;
using System.Collections.Generic;

namespace CyroNor.Component.Result;

/// <summary>
/// What the Create Saved State component keeps between solutions: as the computation keeps it (the model, its inputs
/// by parameter id, the runtime messages), with the saved states created per iteration.
/// </summary>
public class CreateSavedStateComponentResultContext : ComputationComponentResultContext
{
    public Dictionary<int, SavedStateDto> CreatedSavedState { get; } = new Dictionary<int, SavedStateDto>();

    public bool RequiresInputRefresh => RequiresInputOutputRefresh;

    public new void ClearCache()
    {
        base.ClearCache();
        CreatedSavedState.Clear();
    }
}

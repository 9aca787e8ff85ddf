/*
 * Pairs a saved-state DTO with an active flag, both settable only inside this assembly.
 */
using CyroNor.Models;
using ElviDex.SDK.PlatformBackend.DTO;
namespace CyroNor.Component.TaskCapable;

public class ElviDexCreateSavedStateComponentTaskResult
{
    public SavedStateDto Result { get; internal set; }
    public bool Active { get; internal set; }
}

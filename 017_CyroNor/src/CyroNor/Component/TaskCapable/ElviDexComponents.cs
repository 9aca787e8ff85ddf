/*
 * Holds a computation result: output structures keyed by integer, plus an active flag.
 */
using Grasshopper.Kernel.Data;

namespace CyroNor.Component.TaskCapable
{
  public class ElviDexComputationComponentTaskResult
  { 
    public Dictionary<int, IGH_Structure> Result { get; internal set; }
    public bool Active { get; internal set; }
  }
}

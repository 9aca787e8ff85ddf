/*
 * Holds an operation's outcome: a success flag, severity-tagged Grasshopper messages and, in the
 * generic subclass, a typed payload.
 */
using Grasshopper.Kernel;
using System.Collections.Generic;

namespace CyroNor.Service.Interfaces;

public class Result
{
    public bool Success { get; set; }
    /// <summary>
    /// A list rather than a dictionary, so messages that share a level and their order are both
    /// kept.
    /// </summary>
    public List<KeyValuePair<GH_RuntimeMessageLevel, string>> Messages { get; set; } = new();

    public void AddMessage(GH_RuntimeMessageLevel level, string msg)
    {
        Messages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, msg));
    }
}


public class Result<T> : Result
{
    public T ResultData { get; set; }
}

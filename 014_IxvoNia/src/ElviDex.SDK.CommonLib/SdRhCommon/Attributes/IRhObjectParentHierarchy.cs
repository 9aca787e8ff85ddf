using Rhino.DocObjects;

namespace ElviDex.Common.Rhino.Attributes
{
    /// <summary>
    /// A Rhino object with the chain of block instances it sits in; attributes taken "from parent" are read from there.
    /// </summary>
    public interface IRhObjectParentHierarchy
    {
        RhinoObject Object { get; }
        IRhObjectParentHierarchy Parent { get; }
    }
}

/*
 * Maps primitive .NET types to and from sdTF type-hint names through one static table, and stores
 * a primitive value with its type hint and attributes. The JSON and value constructors resolve the
 * hint to a .NET type and throw ArgumentException if the name is not in the table. This sets Type
 * for every item built through those constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
  internal class SystemPrimitiveSdDtfDataItem : SdDtfDataItem, ISystemPrimitiveSdDtfDataItem
  {
    public SystemPrimitiveSdDtfDataItem() : base() { }
    public SystemPrimitiveSdDtfDataItem(ISdDtfDataItem other) : base(other) { }

    public SystemPrimitiveSdDtfDataItem(JObject content, ISdDtfDeserializationContext context) : base(content, context)
    {
      SetType(TypeHint);
    }

    public SystemPrimitiveSdDtfDataItem(object value, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes) : base()
    {
      Value = value;
      TypeHint = typeHint;
      Attributes = attributes;
      SetType(TypeHint);
      InitializePropertyId();
    }
    
    public override bool TryGetDotNetTypeForTypeHint(ISdDtfTypeHint typeHint, out Type type)
    {
      return SystemPrimitiveSdDtfDataItem.TryGetPrimitiveType(typeHint, out type);
    }
    
    // the type table is built once, before any use (sdTF is read in parallel tasks)
    static SystemPrimitiveSdDtfDataItem() => _ = DictTypeHintToDotNetType;
    /// <summary>
    /// Pairs of hint name and .NET type; two names can share one type.
    /// </summary>
    static HashSet<Tuple<string, Type>> _DictTypeHintToDotNetType { get; set; }
    /// <summary>
    /// The set is created on the first registration, so the getter's null check fills the table
    /// only once.
    /// </summary>
    static void RegisterType(string typeHint, Type type)
    {
      if (_DictTypeHintToDotNetType == null)
        _DictTypeHintToDotNetType = new HashSet<Tuple<string, Type>>();
      _DictTypeHintToDotNetType.Add(new Tuple<string, Type>(typeHint, type));
    }
    static HashSet<Tuple<string, Type>> DictTypeHintToDotNetType
    {
      get
      {
        // "uint8" and "byte" both map to byte, and "int8" and "sbyte" both map to sbyte, so either
        // name resolves to the same type.
        if (_DictTypeHintToDotNetType == null)
        {
          RegisterType("boolean", typeof(bool));
          RegisterType("char", typeof(char));
          RegisterType("guid", typeof(Guid));
          RegisterType("string", typeof(string));
          RegisterType("decimal", typeof(decimal));
          RegisterType("double", typeof(double));
          RegisterType("single", typeof(Single));
          RegisterType("int8", typeof(sbyte));
          RegisterType("uint8", typeof(byte));
          RegisterType("int16", typeof(Int16));
          RegisterType("uint16", typeof(UInt16));
          RegisterType("int32", typeof(Int32));
          RegisterType("uint32", typeof(UInt32));
          RegisterType("int64", typeof(Int64));
          RegisterType("uint64", typeof(ulong));
          RegisterType("byte", typeof(byte));
          RegisterType("sbyte", typeof(sbyte));
        }
        return _DictTypeHintToDotNetType;
      }
    }
    public static Type GetDotNetTypeForTypeHint(string typeHint)
    {
      // Linear scan of the set; an unknown name yields null.
      return DictTypeHintToDotNetType.Where(t=>t.Item1 == typeHint).Select(t=>t.Item2).FirstOrDefault();
    }
    public static string GetTypeHintForDotNetType(Type type)
    {
      // For byte or sbyte, two names match, and the one returned depends on the HashSet's
      // enumeration order.
      return DictTypeHintToDotNetType.Where(t => t.Item2 == type).Select(t => t.Item1).FirstOrDefault();
    }
    /// <summary>
    /// A null hint gives false and a null type. Otherwise the result is true only if the hint's
    /// Name is in the table; for example, "int32" gives Int32.
    /// </summary>
    public static bool TryGetPrimitiveType(ISdDtfTypeHint typeHint, out System.Type type)
    {
      if (typeHint == null)
      {
        type = null;
        return false;
      }
      string typeString = typeHint.Name;
      type = GetDotNetTypeForTypeHint(typeString);
      return type != null;
    }
    private void SetType(ISdDtfTypeHint typeHint)
    {
      if (TryGetDotNetTypeForTypeHint(typeHint, out var type))
      {
        this.Type = type;
        return;
      }
      throw new ArgumentException("No primitive type for type hint \"" + typeHint.Name + "\" could be found");
    }
    #region Public Interface
    public Type Type { get; private set; }
    /// <summary>
    /// The cast unboxes exactly, so T must match Type.
    /// </summary>
    public T GetValue<T>()
    {
      return (T)Value;
    }
    #endregion
  }
}

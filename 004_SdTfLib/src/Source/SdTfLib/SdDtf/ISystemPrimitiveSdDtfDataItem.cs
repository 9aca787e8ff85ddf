/*
 * A data item holding a .NET primitive value, with its type and a typed getter.
 */
using System;

namespace ElviDex.Public.SdDtf
{
  public interface ISystemPrimitiveSdDtfDataItem : ISdDtfDataItem
  {
    Type Type { get; }
    T GetValue<T>();
  }
}

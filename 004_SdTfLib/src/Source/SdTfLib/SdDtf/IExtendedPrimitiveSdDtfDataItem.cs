/*
 * A data item a primitive converter handles, with its .NET type and a typed getter.
 */
using System;

namespace ElviDex.Public.SdDtf
{
  public interface IExtendedPrimitiveSdDtfDataItem : ISdDtfDataItem
  {
    Type Type { get; }
    T GetValue<T>();
  }
}

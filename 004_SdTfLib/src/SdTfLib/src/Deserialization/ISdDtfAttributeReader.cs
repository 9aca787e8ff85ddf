/*
 * Reads sdTF attributes from JSON, using the data item readers it is given for their values.
 */
using System.Collections.Generic;

namespace ElviDex.Public.SdDtf.Reader
{
  public interface ISdDtfAttributeReader : ISdDtfComponentReaderBase<ISdDtfAttributes>
  {
    void SetDataItemReaders(IEnumerable<ISdDtfDataItemReader> dataItemReaders);
  }
}

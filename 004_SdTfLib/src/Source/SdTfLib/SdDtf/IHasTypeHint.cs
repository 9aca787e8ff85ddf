/*
 * Anything carrying an sdTF type hint, such as data items and nodes.
 */
namespace ElviDex.Public.SdDtf
{
  public interface IHasTypeHint
  {
    ISdDtfTypeHint TypeHint { get; }
  }
}

/*
 * Contract for values that can check themselves through a parameterless Validate call.
 */
namespace DalraDor
{
  public interface ISdJsonInputValue
  {
    void Validate();
  }
}

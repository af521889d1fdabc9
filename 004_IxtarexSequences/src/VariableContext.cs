/*
 * Five variable contexts, given explicit integer values from zero to four.
 */
namespace Ixtarex.Sequences
{
  public enum VariableContext
  {
    Extern = 0,
    Global = 1,
    Sequence = 2,
    Fiber = 3,
    Host = 4
  }
}

/*
 * Status codes with fixed values: zero means OK, one means an undefined symbol.
 */
namespace Ixtarex.Sequences
{
  public enum SymbolStatus
  {
    OK = 0,
    UndefinedSymbol = 1
  }
}

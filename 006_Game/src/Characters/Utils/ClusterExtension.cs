/*
 * Declares an empty internal static class in the utilities namespace.
 */
namespace Game.Characters.Utils
{
  internal static class ClusterExtension
  {
  }
}

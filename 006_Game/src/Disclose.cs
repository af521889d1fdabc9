using System;

namespace Game
{
    /// <summary>
    /// Reads the value a target path names (an enum member by its name).
    /// </summary>
    public static class Disclose
    {
        public static bool TryGetProp<T>(string path, out T value) where T : struct, Enum =>
            Enum.TryParse(path, out value);
    }
}

/*
 * Reads JSON from text or files with Newtonsoft.Json; file paths go through ResolvePath, which
 * tries the base directory and then the assembly's directory.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace PELDEBEX.Utils.Json
{
    /// <summary>
    /// JSON reading and writing (Newtonsoft.Json). Relative file paths are taken from the program's directory.
    /// </summary>
    public static class JsonUtils
    {
        public static T FromJson<T>(string json, JsonSerializerSettings settings = null)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                // Null, empty or whitespace-only text gives default(T): null for reference types
                // and zero values for value types, with no exception.
                return default(T);
            }

            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static T FromJsonFile<T>(string path, JsonSerializerSettings settings = null)
        {
            return FromJson<T>(File.ReadAllText(ResolvePath(path)), settings);
        }

        public static string ResolvePath(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (Path.IsPathRooted(path))
            {
                return path;
            }

            // Both separator kinds become the platform's, so config/app.json and config\app.json
            // resolve alike.
            string relative = path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
            string fromBase = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relative);
            if (File.Exists(fromBase))
            {
                return fromBase;
            }

            string fromAssembly = Path.Combine(Path.GetDirectoryName(typeof(JsonUtils).Assembly.Location) ?? string.Empty, relative);
            // When neither file exists, the base-directory path is returned, so the later read
            // fails naming that path.
            return File.Exists(fromAssembly) ? fromAssembly : fromBase;
        }
    }
}

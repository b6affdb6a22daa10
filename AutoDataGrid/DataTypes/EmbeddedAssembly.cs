/*
 * Reads a named manifest resource from the given assembly, or from the calling assembly when none
 * is given, and loads its bytes as an assembly in memory. After a successful load it keeps a copy
 * in the temp folder, named after the loaded module, and rewrites that copy only when its SHA-1
 * hash differs from the resource's. The return value reports only whether the in-memory load
 * worked.
 */
namespace DataTypes
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Embeded assembly helper class.
    /// </summary>
    public class EmbeddedAssembly
    {
        /// <summary>
        /// Loads the specified embedded resource.
        /// </summary>
        /// <param name="embeddedResource">The embedded resource.</param>
        /// <param name="currentAssembly">The current assembly.</param>
        /// <returns>true if successfull</returns>
        public static bool Load(String embeddedResource, System.Reflection.Assembly currentAssembly = null)
        {
            var success = false;
            byte[] loadedAssembly = null;
            Assembly cachedAssembly = null;

            if (currentAssembly == null)
            {
                // Fills the optional argument with the assembly whose code called Load.
                currentAssembly = Assembly.GetCallingAssembly();
            }

            using (var assemblyStream = currentAssembly.GetManifestResourceStream(embeddedResource))
            {
                if (assemblyStream == null)
                {
                    // A missing resource returns false before anything is loaded or written.
                    return success;
                }

                loadedAssembly = new byte[(int)assemblyStream.Length];
                assemblyStream.Read(loadedAssembly, 0, (int)assemblyStream.Length);

                try
                {
                    // A failed load is swallowed, so cachedAssembly stays null and the method
                    // returns false before any file work.
                    cachedAssembly = Assembly.Load(loadedAssembly);
                    success = true;
                }
                catch
                {
                }
            }

            if (cachedAssembly == null)
            {
                return success;
            }

            var needNewWrite = false;
            var filepath = string.Empty;
            // Check hash
            using (var sha1CryptoServiceProvider = new System.Security.Cryptography.SHA1CryptoServiceProvider())
            {
                var resourceHash = BitConverter.ToString(sha1CryptoServiceProvider.ComputeHash(loadedAssembly)).Replace("-", string.Empty);
                // The temp file name comes from the loaded module's scope name, so the copy keeps
                // the assembly's own file name.
                filepath = Path.GetTempPath() + cachedAssembly.ManifestModule.ScopeName;
                if (File.Exists(filepath))
                {
                    var storedAssembly = File.ReadAllBytes(filepath);
                    // Both hashes become dash-free hex strings, so "AB-CD" becomes "ABCD" before
                    // the compare.
                    var fileHash = BitConverter.ToString(sha1CryptoServiceProvider.ComputeHash(storedAssembly)).Replace("-", string.Empty);
                    // check if stored assembly have the same hash
                    needNewWrite = resourceHash != fileHash;
                }
                else
                {
                    needNewWrite = true;
                }
            }

            // if not then write
            if (needNewWrite)
            {
                // Runs only when the file is missing or its hash differs, so an identical copy is
                // left untouched.
                File.WriteAllBytes(filepath, loadedAssembly);
            }

            return success;
        }
    }
}

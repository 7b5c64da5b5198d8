/*
 * Extension methods that resolve and create paths relative to a directory. Subdirectories are
 * created only when missing. File paths get their parent folder created first. Relative paths are
 * made absolute against a base folder.
 */
using System.IO;
using System.Security.AccessControl;
using JetBrains.Annotations;

namespace SYDENOR.Code.Extension.BusinessHelper
{
    [PublicAPI]
    public static class DirectoryInfoEx
    {
        /// <summary>
        /// Returns the existing or newly created subdirectory. A rooted subdir is rejected before
        /// anything touches the disk, because combining it would throw away the base path.
        /// </summary>
        public static DirectoryInfo CreateSubdirectoryIfNotExist(this DirectoryInfo @this, string subdir, DirectorySecurity directorySecurity = null)
        {
            if ( Path.IsPathRooted(subdir) )
                throw new System.ArgumentException("Rooted subdirs are not allowed [yet]!", nameof(subdir));
        
            string testDir = Path.Combine(@this.FullName, subdir);
            // If the folder already exists, it is wrapped as it is and directorySecurity is not
            // applied to it.
            return !Directory.Exists(testDir) ? @this.CreateSubdirectory(subdir, directorySecurity) : new DirectoryInfo(testDir);
        }

        public static string GetOrCreateFilePath(this DirectoryInfo @this, string file, DirectorySecurity directorySecurity = null)
        {
            // Only the parent directory is created; the file itself is never created. The returned
            // path may name a file that does not exist yet.
            if ( !@this.Exists)
                @this.Create(directorySecurity); /* only if nonexistent */
         
            return Path.Combine(@this.FullName, file);
        }
        
        public static string MakeAbsolute(this FileSystemInfo sourceDir, string origPath)
        {
            bool origPathIsRelative = !Path.IsPathRooted(origPath);
            // Combining and then reading DirectoryInfo.FullName normalises the result; for example
            // base C:\a with "..\b" gives C:\b. Rooted paths come back unchanged.
            return origPathIsRelative ? new DirectoryInfo(Path.Combine(sourceDir.FullName, origPath)).FullName : origPath;
        }
        
        [return: CanBeNull]
        public static DirectoryInfo CreateVariantDirectory<TSelector>(this DirectoryInfo @this, TSelector selector) { return ((VariantDirectory<TSelector>)@this)[selector]; }
    }
}

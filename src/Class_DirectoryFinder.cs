/*
 * Returns the full path of the first directory anywhere below rootPath whose name matches,
 * ignoring case, or null when none does; a missing root throws.
 */
using System;
using System.IO;
using System.Linq;

namespace ZenreRia
{
    public static class Class_DirectoryFinder
    {
        public static string FindDirectory(string rootPath, string targetFolderName)
        {
            if (!Directory.Exists(rootPath)) throw new DirectoryNotFoundException(rootPath);

            return Directory.EnumerateDirectories(rootPath, "*", SearchOption.AllDirectories)
                .FirstOrDefault(dir => string.Equals(Path.GetFileName(dir), targetFolderName, StringComparison.OrdinalIgnoreCase));
        }
    }
}

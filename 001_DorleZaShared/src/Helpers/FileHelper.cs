/*
 * File and directory helpers that open files for writing and copy directory trees recursively,
 * optionally copying only the files changed since a given time.
 */
using System;
using System.IO;

namespace DorleZa.Shared.Helpers {
    public static class FileHelper {
        public static FileStream OpenWriteTruncate(string path) {
            // An existing file is cut to zero length; otherwise a new file is created. In both
            // cases the stream is opened for reading and writing.
            if (File.Exists(path))
                return File.Open(path, FileMode.Truncate);
            return File.Create(path);
        }

        public static FileStream OpenWriteDirectToDisk(string path) {
            // FileMode.Create overwrites any existing file, FileShare.None keeps other openers out
            // while the stream is open, and WriteThrough asks the operating system to bypass its
            // write cache.
            return new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None, 4096,
                FileOptions.WriteThrough);
        }
        
        public static void Copy(string sourceDirectory, string targetDirectory) {
            DirectoryInfo diSource = new DirectoryInfo(sourceDirectory);
            DirectoryInfo diTarget = new DirectoryInfo(targetDirectory);

            CopyAll(diSource, diTarget);
        }

        public static void CopyAll(DirectoryInfo source, DirectoryInfo target) {
            Directory.CreateDirectory(target.FullName);

            // Copy each file into the new directory.
            foreach (var fi in source.GetFiles()) {
                
                try {
                    // Nothing is overwritten. A file that already exists in the target throws and
                    // is skipped silently, as is any other per-file error. Errors from listing
                    // directories still propagate.
                    fi.CopyTo(Path.Combine(target.FullName, fi.Name), false);
                }
                catch (Exception) {
                    continue;
                }
            }

            // Copy each subdirectory using recursion.
            foreach (var diSourceSubDir in source.GetDirectories()) {
                var nextTargetSubDir =
                    target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir);
            }
        }
        
        public static void CopyAll(DirectoryInfo source, DirectoryInfo target, DateTime dateTime) {
            Directory.CreateDirectory(target.FullName);

            // Copy each file into the new directory.
            foreach (var fi in source.GetFiles()) {
                // DateTime comparison uses ticks and ignores Kind, so dateTime should be UTC.
                // Subdirectories are still created even when none of their files qualify.
                if (fi.LastWriteTimeUtc < dateTime) continue;
                try {
                    fi.CopyTo(Path.Combine(target.FullName, fi.Name), false);
                }
                catch (Exception) {
                    continue;
                }
            }

            // Copy each subdirectory using recursion.
            foreach (var diSourceSubDir in source.GetDirectories()) {
                var nextTargetSubDir =
                    target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir, dateTime);
            }
        }
    }
}

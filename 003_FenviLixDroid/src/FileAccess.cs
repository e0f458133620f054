/*
 * Resolves file names to paths in the device's shared public Pictures directory, and checks for or
 * writes files there. Exists, FullPath, ReturnFilePath and WriteStream all resolve the name
 * through GetFilePath.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using FenviLix.Interface;
using System.IO;
using FenviLix.Services;

namespace FenviLix.Droid
{
    public class FileAccess : IFileAccess
    {
        public bool Exists(string filename)
        {
            string fullPath = GetFilePath(filename);
            // A zero-length file counts as missing.
            return File.Exists(fullPath) && (new FileInfo(fullPath).Length > 0);
        }

        public string FullPath(string filename)
        {
            return GetFilePath(filename);
        }

        static string GetFilePath(string filename)
        {
            string path = System.IO.Path.Combine(
            Android.OS.Environment.GetExternalStoragePublicDirectory(
            Android.OS.Environment.DirectoryPictures).AbsolutePath, filename);
            return path;
        }

        public string ReturnFilePath(string filename)
        {
            return GetFilePath(filename);
        }

        public void WriteStream(string filename, System.IO.Stream streamIn)
        {
            var fp = GetFilePath(filename);
            // File.Create replaces any existing file. streamIn is read from its current position
            // to the end and is left open for the caller.
            using (var fs = File.Create(fp))
            {
                streamIn.CopyTo(fs);
            }
        }
    }
}

/*
 * Reads text files either whole or as an array of lines, and wraps two kernel32 calls for short
 * path names and temporary file names. The Win32 declarations sit in a private nested class, and
 * the public static methods forward to them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace GarriVan
{
    public class FileHelper
    {
        private FileHelper() { } 

        public static string[] FileToStringArray(string filename)
        {
            List<string> lines = new List<string>();

            using (StreamReader sr = new StreamReader(filename))
            {
                // Peek returns -1 at the end of the stream, which ends the loop; the using block
                // closes the reader even if a read throws.
                while (sr.Peek() > 0)
                {
                    lines.Add(sr.ReadLine());
                }
            }

            return lines.ToArray();
        }

        public static string GetFileContents(string filename)
        {
            string text;

            using (StreamReader sr = new StreamReader(filename))
            {
                text = sr.ReadToEnd();
            }
            return text;
        }

        private class NativeMethods 
        {
            [DllImport("kernel32.dll", EntryPoint = "GetShortPathName")]
            public static extern uint GetShortPathName(string lpszLongPath, [Out] StringBuilder lpszShortPath, uint cchBuffer);
        
            [DllImport("kernel32.dll", EntryPoint = "GetTempFileName")]
            public static extern uint GetTempFileName(string lpPathName, string lpPrefixString, uint uUnique, [Out] StringBuilder lpTempFileName);
        }
 
        public static String ToShortPathName(string longName)
        {
            StringBuilder shortNameBuffer = new StringBuilder(256);
            // The buffer's capacity of 256 characters is passed as its size, so the native call
            // writes no further than that.
            uint bufferSize = (uint)shortNameBuffer.Capacity;

            uint result = FileHelper.NativeMethods.GetShortPathName(longName, shortNameBuffer, bufferSize);

            // GetShortPathName returns 0 on failure, which maps to an empty string.
            if (result != 0)
                return shortNameBuffer.ToString();

            return "";
        }

        public static uint GetTempFileName(string pathName, string prefixString, int uniqueNumber, StringBuilder tempFileName)
        {
            // The cast turns a negative number into a large unsigned one; for example, -1 becomes
            // 4294967295.
            return FileHelper.NativeMethods.GetTempFileName(pathName, prefixString, (uint)uniqueNumber, tempFileName);
        }

    
    }
}

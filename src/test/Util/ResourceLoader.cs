/*
 * Builds paths from the entry assembly's folder rather than the working directory, and picks a
 * random .wav from a subfolder of its wave folder.
 */
using System;
using System.IO;
using System.Reflection;

namespace test.Util
{
    static class ResourceLoader
    {
        public static string getCurDir()
        {
            Assembly myAssembly = Assembly.GetEntryAssembly();

            string path = myAssembly.Location;

            return Path.GetDirectoryName(path);
        }

        public static string getWaveFile(string filePath)
        {
            Assembly myAssembly = Assembly.GetEntryAssembly();

            string path = myAssembly.Location;

            string currentDir = Path.GetDirectoryName(path);

            return currentDir + "\\wave\\" + filePath;
        }

        public static string getRandomSample(string dirName)
        {
            string dir = getCurDir() + "\\wave\\" + dirName;
            string[] tList = Directory.GetFiles(dir, "*.wav");
            Random r = new Random();

            // An empty folder makes Next return 0, which is out of range for the empty list, so
            // this throws.
            return tList[r.Next(tList.Length)];
        }
    }
}

// Stand-in for the Java bindings that the app calls: Java.Lang.Object, Java.IO.File,
// Java.Util.Locale and TimeUnit. Files live in the device's data folder.
using System;
using System.IO;

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent.AbsolutePath, child))
        {
        }

        public string AbsolutePath { get; }

        public bool Mkdirs()
        {
            if (Directory.Exists(AbsolutePath)) return false;
            Directory.CreateDirectory(AbsolutePath);
            return true;
        }

        public bool CreateNewFile()
        {
            if (System.IO.File.Exists(AbsolutePath)) return false;
            System.IO.File.WriteAllBytes(AbsolutePath, Array.Empty<byte>());
            return true;
        }

        public override string ToString() => AbsolutePath;
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        /// <summary>
        /// Keeps only the language before any '-' or '_' in Host.Language; Java's default Locale
        /// can also carry a country.
        /// </summary>
        public static Locale Default => new Locale { Language = Android.Runtime.Host.Language.Split('-', '_')[0] };

        public string Language { get; private set; }
    }
}

namespace Java.Util.Concurrent
{
    public enum TimeUnit
    {
        Seconds
    }
}

// Stand-in for the Java runtime types that Mono.Android binds (Java.Lang, Java.IO, Java.Interop).
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Base of every Java-side object.</summary>
    public class Object
    {
        public Object() { }

        public Object(IntPtr handle, JniHandleOwnership transfer) { }
    }

    public class IllegalStateException : Exception { }
}

namespace Java.IO
{
    /// <summary>A path on the device's storage.</summary>
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child)) { }

        public string Path { get; }

        public bool Exists()
        {
            return System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        }

        public bool Mkdirs()
        {
            if (Exists()) return false;
            System.IO.Directory.CreateDirectory(Path);
            return true;
        }
    }

    /// <summary>An open file; here the path of the file it stands for.</summary>
    public class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(string path)
        {
            Path = path;
        }

        internal string Path { get; }
    }

    public class FileNotFoundException : Exception
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}

namespace Java.Interop
{
    /// <summary>Exports a method to Java (and so to a web page) under the given name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

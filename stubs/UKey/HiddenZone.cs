// Stand-in for the USB key behind HiddenZoneLib (014): a folder on disk is the key's hidden zone.
// The folder is named by the environment variable UKEY_HIDDENZONE, else it is "UKey" beside the
// program; no folder means no key inserted. The key's PIN is the first line of the file ".pin" in
// that folder, and a connect with another PIN is refused. Hidden paths such as \wlfp\zcxx\* map to
// folders below it; file contents are held as GB2312 text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UKey
{
    public class HiddenZone
    {
        public const int Success = 0;
        public const int ErrNoKey = 1;
        public const int ErrWrongPin = 2;
        public const int ErrNotConnected = 3;
        public const int ErrFile = 4;

        private static readonly Encoding TextEncoding = Encoding.GetEncoding("gb2312");

        private string root;
        private readonly Dictionary<uint, FileStream> files = new Dictionary<uint, FileStream>();
        private uint nextHandle = 1;
        private Queue<string> found;

        public static string KeyFolder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UKEY_HIDDENZONE");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UKey");
                return dir;
            }
        }

        public int Connect(string pin)
        {
            root = null;
            string dir = KeyFolder;
            if (!Directory.Exists(dir))
                return ErrNoKey;
            string pinFile = Path.Combine(dir, ".pin");
            if (!File.Exists(pinFile))
                return ErrNoKey;
            string keyPin = File.ReadAllLines(pinFile)[0].Trim();
            if (pin == null || pin != keyPin)
                return ErrWrongPin;
            root = dir;
            return Success;
        }

        public int Disconnect()
        {
            foreach (FileStream fs in files.Values)
                fs.Dispose();
            files.Clear();
            found = null;
            root = null;
            return Success;
        }

        public int CreateFile(string name)
        {
            string path = Map(name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Create(path).Dispose();
            return Success;
        }

        public int DeleteFile(string name)
        {
            string path = Map(name);
            if (!File.Exists(path))
                return ErrFile;
            File.Delete(path);
            return Success;
        }

        /// <summary>Flag 1 opens for reading, any other flag for writing; 0 is returned when the file is missing.</summary>
        public uint OpenFile(string name, uint flag)
        {
            string path = Map(name);
            if (!File.Exists(path))
                return 0;
            FileStream fs = flag == 1
                ? new FileStream(path, FileMode.Open, FileAccess.Read)
                : new FileStream(path, FileMode.Truncate, FileAccess.ReadWrite);
            uint handle = nextHandle++;
            files.Add(handle, fs);
            return handle;
        }

        public int CloseFile(uint handle)
        {
            FileStream fs;
            if (!files.TryGetValue(handle, out fs))
                return ErrFile;
            fs.Dispose();
            files.Remove(handle);
            return Success;
        }

        public uint GetFileLength(uint handle)
        {
            return (uint)GetStream(handle).Length;
        }

        /// <summary>Reads up to len bytes from the current position.</summary>
        public string ReadFile(uint handle, uint len)
        {
            FileStream fs = GetStream(handle);
            byte[] buf = new byte[len];
            int n = fs.Read(buf, 0, buf.Length);
            return TextEncoding.GetString(buf, 0, n);
        }

        public int WriteFile(uint handle, string content)
        {
            byte[] buf = TextEncoding.GetBytes(content ?? string.Empty);
            GetStream(handle).Write(buf, 0, buf.Length);
            return Success;
        }

        /// <summary>
        /// Lists the files matching the pattern and returns the first as "1|name|length"; throws
        /// when none matches.
        /// </summary>
        public string FindFirstFile(string pattern)
        {
            string path = Map(pattern);
            string dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
                throw new DirectoryNotFoundException(pattern);
            string[] names = Directory.GetFiles(dir, Path.GetFileName(path));
            Array.Sort(names, StringComparer.Ordinal);
            found = new Queue<string>();
            foreach (string f in names)
                found.Enqueue("1|" + Path.GetFileName(f) + "|" + new FileInfo(f).Length);
            if (found.Count == 0)
                throw new FileNotFoundException(pattern);
            return found.Dequeue();
        }

        /// <summary>Returns the next record of the search, or "0||0" at its end.</summary>
        public string FindNextFile()
        {
            if (found == null || found.Count == 0)
                return "0||0";
            return found.Dequeue();
        }

        private FileStream GetStream(uint handle)
        {
            FileStream fs;
            if (!files.TryGetValue(handle, out fs))
                throw new IOException("invalid file handle " + handle);
            return fs;
        }

        private string Map(string hiddenPath)
        {
            if (root == null)
                throw new IOException("hidden zone not connected");
            string path = root;
            foreach (string part in hiddenPath.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
                path = Path.Combine(path, part);
            return path;
        }
    }
}

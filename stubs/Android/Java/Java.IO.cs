// Stand-in for Xamarin.Android's Java.IO and Java.Nio.Channels bindings: files, streams, readers and file channels over System.IO.
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        private readonly string _path;

        /// <summary>
        /// A null path throws ArgumentNullException here, where Java throws NullPointerException.
        /// </summary>
        public File(string pathname) { _path = pathname ?? throw new System.ArgumentNullException(nameof(pathname)); }

        /// <summary>The path made absolute against the working directory ("" gives the working directory, as in Java).</summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(_path.Length == 0 ? "." : _path);

        public bool Exists() => _path.Length > 0 && (System.IO.File.Exists(AbsolutePath) || Directory.Exists(AbsolutePath));

        public bool CreateNewFile()
        {
            if (Exists()) return false;
            System.IO.File.Create(AbsolutePath).Dispose();
            return true;
        }

        public bool Delete()
        {
            if (!Exists()) return false;
            if (System.IO.File.Exists(AbsolutePath)) System.IO.File.Delete(AbsolutePath);
            else if (Directory.Exists(AbsolutePath) && Directory.GetFileSystemEntries(AbsolutePath).Length == 0) Directory.Delete(AbsolutePath);
            else return false;
            return true;
        }

        public override string ToString() => AbsolutePath;
    }

    public class FileInputStream : Java.Lang.Object
    {
        private readonly FileStream _stream;
        public FileInputStream(File file) { _stream = new FileStream(file.AbsolutePath, FileMode.Open, FileAccess.Read); }
        public Java.Nio.Channels.FileChannel Channel => new Java.Nio.Channels.FileChannel(_stream);
        public void Close() => _stream.Dispose();
    }

    public class FileOutputStream : Java.Lang.Object
    {
        private readonly FileStream _stream;
        public FileOutputStream(File file) { _stream = new FileStream(file.AbsolutePath, FileMode.Create, FileAccess.Write); }
        public Java.Nio.Channels.FileChannel Channel => new Java.Nio.Channels.FileChannel(_stream);
        public void Close() => _stream.Dispose();
    }

    public class Reader : Java.Lang.Object
    {
        internal TextReader Text;
        public void Close() => Text.Dispose();
    }

    public class InputStreamReader : Reader
    {
        public InputStreamReader(Stream input) { Text = new StreamReader(input); }
    }

    public class BufferedReader : Reader
    {
        public BufferedReader(Reader input) { Text = input.Text; }
        public string ReadLine() => Text.ReadLine();
    }
}

namespace Java.Nio.Channels
{
    public class FileChannel : Java.Lang.Object
    {
        private readonly FileStream _stream;
        internal FileChannel(FileStream stream) { _stream = stream; }

        public long Size() => _stream.Length;

        /// <summary>Copies up to count bytes of src, from its current position, into this file at position; returns the bytes copied.</summary>
        public long TransferFrom(FileChannel src, long position, long count)
        {
            _stream.Position = position;
            var buffer = new byte[81920];
            long done = 0;
            int read;
            while (done < count && (read = src._stream.Read(buffer, 0, (int)System.Math.Min(buffer.Length, count - done))) > 0)
            {
                _stream.Write(buffer, 0, read);
                done += read;
            }
            return done;
        }

        /// <summary>
        /// Close only flushes here and leaves the stream open, while Java's FileChannel.close
        /// closes the channel and its stream.
        /// </summary>
        public void Close() => _stream.Flush();
    }
}

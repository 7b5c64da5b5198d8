/*
 * Enumerates a text file's lines lazily with a given encoding. The constructor only checks its
 * arguments; each enumeration opens the file again through a 10 KB buffered stream, yields lines
 * without their terminators, and disposes the reader when the loop ends or the enumerator is
 * disposed, so the same instance can be enumerated repeatedly.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;
namespace SYDENOR.Code.Extension.IOHelper
{
    public class FileLineIterator : IEnumerable<string>
    {
        private readonly Encoding _encoding;
        private readonly string _path;

        public FileLineIterator(string path, Encoding encoding)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            // A path that is only whitespace is rejected as well as an empty one.
            if (path.Trim().Length == 0)
                throw new ArgumentException("path is empty!!","path");
            if (encoding == null)
                throw new ArgumentNullException("encoding");
            _path = path;
            _encoding = encoding;
        }

        /// <summary>
        /// As an iterator, this opens the file on the first MoveNext, so a missing or locked file
        /// throws there rather than when GetEnumerator is called.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            const int bufferSize = 1024 * 10;
            using (var reader = new StreamReader(new BufferedStream(new FileStream(_path, FileMode.Open, FileAccess.Read), bufferSize), _encoding))
            {
                while (true)
                {
                    string line = reader.ReadLine();
                    if (line == null)
                        break;
                    yield return line;
                }
            }

        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

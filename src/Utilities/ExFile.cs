/*
 * Reads and writes whole text files, either as one string or as an array of lines, using UTF-8
 * when no encoding is given. Each call opens its own FileStream with FileShare.ReadWrite, so other
 * handles may still open the file. It then byte-range locks the bytes present at open time for as
 * long as the stream stays open. The Write and Append methods open with OpenOrCreate and then
 * either truncate the file or seek to its end, so a missing file is created in both cases.
 * Failures are thrown again to the caller, and no state is shared between calls.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Utilities
{
    public class ExFile
    {
        public static String ReadAllText(String file)
        {
            Encoding encoding = Encoding.UTF8;
            return ReadAllText(file, encoding);
        }

        public static String ReadAllText(String file, Encoding encoding)
        {
            string str = string.Empty;

            try
            {
                // FileMode.Open makes a missing file an error here, not an empty result.
                using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // Win32API の LockFile 実行 (Mono refuses Lock on a read-only stream, so only on Windows)
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT) stream.Lock(0, stream.Length);

                    // This StreamReader constructor also looks for a byte order mark and lets it
                    // override the given encoding, so a leading BOM never appears in the returned
                    // text.
                    using (TextReader reader = new StreamReader(stream, encoding))
                    {
                        str = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception e)
            {
                // 例外の再スロー（呼出し元で処理する）
                throw e;
            }

            return str;
        }

        public static String[] ReadAllLines(String file)
        {
            Encoding encoding = Encoding.UTF8;
            return ReadAllLines(file, encoding);
        }

        /// <summary>
        /// ReadLine accepts \n, \r or \r\n and strips them. A final line ending adds no empty
        /// element, so "a\nb\n" gives ["a", "b"] and an empty file gives an empty array.
        /// </summary>
        public static String[] ReadAllLines(String file, Encoding encoding)
        {
            ArrayList arrayList = new ArrayList();

            try
            {
                using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // Win32API の LockFile 実行
                    stream.Lock(0, stream.Length);

                    using (TextReader reader = new StreamReader(stream, encoding))
                    {
                        string line = string.Empty;
                        while ((line = reader.ReadLine()) != null)
                        {
                            arrayList.Add(line);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // 例外の再スロー（呼出し元で処理する）
                throw e;
            }

            // Passing typeof(String) makes ToArray build a typed string[], so this cast succeeds;
            // the untyped ToArray would return object[].
            return (string[])arrayList.ToArray(typeof(String));
        }

        /// <summary>
        /// Gives the same lines as ReadAllLines, but grows a plain array by one slot per line, so a
        /// file of n lines causes n resizes.
        /// </summary>
        public static String[] _ReadAllLines(String file, Encoding encoding)
        {
            string[] strings = new string[0];

            try
            {
                using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // Win32API の LockFile 実行
                    stream.Lock(0, stream.Length);

                    using (TextReader reader = new StreamReader(stream, encoding))
                    {
                        string line = string.Empty;
                        var index = 0;
                        while ((line = reader.ReadLine()) != null)
                        {
                            Array.Resize(ref strings, index + 1);
                            strings[index] = line;
                            index++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // 例外の再スロー（呼出し元で処理する）
                throw e;
            }

            return strings;
        }

        public static void WriteAllText(String file, String contents)
        {
            Encoding encoding = Encoding.UTF8;
            WriteAllText(file, contents, encoding);
        }

        public static void WriteAllText(string file, String contents, Encoding encoding)
        {
            try
            {
                // OpenOrCreate keeps existing bytes, so the SetLength(0) below is what drops the
                // old content; without it, writing 3 bytes over a 10-byte file would leave the
                // last 7 old bytes in place.
                using (FileStream stream = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                {
                    // Win32API の LockFile 実行
                    stream.Lock(0, stream.Length);

                    // 完全削除
                    stream.SetLength(0);

                    // StreamWriter writes the encoding's preamble only at position 0, so with
                    // Encoding.UTF8 a rewritten file starts with a UTF-8 BOM. Disposing the writer
                    // flushes the text before the outer using closes the stream.
                    using (TextWriter writer = new StreamWriter(stream, encoding))
                    {
                        writer.Write(contents);
                    }
                }
            }
            catch (Exception e)
            {
                // 例外の再スロー（呼出し元で処理する）
                throw e;
            }
        }

        public static void WriteAllLines(String file, String[] contents)
        {
            Encoding encoding = Encoding.UTF8;
            WriteAllLines(file, contents, encoding);
        }

        /// <summary>
        /// Every element, including the last, is followed by WriteLine's newline, so ReadAllLines
        /// returns the same array when no element holds a line break. An empty array leaves an
        /// empty file.
        /// </summary>
        public static void WriteAllLines(String file, String[] contents, Encoding encoding)
        {
            try
            {
                using (FileStream stream = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                {
                    // Win32API の LockFile 実行
                    stream.Lock(0, stream.Length);

                    // 完全削除
                    stream.SetLength(0);

                    using (TextWriter writer = new StreamWriter(stream, encoding))
                    {
                        foreach (string str in contents)
                        {
                            writer.WriteLine(str);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // 例外の再スロー（呼出し元で処理する）
                throw e;
            }
        }

        public static void AppendAllText(String file, String contents)
        {
            Encoding encoding = Encoding.UTF8;
            AppendAllText(file, contents, encoding);
        }

        public static void AppendAllText(String file, String contents, Encoding encoding)
        {
            try
            {
                using (FileStream stream = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                {
                    // Win32API の LockFile 実行
                    stream.Lock(0, stream.Length);

                    // ファイルポインタを最後へ
                    stream.Position = stream.Length;

                    // The position is past 0 when the file already has content, so the writer adds
                    // no preamble and appended UTF-8 text carries no second BOM. Appending to a
                    // new or empty file does write one.
                    using (TextWriter writer = new StreamWriter(stream, encoding))
                    {
                        writer.Write(contents);
                    }
                }
            }
            catch (Exception e)
            {
                // 例外の再スロー（呼出し元で処理する）
                throw e;
            }
        }

        public static void AppendAllLines(String file, String[] contents)
        {
            Encoding encoding = Encoding.UTF8;
            AppendAllLines(file, contents, encoding);
        }

        public static void AppendAllLines(String file, String[] contents, Encoding encoding)
        {
            try
            {
                using (FileStream stream = new FileStream(file, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                {
                    // Win32API の LockFile 実行
                    stream.Lock(0, stream.Length);

                    // ファイルポインタを最後へ
                    stream.Position = stream.Length;

                    // Each element gets its own line ending, so appending ["c"] to a file written
                    // from ["a", "b"] gives three lines.
                    using (TextWriter writer = new StreamWriter(stream, encoding))
                    {
                        foreach (string str in contents)
                        {
                            writer.WriteLine(str);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // 例外の再スロー（呼出し元で処理する）
                throw e;
            }
        }
    }
}

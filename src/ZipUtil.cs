/*
 * Compresses and decompresses text with raw Deflate, and reads the XML document out of a zipped
 * .mxl archive. Zip encodes the string as UTF-8 and Unzip decodes it as UTF-8, so the two
 * round-trip, and both stream their data through the shared CopyTo helper.
 */
using System.IO.Compression;
using System.IO;
using System.Text;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using ZipFile = ICSharpCode.SharpZipLib.Zip.ZipFile;

using System.Collections.Generic;
using System.Linq;

namespace TaldeNia
{
    public static class ZipUtil
    {
        // Pumps bytes from one stream to another.
        private static void CopyTo(long numBytes, Stream src, Stream dest)
        {
            // The caller chooses the buffer length; because the loop runs until Read returns 0, a
            // buffer smaller than the data still copies all of it.
            byte[] bytes = new byte[numBytes];
            int cnt;

            while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
                dest.Write(bytes, 0, cnt);
        }

        public static XmlDocument UnzipMXL(string path)
        {
            using (ZipFile zip = new ZipFile(path))
            {
                var list = new List<ZipEntry>();

                foreach (ZipEntry e in zip)
                    list.Add(e);

                // The last entry in archive order is taken as the score document.
                var target = list.Last();

                Stream zipStream = zip.GetInputStream(target);

                XmlDocument doc = new XmlDocument();
                // With no resolver, external entities and DTDs that the XML references are not
                // fetched.
                doc.XmlResolver = null;
                doc.Load(zipStream);

                return doc;
            }

        }

        // zips up a string into a byte array using DeflateStream.
        public static byte[] Zip(string str)
        {
            using (var srcMemStream = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            {
                using (var destMemStream = new MemoryStream())
                {
                    using (var def = new DeflateStream(destMemStream, CompressionMode.Compress))
                    {
                        CopyTo(srcMemStream.Length, srcMemStream, def);
                    }
                    // The DeflateStream is disposed first so that its final block is flushed into
                    // destMemStream; reading the array earlier would give truncated output.
                    return destMemStream.ToArray();
                }
            }
        }

        // Unzips a byte array into a string.
        public static string Unzip(byte[] bytes)
        {
            using (var srcMemStream = new MemoryStream(bytes))
            {
                using (var destMemStream = new MemoryStream())
                {
                    using (var def = new DeflateStream(srcMemStream, CompressionMode.Decompress))
                    {
                        CopyTo(bytes.Length, def, destMemStream);
                    }
                    return Encoding.UTF8.GetString(destMemStream.ToArray());
                }
            }
        }
    }
}

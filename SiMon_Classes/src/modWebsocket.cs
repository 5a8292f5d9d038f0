/*
 * Packs a string into Base64 text made of a four-byte length header followed by GZip-compressed
 * UTF-8 bytes, and unpacks such text again. Both methods catch every exception and return an empty
 * string, so a failure looks the same as an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace SiMon_Classes;

public static class modWebsocket
{

    public static string CompressString(string text)
    {
        // default - Fall
        string result = "";

        try
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            var memoryStream = new MemoryStream();
            // The GZipStream must be disposed before the buffer is read, because disposing writes
            // the remaining compressed bytes and the GZip footer. leaveOpen keeps the MemoryStream
            // usable afterwards.
            using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
            {
                gZipStream.Write(buffer, 0, buffer.Length);
            }

            memoryStream.Position = 0L;
            // The length is capped at int.MaxValue so it fits an array size; str - 1 + 1 is simply
            // str.
            int str = memoryStream.Length > 2147483647L ? int.MaxValue : (int)memoryStream.Length;
            var compressedData = new byte[str - 1 + 1];
            memoryStream.Read(compressedData, 0, compressedData.Length);
            // Four extra bytes at the front hold the uncompressed byte count in the machine's byte
            // order, e.g. "abc" gives 03 00 00 00 on a little-endian system.
            var gZipBuffer = new byte[compressedData.Length + 3 + 1];
            Buffer.BlockCopy(compressedData, 0, gZipBuffer, 4, compressedData.Length);
            Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gZipBuffer, 0, 4);

            result = Convert.ToBase64String(gZipBuffer);
        }
        catch (Exception)
        {
            // A null text makes GetBytes throw, which ends here.
            result = "";
        }
        return result;
    }

    public static string DecompressString(string compressedText)
    {
        // default - Fall
        string result = "";

        try
        {
            // Null or empty input skips straight to the empty result.
            if (!string.IsNullOrEmpty(compressedText))
            {
                byte[] gZipBuffer = Convert.FromBase64String(compressedText);
                using (var memoryStream = new MemoryStream())
                {
                    // The header only sizes the first buffer, which is then replaced by the
                    // decompressed bytes, so the output length comes from the GZip data. Input
                    // shorter than four bytes or a negative header throws and yields an empty
                    // string.
                    int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                    // Only the bytes after the header are copied, and the stream is rewound so
                    // GZipStream reads the compressed data from its start.
                    memoryStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);
                    var buffer = new byte[dataLength - 1 + 1];
                    memoryStream.Position = 0L;
                    using (var memoryStreamDecomp = new MemoryStream())
                    {
                        using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                        {
                            gZipStream.CopyTo(memoryStreamDecomp);
                            buffer = memoryStreamDecomp.ToArray();
                        }

                        result = Encoding.UTF8.GetString(buffer);
                        return result;
                    }
                }
            }

            result = "";
        }
        catch (Exception)
        {
            result = "";
        }
        return result;
    }
}

/*
 * Wraps one LZ4 compressor and one LZ4 decompressor, created once in the static constructor and
 * shared by every method. IsCompressionNeeded combines a global on/off flag, a minimum input size
 * and a trial compression ratio to decide whether compressing is worth it. Compress and Decompress
 * catch library exceptions, log two warnings and hand back the input unchanged.
 * CompressionPerformanceTest does one compress/decompress round trip, checks it byte by byte and
 * logs the ratio and throughput.
 */
using System;
using System.Diagnostics;
using CoreLib;
using LZ4Sharp;

namespace zenmetor.Telbeto
{
	public static class Compression
	{
		private static ILZ4Compressor compressor;
		private static ILZ4Decompressor decompressor;

        /// <summary>
        /// A static constructor runs once, before any member of the class is first used, so both
        /// fields are set before any method reads them.
        /// </summary>
        static Compression()
        {
            GluonClient.Instance.LogMessage("Initializing compression library", LogLevel.LOG_LEVEL_DEBUG, 0);
 
            compressor = LZ4CompressorFactory.CreateNew();
            decompressor = LZ4DecompressorFactory.CreateNew();
        }

        public static byte[] CompressionPerformanceTest(byte[] input)
        {
            Stopwatch compressionTimer = new Stopwatch();
            Stopwatch decompressionTimer = new Stopwatch();

            // Despite the names, only one pass is measured: the compressed size is the single
            // compressed length and the uncompressed size is the original input length.
            long cumulativeCompressionSize = 0;
            long cumulativeUncompressionSize = input.Length;

            compressionTimer.Start();
            byte[] compressed = compressor.Compress(input);

            int compressedLength = compressed.Length;

            cumulativeCompressionSize += compressedLength;
            compressionTimer.Stop();

            decompressionTimer.Start();
            byte[] uncompressed = decompressor.Decompress(compressed);

            decompressionTimer.Stop();
            
            // Each decompressed byte is compared with the input byte at the same index, and the
            // first mismatch throws with that index.
            for (int i = 0; i < uncompressed.Length; i++)
            {
                if (uncompressed[i] != input[i])
                {
                    throw new Exception("Original bytes and decompressed bytes differ starting at byte " + i);
                }
            }

            // This ratio is compressed size over original size, so lower is better: 1000 bytes
            // compressed to 400 logs 0.4. It is the inverse of the ratio tested in
            // IsCompressionNeeded.
            GluonClient.Instance.LogMessage("Ratio = " + ((cumulativeCompressionSize * 1.0) / cumulativeUncompressionSize), LogLevel.LOG_LEVEL_DEBUG, 0);
            // Throughput is the original size in MiB divided by elapsed seconds: 2 MiB compressed
            // in 0.5 s logs 4.
            GluonClient.Instance.LogMessage("Compression Time (MB / sec) = " + (cumulativeUncompressionSize / 1024.0 / 1024 / compressionTimer.Elapsed.TotalSeconds), LogLevel.LOG_LEVEL_DEBUG, 0);
            GluonClient.Instance.LogMessage("Uncompression Time (MB / sec) = " + (cumulativeUncompressionSize / 1024.0 / 1024 / decompressionTimer.Elapsed.TotalSeconds), LogLevel.LOG_LEVEL_DEBUG, 0);

            return compressed;
        }

        public static bool IsCompressionNeeded(byte[] input)
        {
            // The global flag is the starting answer. When it is false the method returns at once
            // without looking at the input.
            bool result = Gluon.Instance.compression;

            try
            {
                if (!result)
                {
                    return result;
                }

                // Inputs shorter than MinimumCompressionSize (200 bytes) are never worth
                // compressing.
                if (input.Length < Constants.MinimumCompressionSize)
                {
                    GluonClient.Instance.LogMessage("[Compression] input.Length < " + Constants.MinimumCompressionSize + " bytes, no need to compress. returning {input}.", LogLevel.LOG_LEVEL_DEBUG, 0);
                    result = false;
                }
                else
                {
                    // Original size over trial-compressed size. For example, 1000 bytes
                    // compressing to 800 gives 1.25, which passes the 1.10 threshold, while 950
                    // gives about 1.05, which fails. The trial output is discarded, so a later
                    // Compress call compresses again.
                    float compressionRatio = ((float)input.Length / (float)compressor.Compress(input).Length);

                    if (compressionRatio < Constants.MinimumCompressionRatio)
                    {
                        GluonClient.Instance.LogMessage("[Compression] Compression ratio = " + compressionRatio + "; not > 10%, no need to compress. returning {input}.", LogLevel.LOG_LEVEL_DEBUG, 0);
                        result = false;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // The flag was true to get this far, and result only turns false after the logging
                // calls, so an exception here returns true.
                GluonClient.Instance.LogMessage("[Compression] Exception trying to determine if compression is necessary.", LogLevel.LOG_LEVEL_WARN, 0);
                GluonClient.Instance.LogMessage(ex.Message, LogLevel.LOG_LEVEL_WARN, 0);
                return result;
            }      
        }

        public static byte[] Compress(byte[] input)
        {
            try
            {
                return compressor.Compress(input);
            }
            catch (Exception ex)
            {
                GluonClient.Instance.LogMessage("[Compression] Exception trying to compress message. returning {input}.", LogLevel.LOG_LEVEL_WARN, 0); 
                GluonClient.Instance.LogMessage(ex.Message, LogLevel.LOG_LEVEL_WARN, 0);

                // On failure the caller gets the same uncompressed array back, with only the
                // logged warnings showing the failure.
                return input;
            }
        }

        public static byte[] Decompress(byte[] input)
        {
            try
            {
                return decompressor.Decompress(input);
            }
            catch (Exception ex)
            {
                GluonClient.Instance.LogMessage("[Compression] Exception trying to decompress message. returning {input}.", LogLevel.LOG_LEVEL_WARN, 0);
                GluonClient.Instance.LogMessage(ex.Message, LogLevel.LOG_LEVEL_WARN, 0);

                // On failure the input is returned as received, still compressed.
                return input;
            }
        }
    }
}

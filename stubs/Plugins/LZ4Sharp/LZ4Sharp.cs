// Stands in for the LZ4Sharp library (raw LZ4 blocks, no header), over the K4os.Compression.LZ4 package.
using K4os.Compression.LZ4;

namespace LZ4Sharp
{
    public interface ILZ4Compressor
    {
        byte[] Compress(byte[] source);
        int CalculateMaxCompressedLength(int uncompressedLength);
    }

    public interface ILZ4Decompressor
    {
        byte[] Decompress(byte[] compressed);
    }

    public static class LZ4CompressorFactory
    {
        public static ILZ4Compressor CreateNew() { return new BlockCompressor(); }
    }

    public static class LZ4DecompressorFactory
    {
        public static ILZ4Decompressor CreateNew() { return new BlockDecompressor(); }
    }

    class BlockCompressor : ILZ4Compressor
    {
        public byte[] Compress(byte[] source)
        {
            byte[] target = new byte[LZ4Codec.MaximumOutputSize(source.Length)];
            int length = LZ4Codec.Encode(source, 0, source.Length, target, 0, target.Length);
            System.Array.Resize(ref target, length);
            return target;
        }

        public int CalculateMaxCompressedLength(int uncompressedLength)
        {
            return LZ4Codec.MaximumOutputSize(uncompressedLength);
        }
    }

    class BlockDecompressor : ILZ4Decompressor
    {
        // A raw block does not carry its decoded size: decode into a larger buffer until it fits
        // (LZ4 expands at most 255 times).
        public byte[] Decompress(byte[] compressed)
        {
            for (int size = System.Math.Max(64, compressed.Length * 4); ; size *= 2)
            {
                byte[] target = new byte[size];
                int length = LZ4Codec.Decode(compressed, 0, compressed.Length, target, 0, target.Length);
                if (length >= 0)
                {
                    System.Array.Resize(ref target, length);
                    return target;
                }
                if (size > compressed.Length * 255 + 64)
                {
                    throw new System.IO.InvalidDataException("Not an LZ4 block");
                }
            }
        }
    }
}

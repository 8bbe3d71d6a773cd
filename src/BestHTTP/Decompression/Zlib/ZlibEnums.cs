using System.Runtime.InteropServices;

namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    ///     Describes how to flush the current deflate operation.
    /// </summary>
    /// <remarks>
    ///     The different FlushType values are useful when using a Deflate in a streaming application.
    /// </remarks>
    public enum FlushType
    {
        /// <summary>No flush at all.</summary>
        None = 0,

        /// <summary>Closes the current block, but doesn't flush it to
        /// the output. Used internally only in hypothetical
        /// scenarios.  This was supposed to be removed by Zlib, but it is
        /// still in use in some edge cases.
        /// </summary>
        Partial,

        /// <summary>
        /// Use this during compression to specify that all pending output should be
        /// flushed to the output buffer and the output should be byte-aligned by
        /// emitting an empty uncompressed block.
        /// </summary>
        Sync,

        /// <summary>
        /// Use this during compression to specify that all output should be flushed, as
        /// with <c>FlushType.Sync</c>, but also, the compression state should be reset
        /// so that decompression can restart from this point if previous compressed
        /// data has been damaged or if random access is desired.
        /// </summary>
        Full,

        /// <summary>Signals the end of the compression/decompression stream.</summary>
        Finish
    }

    /// <summary>
    ///     Describes whether to deflate or inflate.
    /// </summary>
    public enum CompressionMode
    {
        /// <summary>Used to specify that the stream should deflate.</summary>
        Compress,

        /// <summary>Used to specify that the stream should inflate.</summary>
        Decompress
    }

    /// <summary>
    ///     An enum to specify the compression level to be used by a DeflateStream.
    /// </summary>
    public enum CompressionLevel
    {
        /// <summary>
        /// Synonym for None.
        /// </summary>
        Level0  = 0,
        /// <summary>
        /// None means that the data will be simply stored, with no change at all.
        /// Synonym for Level0.
        /// If you are producing ZIPs for use on Mac OSX, be aware that archives produced with CompressionLevel.None cannot be opened with the default zip reader.  Use a different CompressionLevel.
        /// </summary>
        None = 0,
        /// <summary>
        /// Same as BestSpeed.  Synonym for Level1.
        /// </summary>
        Level1  = 1,
        /// <summary>
        /// The fastest but least effective compression.
        /// </summary>
        BestSpeed  = 1,

        /// <summary>
        /// Same as Level6.  Synonym for Default.
        /// </summary>
        Level6  = 6,

        /// <summary>
        /// A balance between speed and efficiency.
        /// </summary>
        Default = 6,
        /// <summary>
        /// Same as Level9.
        /// </summary>
        Level9  = 9,
        /// <summary>
        /// The best compression, where best means greatest reduction in size of the input data stream.

        /// This is also the slowest compression.
        /// </summary>
        BestCompression = 9,

        /// <summary>
        /// Same as Level2.
        /// </summary>
        Level2  = 2,

        /// <summary>
        /// Same as Level3.
        /// </summary>
        Level3  = 3,

        /// <summary>
        /// Same as Level4.
        /// </summary>
        Level4  = 4,

        /// <summary>
        /// Same as Level5.
        /// </summary>
        Level5  = 5,

        /// <summary>
        /// Same as Level7.
        /// </summary>
        Level7  = 7,

        /// <summary>
        /// Same as Level8.
        /// </summary>
        Level8  = 8
    }
    /// <summary>
    /// Strategy is separate from level: it changes how matches are searched, not the effort spent.
    /// The values match zlib's own strategy numbers.
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        /// The default strategy is probably the best for normal data.
        /// </summary>
        Default = 0,

        /// <summary>
        /// The Filtered strategy is intended to be used most effectively with data produced by a 
        /// filter or predictor.  By this definition, filtered data consists mostly of small
        /// values with a somewhat random distribution.  In this case, the compression algorithm
        /// is tuned to compress them better.
        /// </summary>
        Filtered = 1,

        /// <summary>
        /// Using HuffmanOnly will force the compressor to do Huffman encoding only, with no
        /// string matching.
        /// </summary>
        HuffmanOnly = 2,
    }


    /// <summary>
    /// An enum to specify the version of the ZLIB, Deflate, or BZIP2 compression method to
    /// be used by a    DeflateStream.  It is different than the CompressionLevel enum because the 
    /// underlying deflate engines are different, and the zlib library doesn't support the flavor
    /// that is codec-based. If you want to specify a level, you need to use the DeflateStream or 
    /// GZipStream constructors that allow you to specify any arbitrary CodecBase.
    /// </summary>
    internal enum DeflateFlavor
    {
        /// <summary>
        /// A Flavor for deflate that is not so fast, pays attenion to memory usage when 
        /// compressing, and does not provide the best compression. But it does compress, which 
        /// may be why it is the default.
        /// </summary>
        Store,

        /// <summary>
        /// A Flavor for deflate that is fast, pays attenion to memory usage when 
        /// compressing, and does not provide the best compression. But it is speedy.
        /// </summary>
        Fast,

        /// <summary>
        /// A Flavor for deflate that compresses well, but uses more memory and runs more 
        /// slowly.
        /// </summary>
        Slow,

    }


    /// <summary>
    /// Selects the framing around the deflate data: a zlib wrapper, raw deflate, or a gzip wrapper.
    /// </summary>
    internal enum ZlibStreamFlavor
    {
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952,
    }

    /// <summary>
    /// The current state of decompression/compression
    /// </summary>
    internal enum BlockState
    {
        /// <summary>
        /// Reported per block: NeedMore means more input is needed, BlockDone means a block was
        /// emitted, and the Finish states track the final flush.
        /// </summary>
        NeedMore,

        BlockDone,

        FinishStarted,

        FinishDone
    }
}

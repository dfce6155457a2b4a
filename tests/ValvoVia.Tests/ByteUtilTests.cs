using Xunit;

namespace ValvoVia.Tests
{
    /// <summary>
    /// ByteUtil.ToHexStringChunks: the device ID as the license screens show it.
    /// </summary>
    public class ByteUtilTests
    {
        [Fact]
        public void ToHexStringChunks_SeparatesEveryChunkAndKeepsTheShortLastOne()
        {
            byte[] ARR_byId = { 0x0A, 0x1B, 0x2C, 0x3D, 0x4E, 0x5F, 0x60, 0x71, 0x82 };
            Assert.Equal("0A1B2C3D-4E5F6071-82", ByteUtil.ToHexStringChunks(ARR_byId, 8, "-"));
        }
    }
}

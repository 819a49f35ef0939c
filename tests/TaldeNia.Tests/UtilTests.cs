using Xunit;

namespace TaldeNia.Tests
{
    public class UtilTests
    {
        [Fact]
        public void ZipRoundTripsText()
        {
            // Accented, CJK and symbol characters check that the text encoding survives the round
            // trip.
            const string text = "Für Elise — 乐谱 ♩♪";
            Assert.Equal(text, ZipUtil.Unzip(ZipUtil.Zip(text)));
        }

        [Fact]
        public void RowsAndColumnsOfArray()
        {
            int[,] table = { { 1, 2, 3 }, { 4, 5, 6 } };

            Assert.Equal(new[] { 4, 5, 6 }, table.GetRow(1));
            // Index 1 is the second row or column, counting from 0.
            Assert.Equal(new[] { 2, 5 }, table.GetColumn(1));
            Assert.Throws<InvalidOperationException>(() => new string[1, 1].GetRow(0));
        }
    }
}

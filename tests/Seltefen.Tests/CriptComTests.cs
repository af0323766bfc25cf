using System.Text;
using Seltefen.Priv;
using Xunit;

namespace Seltefen.Tests
{
    public class CriptComTests
    {
        [Fact]
        public void ByteAndStringFormsRoundTrip()
        {
            CriptCom c = new CriptCom(true);
            byte[] plain = Encoding.ASCII.GetBytes("PORT=COM3;LAST=2026-12-18");

            byte[] cripted = c.CriptMsg(plain);
            Assert.NotEqual(plain, cripted);
            Assert.Equal(plain, c.DecriptMsg(cripted));

            string text = c.CriptMsg("line one\nline two");
            Assert.Equal("line one\nline two", c.DecriptMsg(text).Trim('\r', '\n'));
        }

        [Fact]
        public void IsCriptedTellsPlainFromEncryptedText()
        {
            CriptCom c = new CriptCom(true);

            Assert.False(c.IsCripted("plain text with vowels"));
            Assert.True(c.IsCripted(c.CriptMsg("plain text with vowels")));
        }
    }
}

/*
 * Checks Register's registry storage and its text helpers. A value written under a name is read
 * back and overwritten; an absent name reads as an empty string, and IsExist tells the two apart.
 * EnBase64 and DeBase64 round-trip Chinese text, and EncryptString and DecryptString round-trip
 * with a Base64 key.
 */
using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class RegisterTests
    {
        [Fact]
        public void KeepsDataInTheRegistry()
        {
            Assert.True(Register.SetRegEditData("ProjectName", "监控"));
            Assert.Equal("监控", Register.GetRegData("ProjectName"));
            Register.ModifyRegEditData("ProjectName", "报警");
            Assert.Equal("报警", Register.GetRegData("ProjectName"));
            Assert.True(Register.IsExist("ProjectName"));
            Assert.False(Register.IsExist("NoSuchValue"));
            Assert.Equal("", Register.GetRegData("NoSuchValue"));
        }

        [Fact]
        public void EncodesAndEncryptsText()
        {
            // The expected Base64 text is the encoding of the two-character string the test passes
            // in.
            Assert.Equal("5rWL6K+V", Register.EnBase64("测试"));
            Assert.Equal("测试", Register.DeBase64("5rWL6K+V"));
            string secret = Register.EncryptString("设备 PLC-1", Register.EnBase64("BFEBFBFF000906EA"));
            Assert.NotEqual("设备 PLC-1", secret);
            Assert.Equal("设备 PLC-1", Register.DecryptString(secret, Register.EnBase64("BFEBFBFF000906EA")));
        }

        [Fact]
        public void PadsOrCutsTextToALength()
        {
            // "ab" is padded on the right with '0' to 5 characters, giving "ab000". Longer text is
            // cut to its first 3 characters, and null gives an empty string.
            Assert.Equal("ab000", Register.splitStringLen("ab", 5, '0'));
            Assert.Equal("abc", Register.splitStringLen("abcdef", 3, '0'));
            Assert.Equal("", Register.splitStringLen(null, 3, '0'));
        }
    }
}

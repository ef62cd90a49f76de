/*
 * Calls FilterHelper.Checking on each kind of name and checks both its boolean result and the
 * message it writes through the ref argument.
 */
using Xunit;

namespace Game.Tests
{
    public class NameFilterTests : GameTest
    {
        static string Check(string name, out bool ok)
        {
            // The message starts empty, so a name that passes is shown by the message staying
            // empty.
            string message = "";
            ok = FilterHelper.Checking(name, ref message);
            return message;
        }

        [Fact]
        public void CheckingAnswersEachKindOfName()
        {
            bool ok;
            Assert.Equal("名字不能为空", Check("", out ok));
            Assert.False(ok);
            // Whitespace-only counts as empty. Then come punctuation, a name the word filter
            // catches even with a space inside it, and a mix of letters, Chinese characters,
            // spaces and digits that passes.
            Assert.Equal("名字不能为空", Check("   ", out ok));
            Assert.False(ok);
            Assert.Equal("名字不能包含标点或特殊字符", Check("Steve!", out ok));
            Assert.False(ok);
            Assert.Equal("名字不能包含非法词汇", Check("xxfu ckxx", out ok));
            Assert.False(ok);
            Assert.Equal("", Check("Steve 中文 42", out ok));
            Assert.True(ok);
        }
    }
}

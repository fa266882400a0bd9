/*
 * Checks that Singleton<T> builds a type whose only constructor is private, and builds it just
 * once: the counter in that constructor stays at one over two reads of Instance.
 */
using PeldaLin.IEDP.BaseClasses;
using Xunit;

namespace PeldaLin.Tests
{
    public class BaseClassesTests
    {
        private class OnlyPrivate
        {
            public static int Created;
            private OnlyPrivate() { Created++; }
        }

        [Fact]
        public void SingletonCreatesAPrivateConstructorTypeOnce()
        {
            OnlyPrivate first = Singleton<OnlyPrivate>.Instance;
            Assert.Same(first, Singleton<OnlyPrivate>.Instance);
            Assert.Equal(1, OnlyPrivate.Created);
        }
    }
}

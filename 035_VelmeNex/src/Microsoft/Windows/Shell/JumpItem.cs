#if FRAMEWORK


#else

using System.Windows.Shell;

#endif

namespace Microsoft.Windows.Shell
{
    public abstract class JumpItem
    {
        /// <summary>
        /// Gets or sets a property that identifies this item's custom category.
        /// </summary>
        public string CustomCategory { get; set; }

        internal JumpItem() { }
    }
}

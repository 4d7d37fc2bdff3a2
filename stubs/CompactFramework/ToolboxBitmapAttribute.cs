// Stand-in for the Compact Framework designer attribute: it names the toolbox picture of a
// component and does nothing at run time.
using System;

namespace Microsoft.CompactFramework.Design
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ToolboxBitmapAttribute : Attribute
    {
        public ToolboxBitmapAttribute(string imageName)
        {
            ImageName = imageName;
        }

        public string ImageName { get; }
    }
}

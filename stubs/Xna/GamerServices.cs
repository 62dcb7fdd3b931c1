// Part of the XNA 3.1 stand-in (see README.md). A plain stand-in for the sign-in service: the guide is never shown.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsVisible { get { return false; } }
    }
}

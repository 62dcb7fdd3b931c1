// Part of the XNA 3.1 stand-in (see README.md). A plain stand-in for the Xbox 360 runtime's thread affinity.
namespace System.Threading
{
    public static class ThreadAffinityExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads) { }
    }
}

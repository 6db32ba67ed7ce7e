// Stand-in for XNA 3.1 (see README): the Xbox 360's Thread.SetProcessorAffinity, which does nothing here.
namespace System.Threading
{
    public static class ThreadExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads) { }
    }
}

using System;

namespace Telvelor.Utils
{
    public static class Helper
    {
        /// <summary>
        /// Collects at once, so pages and tabs just left do not wait for the next collection to
        /// give their memory back.
        /// </summary>
        public static void ForceGarbageCollection()
        {
            GC.Collect();
        }
    }
}

using System;
using System.IO;

namespace Evvanix.Mobile.Tests
{
    /// <summary>
    /// What an action writes to the console, where the Android stand-in's Toast and Log and the App
    /// Center stand-in write.
    /// </summary>
    static class ConsoleOutput
    {
        public static string Of(Action action)
        {
            var previous = Console.Out;
            var output = new StringWriter();
            var synchronized = TextWriter.Synchronized(output);
            Console.SetOut(synchronized);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(previous);
            }
            // Other threads may still be writing; the synchronized writer holds itself while it writes.
            lock (synchronized)
                return output.ToString();
        }
    }
}

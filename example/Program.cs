using System;

namespace Jam.ItGrows.Example
{
    /// <summary>
    /// Plays the game from standard input, one command a line, until end of input or quit.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var runner = new CommandRunner(Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Piped sessions echo each command so the output reads as a transcript.
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }

                if (!runner.Execute(line))
                {
                    break;
                }
            }
        }
    }
}

using System;

namespace Example
{
    /// <summary>
    /// The start: loads the scene, then plays the commands read from standard input, one a line, until its end.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Scene scene = Scene.Build();
            var commands = new Commands(scene);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                string output = commands.Execute(line);
                if (output.Length > 0)
                    Console.WriteLine(output);
            }
        }
    }
}

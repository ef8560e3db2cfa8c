using System;

// Starts the game as Unity would start its scene, then reads one command a line from standard input and prints a
// status line after each, until the input ends or the game quits.
public static class Program
{
    public static void Main()
    {
        Host host = new Host();
        Console.WriteLine(host.Status());
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Console.WriteLine(host.Command(line));
            }
            catch (Exception e) when (e is InvalidOperationException || e is ArgumentOutOfRangeException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("not here: " + e.Message);
            }
        }
    }
}

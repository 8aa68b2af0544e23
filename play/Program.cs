using System;

// The start: loads the scene named on the command line, then plays the commands typed on standard input.
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project play -- <scene>   (then commands on stdin; 'help' lists them)");
            return 2;
        }
        var session = new Session(Console.Out);
        session.Run("load " + args[0]);
        string line;
        while (!session.Quit && (line = Console.ReadLine()) != null)
        {
            session.Run(line);
        }
        if (!session.Quit)
        {
            session.Run("quit");
        }
        return 0;
    }
}

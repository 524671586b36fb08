using System;
using System.IO;

public static class Program
{
    /// <summary>Starts the game up to its main menu; the first argument is the data folder.</summary>
    public static int Main(string[] args)
    {
        string dataFolder = args.Length > 0 ? args[0] : Path.Combine(Environment.CurrentDirectory, "savedata");
        SplashScene scene = SplashScene.Build(Path.GetFullPath(dataFolder));
        if (!scene.Run(500))
        {
            Console.Error.WriteLine("The main menu did not start; not ready: " + scene.NotReady());
            return 1;
        }
        Console.Write(scene.Report());
        return 0;
    }
}

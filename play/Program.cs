// The start: boots the game and reads the host's commands from a file or standard input.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Host.Boot();
		string line;
		while (!Host.quit && (line = input.ReadLine()) != null)
		{
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			Host.Run(line);
		}
		Host.Shutdown();
		return 0;
	}
}

// The start: builds the game's scene and plays it, one command a line from standard input.
using System;

static class Program {
	static void Main() {
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		var host = new Host();
		string line;
		while ((line = Console.ReadLine()) != null) {
			try {
				host.Run(line);
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
				Console.WriteLine("bad command: " + line);
			}
		}
	}
}

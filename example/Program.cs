// The start: does the host's part that Unity would do (see Host), with the prefs kept under the user's config folder; one input event a line.
using System;
using System.IO;

string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "TrianglePuzzle", "prefs.txt");
Host host = new Host(prefs, Environment.TickCount);
Console.WriteLine(Host.Usage);
Console.Write(host.Show());
for (string line; !host.Quit && (line = Console.ReadLine()) != null;)
{
  Console.Write(host.Do(line));
}

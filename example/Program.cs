// Starts the game in the example host and reads commands, one a line, until the input ends or the game quits.
Host.Start();
System.Console.WriteLine(Host.Screen());
for (string line; !UnityEngine.Application.quit && (line = System.Console.ReadLine()) != null;)
{
    if (line.Trim().Length == 0)
        continue;
    Host.Run(line);
    System.Console.WriteLine(Host.Screen());
}

// Stand-in for the phone a person holds, as a console program: starts FenviLix on the Android stand-in, prints the
// screen after every command and reads a person's actions, one a line, from standard input (so a run can be piped
// in). Usage: dotnet run --project stubs/Phone -- --backoffice URL [--home DIR]
using System;
using System.Text;
using Phone;

string backoffice = null;
string home = null;
for (var i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--backoffice" when i + 1 < args.Length:
            backoffice = args[++i];
            break;
        case "--home" when i + 1 < args.Length:
            home = args[++i];
            break;
        default:
            Console.Error.WriteLine("Usage: Phone --backoffice URL [--home DIR]");
            return 2;
    }
}

Console.OutputEncoding = Encoding.UTF8;
using var phone = PhoneDevice.Start(home, backoffice);
Console.Error.WriteLine($"phone: app home {phone.Home}");
Console.Write(phone.Screen);

string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    if (line.Length == 0 || line.StartsWith("#"))
        continue;
    Console.WriteLine();
    Console.WriteLine("> " + line);
    if (line == "quit")
        break;
    try
    {
        Console.Write(phone.Execute(line));
    }
    catch (PhoneException e)
    {
        Console.WriteLine("phone: " + e.Message);
    }
}
return 0;

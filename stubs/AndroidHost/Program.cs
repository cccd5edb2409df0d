// AndroidHost [server address]: runs the app on the stand-in TV and reads typed commands.
using AndroidHost;

var tv = new Television(args.FirstOrDefault() ?? "http://127.0.0.1:5080/");
Console.WriteLine(tv.Screen());
while (!tv.Activity.IsFinishing && Console.ReadLine() is { } line)
    Console.WriteLine($"----- {line}\n{tv.Do(line.Trim())}");
Console.WriteLine("The app has quit.");

// Stand-in of the Android device: the command line. AndroidDevice [-app APP.dll] [-res RESOURCES_DIR] [-link URI] [SCRIPT]
using System;
using System.IO;
using System.Reflection;
using AndroidDevice;

string? appPath = null, resources = null, link = null, script = null;
for (var i = 0; i < args.Length; i++)
{
	switch (args[i])
	{
		case "-app":
			appPath = args[++i];
			break;
		case "-res":
			resources = args[++i];
			break;
		case "-link":
			link = args[++i];
			break;
		default:
			script = args[i];
			break;
	}
}

// Without -app the app comes from the project reference, as assembly "AndroidApp".
var app = appPath != null ? Assembly.LoadFrom(Path.GetFullPath(appPath)) : Assembly.Load("AndroidApp");
try
{
	var device = DeviceEngine.Boot(app, resources, link, Console.Out);
	using var input = script != null ? new StreamReader(script) : Console.In;
	while (input.ReadLine() is { } line)
	{
		try
		{
			Console.Write(device.Run(line));
		}
		catch (DeviceException e)
		{
			Console.WriteLine($"! {line.Trim()}: {e.Message}");
		}
	}
	return 0;
}
catch (Exception)
{
	Console.WriteLine("! the app has crashed");
	return 1;
}

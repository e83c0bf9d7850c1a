using System;
using System.Linq;
using AndroidDevice;
using Autofac;
using Microsoft.Extensions.Hosting;
using Shared.Source.Config;
using Xunit;

// The device's state is static: device tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AndroidApp.Tests
{
	/// <summary>
	/// The app freshly booted on the device stand-in, its settings pointed at the API stand-in (started in-process once).
	/// </summary>
	public class Device
	{
		private static readonly Lazy<string> ServerUrl = new(StartServer);

		/// <summary>The device, for what the passthroughs don't cover: CurrentActivity, FindViews, Log.</summary>
		public DeviceEngine Engine { get; }

		/// <summary>Boots the app; a link arrives as the launch intent's data.</summary>
		public Device(string? link = null)
		{
			var url = ServerUrl.Value;
			Engine = DeviceEngine.Boot(typeof(EmployeeMobileApp).Assembly, null, link);
			var config = (AppConfiguration)EmployeeMobileApp.Container.Resolve<IAppConfiguration>();
			config["ApiUrl"] = url + "/graphql";
			config["SignInUrl"] = url + "/auth";
		}

		/// <summary>Runs device commands (tap, type, check, menu, back, swipe, wait, dump) and returns what they print.</summary>
		public string Run(params string[] lines) => string.Concat(lines.Select(Engine.Run));

		/// <summary>The current screen, as the dump command prints it.</summary>
		public string Dump() => Engine.Dump();

		/// <summary>Runs the main loop until a view with one of these ids is shown, 10 s at most; false if none is.</summary>
		public bool WaitFor(params string[] ids)
		{
			for (var n = 0; n < 200; n++)
			{
				if (Engine.CurrentActivity != null && ids.Any(id => Engine.FindViews(id).Count > 0))
					return true;
				Engine.Run("wait 50");
			}
			return false;
		}

		/// <summary>Types the username and password, taps sign-in and waits for the tab host or an alert.</summary>
		public void SignIn(string user, string password)
		{
			Run($"type login_username {user}", $"type login_password {password}", "tap login_sign_in_button");
			WaitFor("dashboard_label", "message");
		}

		private static string StartServer()
		{
			var server = VeldaniaServer.Program.Build(Array.Empty<string>());
			server.Urls.Add("http://127.0.0.1:0");
			server.Start();
			return server.Urls.First();
		}
	}
}

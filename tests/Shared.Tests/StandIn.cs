using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Shared.Source.Api.Veldania;
using Shared.Source.Config;
using Shared.Source.Platform;
using Shared.Source.Session;
using Shared.Source.Util.Extensions;

namespace Shared.Tests
{
	/// <summary>
	/// The stand-in server (stubs/VeldaniaServer, data.json) started in-process on a free loopback port, and the app's
	/// real AppConfiguration, UserAccessController and VeldaniaRepository pointed at it over in-memory stores.
	/// Dispose stops the server.
	/// </summary>
	public sealed class StandIn : IDisposable
	{
		/// <summary>Active; plans 41001 and 52002, and 63003 in conversion.</summary>
		public const string Avery = "avery.lane";
		/// <summary>Avery's password.</summary>
		public const string AveryPassword = "Harbor#2025";
		/// <summary>Active; plan 52002 only (Mutual brand).</summary>
		public const string Jordan = "jordan.reyes";
		/// <summary>Jordan's password.</summary>
		public const string JordanPassword = "Maple#2025";
		/// <summary>Active; only plan 63003, which is in conversion.</summary>
		public const string Morgan = "morgan.chen";
		/// <summary>Morgan's password.</summary>
		public const string MorganPassword = "Convert#2025";
		/// <summary>Locked: sign-in is refused with AccountLocked.</summary>
		public const string Casey = "casey.brook";
		/// <summary>Casey's password.</summary>
		public const string CaseyPassword = "Locked#2025";
		/// <summary>Sign-in is refused with PlanNotAvailable.</summary>
		public const string Riley = "riley.nguyen";
		/// <summary>Riley's password.</summary>
		public const string RileyPassword = "Riley#2025";
		/// <summary>Under maintenance: sign-in answers the maintenance notice.</summary>
		public const string Sam = "sam.ortiz";
		/// <summary>Sam's password.</summary>
		public const string SamPassword = "Maint#2025";

		private readonly WebApplication _server;

		/// <summary>The server's base address, e.g. http://127.0.0.1:41234.</summary>
		public string Url { get; }
		/// <summary>The server's settings; a key set here applies from the next request on (e.g. "Maintenance" = "true").</summary>
		public IConfiguration ServerSettings => _server.Configuration;
		/// <summary>The app's settings with ApiUrl and SignInUrl pointed at this server.</summary>
		public AppConfiguration Configuration { get; } = new AppConfiguration();
		/// <summary>The secure store the controller and repository share.</summary>
		public MemorySecureStore SecureStore { get; } = new MemorySecureStore();
		/// <summary>The settings store of the controller.</summary>
		public MemorySettingsStore SettingsStore { get; } = new MemorySettingsStore();
		/// <summary>The real sign-in controller.</summary>
		public UserAccessController UserAccess { get; }
		/// <summary>The real repository.</summary>
		public VeldaniaRepository Repository { get; }

		/// <summary>Starts the server with its command-line settings, e.g. "--AccessTokenSeconds=1" or "--Maintenance=true".</summary>
		public StandIn(params string[] serverArgs)
		{
			_server = VeldaniaServer.Program.Build(serverArgs, Path.Combine(AppContext.BaseDirectory, "data.json"));
			_server.Urls.Add("http://127.0.0.1:0");
			_server.StartAsync().GetAwaiter().GetResult();
			Url = _server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
			Configuration["ApiUrl"] = Url + "/graphql";
			Configuration["SignInUrl"] = Url + "/auth";
			UserAccess = new UserAccessController(Configuration, SecureStore, SettingsStore);
			Repository = new VeldaniaRepository(Configuration, SecureStore, UserAccess);
		}

		/// <summary>Signs in and selects the plan given, else the first of the account's plans as the login screen does.</summary>
		public void SignIn(string username, string password, long? planIid = null)
		{
			UserAccess.Login(username, password).Wait();
			Repository.InvalidateDashboardResponse();
			Repository.SetSelectedPlanIid(planIid ?? Repository.GetDashboardDataObservable().Wait().Plans.FilterAndSort().First().IId);
		}

		/// <summary>Stops the server.</summary>
		public void Dispose()
		{
			_server.StopAsync().GetAwaiter().GetResult();
			((IDisposable)_server).Dispose();
		}

		/// <summary>ISecureStore in memory; a missing key reads as null.</summary>
		public sealed class MemorySecureStore : ISecureStore
		{
			/// <summary>The stored strings by key.</summary>
			public Dictionary<string, string> Values { get; } = new();
			/// <inheritdoc />
			public void SetStringWithBiometricsLock(string key, string value) => Values[key] = value;
			/// <inheritdoc />
			public void SetString(string key, string value) => Values[key] = value;
			/// <inheritdoc />
			public string GetString(string key) => Values.TryGetValue(key, out var value) ? value : null!;
			/// <inheritdoc />
			public void RemoveString(string key) => Values.Remove(key);
		}

		/// <summary>ISettingsStore in memory; a missing key reads as false, the default number or null.</summary>
		public sealed class MemorySettingsStore : ISettingsStore
		{
			/// <summary>The stored values by key.</summary>
			public Dictionary<string, object> Values { get; } = new();
			/// <inheritdoc />
			public bool GetBool(string key) => Values.TryGetValue(key, out var value) && (bool)value;
			/// <inheritdoc />
			public void SetBool(string key, bool value) => Values[key] = value;
			/// <inheritdoc />
			public int GetInt(string key, int defaultVal = 0) => Values.TryGetValue(key, out var value) ? (int)value : defaultVal;
			/// <inheritdoc />
			public void SetInt(string key, int value) => Values[key] = value;
			/// <inheritdoc />
			public string GetString(string key) => Values.TryGetValue(key, out var value) ? (string)value : null!;
			/// <inheritdoc />
			public void SetString(string key, string value) => Values[key] = value;
		}
	}
}

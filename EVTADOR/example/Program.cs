/*
 * Runs a logon from the command line: checks the user and password against the users file, reports
 * the outcome through LoggingManager, and, only when an "External" connection string exists, asks
 * the database for its version. The exit code is 0 on success, 1 on a failed logon and 2 on a
 * failed query.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Principal;
using EVTADOR.DAL;
using EVTADOR.DAL.Abstracts;
using EVTADOR.Logging;
using EVTADOR.Security;
using EVTADOR.Settings;
using EVTADOR.Support;

namespace EVTADOR.Example
{
	/// <summary>
	/// mono bin/EVTADOR.Example.exe [user] [password]: logs the user on from the users file, logs
	/// the result through LoggingManager, and runs one query when a connection is configured.
	/// </summary>
	internal static class Program
	{
		private static int Main(string[] args)
		{
			// With one argument, only the user is given and the password stays "demo".
			string user = args.Length > 0 ? args[0] : "demo";
			string password = args.Length > 1 ? args[1] : "demo";
			// The file name comes from appSettings and is resolved against the application folder,
			// not the current directory.
			string usersFile = Path.Combine(AppUtility.AppPath, ConfigurationManager.AppSettings["UsersFile"]);

			ExceptionLoggingSettings logging = new ExceptionLoggingSettings();
			// Read before the logon, because both the failure branch and the success branch log
			// with these settings.
			logging.ReadSettings();

			XMLLogon logon = new XMLLogon(usersFile);
			try
			{
				IPrincipal principal = logon.GetPrincipal(logon.Authenticate(user, password));
				Console.WriteLine("{0} is logged on; administrator: {1}.", user, principal.IsInRole("Administrator"));
			}
			catch (AuthenticationException ex)
			{
				LoggingManager.Notify(new AgentFactory(), "Logon of " + user + " failed: " + ex.Message, logging);
				Console.WriteLine("Logon of {0} failed; logged to {1}.", user, Path.GetFullPath(logging.FileLog));
				return 1;
			}
			LoggingManager.Notify(new AgentFactory(), user + " logged on.", logging);
			Console.WriteLine("Logged to {0}.", Path.GetFullPath(logging.FileLog));

			if (ConfigurationManager.ConnectionStrings["External"] != null)
			{
				EVTADORAbstractFactory factory = EVTADORDataFactory.GetFactory();
				EVTADORRequest request = factory.GetRequest();
				request.Command.CommandText = "SELECT VERSION()";
				EVTADORScalar version = factory.ExecuteScalar(ref request);
				// A null result means the query failed, and the request passed by ref then holds
				// the exception.
				if (version == null)
				{
					Console.WriteLine("The query failed: {0}", request.Exception.Message);
					return 2;
				}
				Console.WriteLine("Database server version: {0}", version.ReturnedScalar);
			}
			return 0;
		}
	}
}

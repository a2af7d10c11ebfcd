/*
 * Turns command-line switches into a dictionary of named settings and passes it to
 * BusinessObjectGenerator.Run. Main parses the arguments once through GetParameters, which also
 * fills defaults for any setting that was not given. Generate then runs the generator and returns
 * 0 as the exit code when Run returns.
 */
namespace NHibernate.BusinessObjects.Generator
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;

	using NHibernate.BusinessObjects.CodeGenerator;

	/// <summary>
	/// This class is a simple console version of the BusinessObjectGenerator
	/// </summary>
	public static class Generator
	{
		/// <summary>
		/// This is the init routine.
		/// </summary>
		/// <param name="args">
		/// The arguments.
		/// </param>
		/// <returns>
		/// The exit code.
		/// </returns>
		public static int Main(string[] args)
		{
			IDictionary<string, string> parameters = GetParameters(args);
			return Generate(parameters);
		}

		private static IDictionary<string, string> GetParameters(IEnumerable<string> args)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			foreach (string arg in args)
			{
				// Splitting at the first colon keeps any later colons in the value, so "/t:C:\out"
				// yields the name "/t" and the value "C:\out". Arguments without a colon are
				// skipped.
				int index = arg.IndexOf(':');
				if (index < 0)
				{
					continue;
				}

				string commandName = arg.Substring(0, index).ToLowerInvariant();
				string commandValue = arg.Substring(index + 1);

				// Names are matched case-insensitively and unknown names are ignored. Giving one
				// setting twice, such as /t and /target, makes Add throw ArgumentException.
				switch (commandName)
				{
					case "/description":
					case "/d":
						parameters.Add("DescriptionFolder", commandValue.Trim('"'));
						break;

					case "/target":
					case "/t":
						parameters.Add("TargetFolder", commandValue.Trim('"'));
						break;

					case "/references":
					case "/r":
						parameters.Add("ReferenceFolder", commandValue.Trim('"'));
						break;

					case "/visualstudio":
					case "/vs":
						parameters.Add("VisualStudioVersion", commandValue.Trim('"'));
						break;

					case "/notifications":
					case "/n":
						parameters.Add("BuildNotifications", commandValue.Trim('"').ToLower());
						break;

					case "/ignore":
					case "/i":
						parameters.Add("Ignore", commandValue.Trim('"'));
						break;
				}
			}

			// Defaults are applied only after parsing and only for keys the switches did not set.
			// No switch sets Extension, so it is always "*.bo.xml".
			if (!parameters.ContainsKey("ReferenceFolder"))
			{
				parameters.Add("ReferenceFolder", GetAssemblyFolder());
			}

			if (!parameters.ContainsKey("Extension"))
			{
				parameters.Add("Extension", "*.bo.xml");
			}

			if (!parameters.ContainsKey("VisualStudioVersion"))
			{
				parameters.Add("VisualStudioVersion", "2010");
			}

			if (!parameters.ContainsKey("BuildNotifications"))
			{
				parameters.Add("BuildNotifications", "no");
			}

			if (!parameters.ContainsKey("Ignore"))
			{
				parameters.Add("Ignore", "");
			}

			return parameters;
		}

		private static string GetAssemblyFolder()
		{
			string assemblyFile = Assembly.GetExecutingAssembly().Location;
			return Path.GetDirectoryName(assemblyFile);
		}

		private static int Generate(IDictionary<string, string> parameters)
		{
			// Exceptions from Run propagate out of Main; otherwise the exit code is 0.
			BusinessObjectGenerator.Run(parameters);
			return 0;
		}
	}
}

/*
 * Turns XML descriptions into C# source files, one per businessObject element, and writes an
 * MSBuild project that compiles them together with every DLL found in a reference folder. Run
 * reads every setting from the parameters dictionary, so each key it indexes must be present. Each
 * class's Compile item and each DLL's Reference item are collected in one builder, which is then
 * inserted into the Project template.
 */
namespace NHibernate.BusinessObjects.CodeGenerator
{
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Xml.Linq;

	/// <summary>
	/// Writes a class for each business object described, and a project that compiles them.
	/// </summary>
	public static class BusinessObjectGenerator
	{
		/// <summary>
		/// Maps the Visual Studio year to the MSBuild tools version, which also becomes the target
		/// framework version; other years are absent, so the indexer throws KeyNotFoundException.
		/// </summary>
		private static readonly IDictionary<string, string> ToolsVersions = new Dictionary<string, string> { { "2008", "3.5" }, { "2010", "4.0" } };

		/// <summary>
		/// Generates the classes and the project.
		/// </summary>
		/// <param name="parameters">
		/// The parameters that the console generator fills.
		/// </param>
		public static void Run(IDictionary<string, string> parameters)
		{
			string version = ToolsVersions[parameters["VisualStudioVersion"]];
			// CreateDirectory also returns an existing folder, and FullName makes the project's
			// Compile paths relative to this absolute folder.
			string target = Directory.CreateDirectory(parameters["TargetFolder"]).FullName;
			bool notify = parameters["BuildNotifications"] == "yes";
			StringBuilder items = new StringBuilder();
			foreach (string file in Directory.GetFiles(parameters["DescriptionFolder"], parameters["Extension"]))
			{
				foreach (XElement businessObject in XDocument.Load(file).Descendants("businessObject"))
				{
					string fullName = (string)businessObject.Attribute("name");
					// Ignore holds exact full names separated by semicolons, so "T.Q" skips that
					// object but not "T.Q2".
					if (System.Array.IndexOf(parameters["Ignore"].Split(';'), fullName) >= 0)
					{
						continue;
					}

					// Names must contain a dot: "T.P" splits at index 1 into namespace "T" and
					// class "P".
					int dot = fullName.LastIndexOf('.');
					StringBuilder code = new StringBuilder();
					code.AppendFormat("namespace {0}\n{{\n\tpublic class {1}", fullName.Substring(0, dot), fullName.Substring(dot + 1));
					code.Append(notify ? " : System.ComponentModel.INotifyPropertyChanged\n\t{\n\t\tpublic virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;\n" : "\n\t{\n");
					foreach (XElement property in businessObject.Elements("property"))
					{
						// Argument {0} is the property name and {1} its type, so name N with type
						// int gives "public virtual int N { get; set; }".
						code.AppendFormat(notify ? NotifyingProperty : "\t\tpublic virtual {1} {0} {{ get; set; }}\n", (string)property.Attribute("name"), (string)property.Attribute("type"));
					}

					// Each object overwrites any earlier file with the same full name.
					File.WriteAllText(Path.Combine(target, fullName + ".cs"), code.Append("\t}\n}\n").ToString());
					items.AppendFormat("\n\t\t<Compile Include=\"{0}.cs\" />", fullName);
				}
			}

			foreach (string library in Directory.GetFiles(parameters["ReferenceFolder"], "*.dll"))
			{
				items.AppendFormat("\n\t\t<Reference Include=\"{0}\"><HintPath>{1}</HintPath></Reference>", Path.GetFileNameWithoutExtension(library), Path.GetFullPath(library));
			}

			// The version fills both ToolsVersion and TargetFrameworkVersion, e.g. "3.5" and
			// "v3.5".
			File.WriteAllText(Path.Combine(target, "BusinessObjects.csproj"), string.Format(Project, version, items));
		}

		/// <summary>
		/// Braces are doubled so string.Format leaves them literal, and doubled quotes are single
		/// quotes in a verbatim string.
		/// </summary>
		private const string NotifyingProperty = @"
		private {1} _{0};

		public virtual {1} {0}
		{{
			get {{ return _{0}; }}
			set {{ _{0} = value; if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(""{0}"")); }}
		}}
";

		private const string Project = @"<Project ToolsVersion=""{0}"" xmlns=""http://schemas.microsoft.com/developer/msbuild/2003"">
	<PropertyGroup>
		<OutputType>Library</OutputType>
		<TargetFrameworkVersion>v{0}</TargetFrameworkVersion>
		<OutputPath>bin\</OutputPath>
	</PropertyGroup>
	<ItemGroup>
		<Reference Include=""System"" />{1}
	</ItemGroup>
	<Import Project=""$(MSBuildToolsPath)\Microsoft.CSharp.targets"" />
</Project>
";
	}
}

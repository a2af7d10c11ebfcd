/*
 * Checks the console generator end to end by writing a description file into a temporary folder,
 * calling Main with switches, and reading back the generated class and project. The tests expect
 * short and long switch forms to name the same setting, switch names to ignore case, and quoted
 * paths to be unquoted.
 */
namespace NHibernate.BusinessObjects.Generator.Tests
{
	using System;
	using System.IO;
	using System.Linq;
	using Xunit;

	/// <summary>
	/// Runs the generator with arguments as a user types them.
	/// </summary>
	public class GeneratorTests
	{
		/// <summary>
		/// xUnit creates a new instance per test, so each test gets its own temporary folder.
		/// </summary>
		private readonly string root = Directory.CreateTempSubdirectory().FullName + "/";

		private string Generate(params string[] switches)
		{
			// T.Q has no properties and exists only to test the ignore switch.
			File.WriteAllText(root + "a.bo.xml", "<x><businessObject name='T.P'><property name='N' type='int'/></businessObject><businessObject name='T.Q'/></x>");
			// The description and target switches come after the caller's switches, and Main must
			// return 0.
			Assert.Equal(0, Generator.Main(switches.Concat(new[] { "/d:" + root, "/t:" + root + "o" }).ToArray()));
			return File.ReadAllText(root + "o/T.P.cs") + File.ReadAllText(root + "o/BusinessObjects.csproj");
		}

		[Fact]
		public void WritesClassesAndProject()
		{
			// An empty file is enough, since only the *.dll file name and path go into the
			// project.
			File.WriteAllText(Directory.CreateDirectory(root + "r").FullName + "/L.dll", "");
			string text = Generate("/n:yes", "/vs:2008", "/REFERENCES:\"" + root + "r\"", "/i:T.Q", "bare");
			Assert.Contains("namespace T\n{\n\tpublic class P", text);
			Assert.Contains("public virtual int N\n", text);
			Assert.Contains("PropertyChangedEventArgs(\"N\")", text);
			Assert.False(File.Exists(root + "o/T.Q.cs"));
			Assert.Contains("ToolsVersion=\"3.5\"", text);
			Assert.Contains("Compile Include=\"T.P.cs\"", text);
			Assert.Contains("<HintPath>" + root + "r/L.dll<", text);
		}

		[Fact]
		public void UsesDefaults()
		{
			string text = Generate();
			Assert.Contains("public virtual int N { get; set; }", text);
			Assert.DoesNotContain("PropertyChanged", text);
			Assert.Contains("ToolsVersion=\"4.0\"", text);
			// With no references switch, a HintPath ending in Generator.dll is still expected.
			Assert.Contains("Generator.dll<", text);
		}

		[Fact]
		public void RejectsRepeatedSwitch()
		{
			// /t and /target both set the target, so giving both must throw ArgumentException.
			Assert.Throws<ArgumentException>(() => Generator.Main(new[] { "/t:a", "/target:b" }));
		}
	}
}

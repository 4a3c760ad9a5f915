/*
 * Runs the entry point of the assembly named Program with no arguments, while an Idle handler
 * records and closes the first open form. It then checks that form's type and title, and calls the
 * private static Resolver through reflection. The exit code is the failure count.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

internal class Tests
{
	static int passed, failed;

	static void Check(string name, bool ok)
	{
		if (ok) passed++;
		else
		{
			failed++;
			Console.WriteLine("FAILED: " + name);
		}
	}

	[STAThread]
	static int Main()
	{
		Assembly program = Assembly.Load("Program");
		List<Form> shown = new List<Form>();
		// Idle keeps firing while a message loop runs, so any open form is captured and closed.
		Application.Idle += delegate
		{
			if (Application.OpenForms.Count == 0) return;
			shown.Add(Application.OpenForms[0]);
			Application.OpenForms[0].Close();
		};
		try
		{
			program.EntryPoint.Invoke(null, new object[] { new string[0] });
		}
		catch (Exception e)
		{
			// Invoke wraps the entry point's exception in TargetInvocationException, so the inner
			// one is printed.
			Console.WriteLine(e.InnerException);
		}
		// Unless exactly one form was captured, a blank Form fails the check without indexing an
		// empty list.
		Form viewer = shown.Count == 1 ? shown[0] : new Form();
		Check("viewer opens", viewer.GetType().FullName == "SMath.Viewer.Viewer" && viewer.Text == "Program - dac89d1d-4baa-45ab-8344-cfd60f15de33");

		MethodInfo resolver = program.GetType("Program").GetMethod("Resolver", BindingFlags.NonPublic | BindingFlags.Static);
		// The sender argument is passed as null.
		Func<string, object> resolve = name => resolver.Invoke(null, new object[] { null, new ResolveEventArgs(name) });
		Check("SMath.UI comes from \"temp\", cached", resolve("SMath.UI") == (object)viewer.GetType().Assembly);
		Check("satellite assemblies are skipped", resolve("SMath.UI.resources, Culture=de") == null && shown.Count == 1);

		Console.WriteLine("{0} passed, {1} failed", passed, failed);
		return failed;
	}
}

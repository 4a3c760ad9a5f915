/*
 * Starts a Windows Forms viewer whose dependent assemblies are loaded on demand from resources
 * embedded in the executable. Main hooks Resolver before StartViewer, so any assembly the runtime
 * cannot find is looked up by file name in the "temp" resource set, inflated when compression is
 * on, loaded from bytes and cached under a lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using SMath.UI;
//Referenced assemblies: mscorlib, System.Windows.Forms, System, SMath.UI, mscorlib, System.Drawing
internal class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		// Hooked before any viewer type is touched, so the SMath assemblies resolve through
		// Resolver.
		AppDomain.CurrentDomain.AssemblyResolve += Resolver;
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		StartViewer();
	}
	
	private static Assembly Resolver(object sender, ResolveEventArgs e)
	{
		lock(locker)
		{
			AssemblyName an = new AssemblyName(e.Name);
			string n = an.Name + ".dll";
			// Don't try to load localized resource styles.
			if (n.ToLower().EndsWith(".resources.dll")) return null; 
			try
			{
				if (assemblies.ContainsKey(n)) return assemblies[n];
				// A null entry is stored first, so a repeated or nested request for the same name
				// returns null instead of loading again.
				assemblies.Add(n, null);
				
				Assembly c = Assembly.GetExecutingAssembly();
				
				ResourceManager rm = new ResourceManager("temp", c);
				if (rm == null) MessageBox.Show(string.Format("No Resources found in '{0}'.", c.GetName().Name));
				object o = rm.GetObject(n);
				if (o == null) MessageBox.Show(string.Format("No '{0}' found in '{1}'.", n, c.GetName().Name));
				byte[] data = (byte[]) o;
				
				if (compressAssemblies)
				{
				using (MemoryStream stream = new MemoryStream())
				using (MemoryStream compStream = new MemoryStream(data))
				using (DeflateStream decompressStream = new DeflateStream(compStream, CompressionMode.Decompress, true))
				{
					int read;
					byte[] buffer = new byte[1024];
					// Copies the inflated output in 1024-byte chunks until Read returns 0.
					while ((read = decompressStream.Read(buffer, 0, buffer.Length)) != 0)
					{
						stream.Write(buffer, 0, read);
					}
					stream.Position = 0;
					data = new byte[stream.Length];
					stream.Read(data, 0, data.Length);
				}
				}
				
				Assembly a = Assembly.Load(data);
				
				// If loading fails, the null entry stays, so later requests for that name return
				// null without retrying.
				assemblies[n] = a;
				return a;
			}
			catch (Exception)
			{
				MessageBox.Show(string.Format("Unhandled exception while loading: '{0}'.", n));
				return null;
			}
		}
	}

	static readonly Dictionary<string, Assembly> assemblies = new Dictionary<string, Assembly>();
	static readonly object locker = new object();
	/// <summary>
	/// When false, resources hold raw assembly bytes. The same flag is passed to
	/// ViewerStarter.Init.
	/// </summary>
	static readonly bool compressAssemblies = false;
	
	public static void StartViewer()
	{
		SMath.Viewer.ViewerStarter.Init(Assembly.GetExecutingAssembly(), compressAssemblies);
		Application.Run(
		new SMath.Viewer.Viewer(String.Empty, // External LinkedBook
		true, // AutoHideButtons
		false, // UseHiddenScroll
		false, // Use custom file manager
		"dac89d1d-4baa-45ab-8344-cfd60f15de33", // Project Id
		null // Icon
		));
	}
}

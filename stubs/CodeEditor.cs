// Stands in for the text-editor library's highlighting set-up (Galvirel.Controls.CodeEditor.Document):
// a provider that reads a syntax-mode list from an assembly's manifest resource, and the manager
// that keeps the providers it is given. Nothing is highlighted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Galvirel.Controls.CodeEditor.Document
{
	/// <summary>One entry of a syntax-mode list: a mode's name, its file and the extensions it serves.</summary>
	public class SyntaxMode
	{
		public string Name { get; set; }
		public string FileName { get; set; }
		public string[] Extensions { get; set; }
	}

	/// <summary>
	/// Reads a list of the form &lt;SyntaxModes&gt;&lt;Mode name="…" extensions=".a;.b" file="…"/&gt;…&lt;/SyntaxModes&gt;.
	/// </summary>
	public class ResourceSyntaxModeProvider
	{
		private readonly List<SyntaxMode> syntaxModes = new List<SyntaxMode>();

		public IList<SyntaxMode> SyntaxModes
		{
			get { return syntaxModes.AsReadOnly(); }
		}

		public void LoadCallingSyntaxModes(string resourceName, Assembly assembly)
		{
			if (assembly == null) throw new ArgumentNullException("assembly");
			using (Stream _stream = assembly.GetManifestResourceStream(resourceName))
			{
				if (_stream == null)
					throw new System.Resources.MissingManifestResourceException("The syntax-mode list \"" + resourceName + "\" is not a resource of " + assembly.GetName().Name + ".");
				XmlDocument _doc = new XmlDocument();
				_doc.Load(_stream);
				foreach (XmlElement _mode in _doc.SelectNodes("/SyntaxModes/Mode"))
				{
					SyntaxMode _entry = new SyntaxMode();
					_entry.Name = _mode.GetAttribute("name");
					_entry.FileName = _mode.GetAttribute("file");
					_entry.Extensions = _mode.GetAttribute("extensions").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					syntaxModes.Add(_entry);
				}
			}
		}
	}

	/// <summary>The one manager that keeps the syntax-mode providers.</summary>
	public class HighlightingManager
	{
		private static readonly HighlightingManager manager = new HighlightingManager();
		private readonly List<ResourceSyntaxModeProvider> providers = new List<ResourceSyntaxModeProvider>();

		private HighlightingManager()
		{
		}

		public static HighlightingManager Manager
		{
			get { return manager; }
		}

		public IList<ResourceSyntaxModeProvider> SyntaxModeFileProviders
		{
			get { return providers.AsReadOnly(); }
		}

		public void AddSyntaxModeFileProvider(ResourceSyntaxModeProvider provider)
		{
			if (provider == null) throw new ArgumentNullException("provider");
			providers.Add(provider);
		}
	}
}

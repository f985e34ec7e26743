// Stands in for Plop2Drop.exe, the maker's converter of drop files kept under the old "plop"
// names, which can't be had: "Plop2Drop [-v] file.plop" writes file.drop beside it, with root
// <drop> and plop turned into drop in every element and attribute name and value.
using System;
using System.IO;
using System.Xml;

static class Plop2Drop
{
	static int Main(string[] args)
	{
		bool verbose = false;
		string file = null;
		foreach (string arg in args)
			if (arg == "-v")
				verbose = true;
			else
				file = arg;
		if (file == null)
		{
			Console.Error.WriteLine("Usage: Plop2Drop [-v] file.plop");
			return 2;
		}
		try
		{
			XmlDocument plop = new XmlDocument();
			plop.XmlResolver = null;
			plop.PreserveWhitespace = true;
			plop.Load(file);
			XmlDocument drop = new XmlDocument();
			drop.PreserveWhitespace = true;
			drop.AppendChild(Convert(drop, plop.DocumentElement));
			string dropFile = Path.ChangeExtension(file, ".drop");
			drop.Save(dropFile);
			if (verbose)
				Console.WriteLine("Converted " + file + " to " + dropFile);
			return 0;
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("Plop2Drop: " + e.Message);
			return 1;
		}
	}

	static string Rename(string text)
	{
		return text.Replace("plop", "drop").Replace("Plop", "Drop").Replace("PLOP", "DROP");
	}

	static XmlNode Convert(XmlDocument doc, XmlNode node)
	{
		switch (node.NodeType)
		{
			case XmlNodeType.Element:
				XmlElement element = doc.CreateElement(Rename(node.Name));
				foreach (XmlAttribute attribute in node.Attributes)
					element.SetAttribute(Rename(attribute.Name), Rename(attribute.Value));
				foreach (XmlNode child in node.ChildNodes)
					element.AppendChild(Convert(doc, child));
				return element;
			case XmlNodeType.Text:
				return doc.CreateTextNode(Rename(node.Value));
			case XmlNodeType.CDATA:
				return doc.CreateCDataSection(Rename(node.Value));
			default:
				return doc.ImportNode(node, true);
		}
	}
}

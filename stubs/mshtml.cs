// Stands in for the Internet Explorer HTML document COM interop (mshtml): only the document title
// and the body element's inner HTML/text, filled by the AxWebBrowser stand-in.
namespace mshtml
{
	/// <summary>An element of the document: only its inner markup and text.</summary>
	public class IHTMLElement
	{
		public string innerHTML { get; set; } = "";

		/// <summary>The inner markup with the tags removed and entities decoded.</summary>
		public string innerText
		{
			get
			{
				string _text = System.Text.RegularExpressions.Regex.Replace(innerHTML ?? "", "<[^>]*>", "");
				return System.Net.WebUtility.HtmlDecode(_text);
			}
		}
	}

	/// <summary>The document as its dispatch interface sees it.</summary>
	public class DispHTMLDocument
	{
		public string title { get; set; } = "";
		public IHTMLElement body { get; set; } = new IHTMLElement();
	}

	/// <summary>The document a browser hands out: the same object is also its DispHTMLDocument.</summary>
	public class HTMLDocument : DispHTMLDocument
	{
	}
}

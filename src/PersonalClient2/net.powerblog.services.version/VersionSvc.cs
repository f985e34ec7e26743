/*
 * A SOAP client whose three methods each send their arguments, in order, to the web-service
 * operation of the same name. Each casts the first value of the response to its own return type.
 */
using System;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace Galvirel.Applications.PowerBlog.PersonalClient2.net.powerblog.services.version
{
	/// <summary>
	/// Client of the version web service, which tells the newest version of a product and
	/// where to download it. Its address is the appSettings key "VersionSvc.Url".
	/// </summary>
	[WebServiceBinding(Name = "VersionSvcSoap", Namespace = VersionSvc.Ns)]
	public class VersionSvc : SoapHttpClientProtocol
	{
		/// <summary>
		/// Each operation's SOAPAction is this namespace plus the operation name, for example Ns +
		/// "getCurrentVersion".
		/// </summary>
		private const string Ns = "http://tempuri.org/";

		public VersionSvc()
		{
			// The address is read once, when the object is made, so later changes to the setting
			// do not reach an existing client.
			Url = ConfigurationSettings.AppSettings["VersionSvc.Url"];
		}

		[SoapDocumentMethod(Ns + "isCurrentVersion", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool isCurrentVersion(string key, string product, string version)
		{
			// Invoke blocks until the server answers; a SOAP fault from the server is thrown as a
			// SoapException.
			return (bool)Invoke("isCurrentVersion", new object[] { key, product, version })[0];
		}

		[SoapDocumentMethod(Ns + "getCurrentVersion", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string getCurrentVersion(string key, string product)
		{
			return (string)Invoke("getCurrentVersion", new object[] { key, product })[0];
		}

		[SoapDocumentMethod(Ns + "getCurrentDownloadURL", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string getCurrentDownloadURL(string key, string product)
		{
			return (string)Invoke("getCurrentDownloadURL", new object[] { key, product })[0];
		}
	}
}

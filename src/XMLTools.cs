/*
 * Parses an XML string and passes each child of the root element to a callback as its name and
 * inner text, skipping comments.
 */
using System;
using System.Xml;

public class XMLTools
{

	public XMLTools()
	{
	}


	public static void GetXML(string _str,Action<string,string> _cb)
	{
		XmlDocument xml = new XmlDocument();
		xml.XmlResolver = null;

		xml.LoadXml(XmlFix(_str));

		XmlNodeList nodeList = xml.DocumentElement.ChildNodes;

		foreach(XmlNode xn in nodeList)
		{
			if(xn.Name == "#comment")
			{
				continue;
			}
			_cb(xn.Name,xn.InnerText);
		}
	}

	private static string XmlFix(string _str)
	{
		// Drops anything before the first '<', and when there is no '<' the empty result makes
		// LoadXml throw.
		int num = _str.IndexOf("<");
		if(num == -1)
		{
			return String.Empty;
		}

		return _str.Substring(num,_str.Length -num);
	}
}

/*
 * List that serializes to XML as its items written one after another with an XmlSerializer for T,
 * and reads them back the same way.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

namespace Galvitix.Core.Serialization
{
	[Serializable]
	public class SerializableList<T> : List<T>, IXmlSerializable
	{
		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			Clear();
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			// A self-closing element means an empty list; reading past it leaves the reader after
			// the element, as in the non-empty case.
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return;
			}
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				this.Add((T)serializer.Deserialize(reader));
			}
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			foreach (T item in this)
			{
				serializer.Serialize(writer, item);
			}
		}

		#endregion
	}
}

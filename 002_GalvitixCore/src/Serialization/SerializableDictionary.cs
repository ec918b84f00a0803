/*
 * Makes a Dictionary readable and writable by XmlSerializer, storing each entry as an Item element
 * that holds a Key element and a Value element. Each key and value is serialized with an
 * XmlSerializer for its own type. The class also keeps the serialization constructor for binary
 * formatting.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Galvitix.Core.Serialization
{
	[Serializable]
	public class SerializableDictionary<TKey, TValue>
		: Dictionary<TKey, TValue>, IXmlSerializable
	{
		#region Constructors

		public SerializableDictionary()
		{
		}

		public SerializableDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(System.Xml.XmlReader reader)
		{
			XmlSerializer keySerializer = new XmlSerializer(typeof (TKey));
			XmlSerializer valueSerializer = new XmlSerializer(typeof (TValue));

			// The reader starts on the wrapper element; an empty one such as <Dict/> is consumed
			// by Read and leaves the dictionary unchanged.
			bool wasEmpty = reader.IsEmptyElement;
			reader.Read();

			if (wasEmpty)
				return;

			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.ReadStartElement("Item");
				reader.ReadStartElement("Key");
				TKey key = (TKey) keySerializer.Deserialize(reader);
				reader.ReadEndElement();
				reader.ReadStartElement("Value");
				TValue value = (TValue) valueSerializer.Deserialize(reader);
				reader.ReadEndElement();

				// For a duplicate key the first value read is kept, and later ones are dropped
				// without error.
				if (!ContainsKey(key))
				{
					Add(key, value);
				}

				reader.ReadEndElement();
				// Skips whitespace so the loop test sees the next Item or the closing tag.
				reader.MoveToContent();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Writes only the Items; the enclosing element is written by the serializer that calls
		/// this method.
		/// </summary>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			XmlSerializer keySerializer = new XmlSerializer(typeof (TKey));
			XmlSerializer valueSerializer = new XmlSerializer(typeof (TValue));

			foreach (TKey key in Keys)
			{
				writer.WriteStartElement("Item");
				writer.WriteStartElement("Key");
				keySerializer.Serialize(writer, key);
				writer.WriteEndElement();
				writer.WriteStartElement("Value");
				TValue value = this[key];
				valueSerializer.Serialize(writer, value);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
		#endregion
	}
}

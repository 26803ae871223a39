using System;
using System.Xml.Serialization;

namespace BRINELIX.Tools.Scanner
{
	public abstract class SettingsSerializerBase : XmlSerializer
	{
		protected override System.Xml.Serialization.XmlSerializationReader CreateReader()
		{
			return new XmlSerializationReaderSettings();
		}

		protected override System.Xml.Serialization.XmlSerializationWriter CreateWriter()
		{
			return new XmlSerializationWriterSettings();
		}
	}

	//---------------------------------------------------------------------------------
	// You must edit the following SettingsSerializer class, and replace all uses of 
	// the token Settings it contains with the name of the XSD-generated class that 
	// you want to serialize to XML using this serializer class. 
	// Do not edit any other part of this file.
	//---------------------------------------------------------------------------------
	public sealed class SettingsSerializer : SettingsSerializerBase
	{
		public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader)
		{
			return xmlReader.IsStartElement("Settings", "");
		}

		protected override Object Deserialize(System.Xml.Serialization.XmlSerializationReader reader)
		{
			try
			{
				return ((XmlSerializationReaderSettings)reader).ReadSettings();
			}
			catch (System.Xml.XmlException)
			{
				return null;
			}
		}

		protected override void Serialize(Object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer)
		{
			((XmlSerializationWriterSettings)writer).WriteSettings(objectToSerialize);
		}
	}
}

using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Expand.Data
{
/// <summary>
/// Object that holds the field (Property) that has been modified, the new value and some txt info (info supported by attribute.
/// </summary>
[Serializable]
public class AuditItem
{
	private string _propertyName;
	private string _newValue;
	/// <summary>
	/// CreatedOn and CreatedBy are not written to XML; they are set from the stored record when the
	/// collection is loaded.
	/// </summary>
	private DateTime _createdOn;
	private string _createdBy;

	/// <summary>
	/// The name (Caption) of the property that was changed.
	/// </summary>
	[XmlAttribute("p")]
	public string PropertyName
	{
		get { return _propertyName; }
		set { _propertyName = value; }
	}

	/// <summary>
	/// String representation of the property value that has changed.
	/// </summary>
	[XmlAttribute("v")]
	public string NewValue
	{
		get { return _newValue; }
		set { _newValue = value; }
	}

	/// <summary>
	/// Local time that the audit was created (unique for each transaction).
	/// </summary>
	[XmlIgnore]
	public DateTime CreatedOn
	{
		get { return _createdOn; }
		set { _createdOn = value; }
	}

	/// <summary>
	/// Username that the audit was created by.
	/// </summary>
	[XmlIgnore]
	public string CreatedBy
	{
		get { return _createdBy; }
		set { _createdBy = value; }
	}

	/// <summary>
	/// Deserialization constructor.
	/// </summary>
	public AuditItem()
	{ }

	/// <summary>
	/// Constructor.
	/// </summary>
	public AuditItem(string propertyName, string value)
	{
		this.PropertyName = propertyName;
		this.NewValue = value;
	}
}

/// <summary>
/// This is a collection of AuditItems that contains all the information about
/// a specific Audit that occurred in the system on a single business object
/// </summary>
[Serializable]
public class AuditItemCollection : BindingList<AuditItem>
{
	/// <summary>
	/// Deserialization constructor.
	/// </summary>
	public AuditItemCollection()
	{ }

	/// <summary>
	/// Class constructor that translates an XML representation of the collection
	/// </summary>
	public AuditItemCollection(string xml, string CreatedBy, DateTime CreatedOn)
	{
		// Unreadable XML gives an empty collection, never null, so the null check only guards that
		// path.
		AuditItemCollection items = GetCollectionFromXML(xml);
		if (items == null)
			return;

		foreach (AuditItem item in items)
		{
			this.Add(item);
			// Each item gets the record's user and time, since the XML holds neither.
			item.CreatedBy = CreatedBy;
			item.CreatedOn = CreatedOn;
		}
	}

	/// <summary>
	/// Get the XML representation of the collection.
	/// </summary>
	public string GetXML()
	{
		XmlSerializerNamespaces xShemaInstance = new XmlSerializerNamespaces();
		// An empty prefix and namespace stop the serializer writing xsi/xsd declarations, keeping
		// the stored XML minimal.
		xShemaInstance.Add("", "");

		XmlSerializer xSer = new XmlSerializer(typeof(AuditItemCollection), "");
		string retVal = "";
		using (MemoryStream msXML = new MemoryStream())
		{
			xSer.Serialize(msXML, this, xShemaInstance);
			msXML.Flush();
			// The stream must go back to the start before reading, or the reader gets nothing.
			msXML.Seek(0, SeekOrigin.Begin);
			using (StreamReader sr = new StreamReader(msXML))
			{
				retVal = sr.ReadToEnd();
			}
		}

		return retVal;
	}

	/// <summary>
	/// Get a collection from its XML representation.
	/// </summary>
	public static AuditItemCollection GetCollectionFromXML(string xml)
	{
		XmlSerializer xSer = new XmlSerializer(typeof(AuditItemCollection));
		try
		{
			using (StringReader reader = new StringReader(xml))
			{
				return (AuditItemCollection)xSer.Deserialize(reader);
			}
		}
		catch { }
		return new AuditItemCollection();
	}
}
} // namespace Expand.Data

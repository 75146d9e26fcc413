/*
 * Holds a record of one data export (who exported, when, which table, how many rows, the filter
 * and the kind of export) and converts it to and from XML. Every property maps to an XML
 * attribute, so GetXML produces a single element carrying attributes, and FromXML reads that same
 * shape back. FromXML never throws: unreadable input yields a record with default values instead.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Expand.Data
{
    [Serializable()]
    public class AuditMonitorExportItem
    {
        private string _exportedBy;
        [XmlAttribute("ExportedBy")]
        public string ExportedBy
        {
            get { return _exportedBy; }
            set { _exportedBy = value; }
        }

        private DateTime _exportedOn;
        [XmlAttribute("ExportedOn")]
        public DateTime ExportedOn
        {
            get { return _exportedOn; }
            set { _exportedOn = value; }
        }

        private string _tableExported;
        [XmlAttribute("TableExported")]
        public string TableExported
        {
            get { return _tableExported; }
            set { _tableExported = value; }
        }

        private int _rowsExported;
        [XmlAttribute("RowsExported")]
        public int RowsExported
        {
            get { return _rowsExported; }
            set { _rowsExported = value; }
        }

        private string _filterUsed;
        [XmlAttribute("FilterUsed")]
        public string FilterUsed
        {
            get { return _filterUsed; }
            set { _filterUsed = value; }
        }


        private string _exportType;
        [XmlAttribute("ExportType")]
        public string ExportType
        {
            get { return _exportType; }
            set { _exportType = value; }
        }

        /// <summary>
        /// Creates a new AuditMonitorExportItem instance.
        /// </summary>
        public AuditMonitorExportItem()
        {
        }

        /// <summary>
        /// Serializes into a MemoryStream, rewinds it and reads it back as text, and disposing the
        /// StreamReader also closes the stream. The empty prefix-to-namespace entry suppresses the
        /// usual xsi and xsd namespace declarations on the root element. String properties that are
        /// null produce no attribute.
        /// </summary>
        public string GetXML()
        {
            XmlSerializerNamespaces xns = new XmlSerializerNamespaces();
            xns.Add("", "");
            XmlSerializer s = new XmlSerializer(typeof(AuditMonitorExportItem), "");
            MemoryStream ms = new MemoryStream();
            s.Serialize(ms, this, xns);
            ms.Flush();
            ms.Seek(0, SeekOrigin.Begin);
            using (StreamReader sr = new StreamReader(ms))
            {
                string result = sr.ReadToEnd();
                return result;
            }
        }

        public static AuditMonitorExportItem FromXML(string xml)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(AuditMonitorExportItem));
            try
            {
                using (TextReader textReader = new StringReader(xml))
                {
                    AuditMonitorExportItem result = (AuditMonitorExportItem)deserializer.Deserialize(textReader);
                    return result;
                }
            }
            catch (Exception)
            {
                //always return new AuditMonitorExportItem
            }
            // Reached when deserialization throws, including for null or malformed xml. Callers
            // then get a record with null strings, zero rows and DateTime.MinValue rather than an
            // exception.
            return new AuditMonitorExportItem();
        }
    }
}

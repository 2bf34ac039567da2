/*
 * Rewrites one node's text in an XML file, loading and saving the whole file on each call.
 */
using System.Xml;

namespace BrisaTec.Library {
    public class XmlHelper {
        private string xmlFile;

        public XmlHelper( string xmlFile ) {
            this.xmlFile = xmlFile;
        }

        public void SetNodeValue( string xpath, string value ) {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load( xmlFile );
            // If the XPath matches no node, this line throws before Save runs, so the file is left
            // as it was.
            xmlDoc.SelectSingleNode( xpath ).InnerText = value;
            xmlDoc.Save( xmlFile );
        }
    }
}

/*
 * Extracts the text of the first d:ApplicationConnectionId element from an XML string;
 * SapClientHelper calls the static getConnectionId after registering a connection.
 */
using System.IO;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FenviLix
{
    class Parser
    {
        private static string _xmlData;
        public Parser(string xmlData)
        {
            _xmlData = xmlData;
        }

        public static string getConnectionId(string _xmlData)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(_xmlData)))
            {
                // If no such element exists, the reader ends at end of input and the next read
                // throws.
                reader.ReadToFollowing("d:ApplicationConnectionId");
                return reader.ReadElementContentAsString();
            }
        }
    }

}

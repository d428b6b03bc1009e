/*
 * Converts objects to and from XML text with XmlSerializer, using UTF-8 byte arrays held in memory
 * to pass between strings and streams. SerializeObject writes through an XmlTextWriter into a
 * MemoryStream and decodes the bytes. Any exception there is logged to the Unity console and
 * turned into an empty string. DeserializeObject encodes the string back to bytes and reads it
 * with no XML resolver, and its exceptions reach the caller.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System;

public class Serialization {
    private static string UTF8ByteArrayToString(byte[] characters) {
        UTF8Encoding encoding = new UTF8Encoding();
        string constructedString = encoding.GetString(characters);
        return constructedString;
    }
    
    private static byte[] StringToUTF8ByteArray(string pXmlString) {
        UTF8Encoding encoding = new UTF8Encoding();
        byte[] byteArray = encoding.GetBytes(pXmlString);
        return byteArray;
    }

    public static string SerializeObject<T>(T obj) {
        try {
            string xmlString = null;
            MemoryStream memoryStream = new MemoryStream();
            XmlSerializer xs = new XmlSerializer(typeof(T));
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
            xs.Serialize(xmlTextWriter, obj);
            // BaseStream is the MemoryStream passed to the writer above, so ToArray returns
            // everything serialized into it.
            memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
            xmlString = UTF8ByteArrayToString(memoryStream.ToArray());
            return xmlString;
        } catch (Exception ex) {
            UnityEngine.Debug.Log(ex.GetBaseException().Message+" "+ex.GetBaseException().StackTrace);
            return string.Empty;
        }
    }
    public static T DeserializeObject<T>(string xml) {
        XmlSerializer xs = new XmlSerializer(typeof(T));
        MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(xml));
        XmlReaderSettings readerSettings = new XmlReaderSettings();
        // With no resolver, external DTDs and entities that the XML references are not fetched.
        readerSettings.XmlResolver = null;
        return (T)xs.Deserialize(XmlReader.Create(memoryStream, readerSettings));
    }



}

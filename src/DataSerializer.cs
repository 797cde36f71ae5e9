/*
 * Saves one object as UTF-8 XML to a single file in the persistent data folder, named after the
 * project folder, then reads it back as a requested type or deletes it. Save, Load and Delete all
 * get their path from getFilePath, so there is one save slot and each save replaces the last.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;


public class DataSerializer
{

	public static void Save(System.Object pObject)
	{
        Save(pObject, getFilePath());
    }

    public static T Load<T>()
    {
        // Delegates to the private overload, which returns null when no save file exists.
        return (T)Load<T>(getFilePath());
    }

    private static void Save(System.Object pObject, string filePath)
    {
        // FileMode.Create truncates an existing file, so the old contents are overwritten rather
        // than appended to.
        using (Stream stream = File.Open(filePath, FileMode.Create))
        if (stream != null)
        {
            String xmlizedString = SerializeObject(pObject);
            StreamWriter streamWrite = new StreamWriter(stream);
            streamWrite.Write(xmlizedString);
            // Closing the writer flushes its buffered text into the file before the using block
            // ends.
            streamWrite.Close();
        }
    }

    private static System.Object Load<T>(string filePath)
    {
        if (File.Exists(filePath))
        {
            using (StreamReader streamRead = File.OpenText(filePath))
            {
                string xmlizedString = streamRead.ReadToEnd();
                return DeserializeObject<T>(xmlizedString);
            }
        }

        return null;
    }

    private static string SerializeObject(System.Object pObject)
    {
        MemoryStream memoryStream = new MemoryStream();
        // Uses the object's runtime type, while loading builds its serializer from T instead.
        XmlSerializer xs = new XmlSerializer(pObject.GetType());
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8 );
        xs.Serialize(xmlTextWriter, pObject);
        memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
        String xmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
        return xmlizedString;
    }

    private static System.Object DeserializeObject<T>(string pXmlizedString)
    {
        XmlSerializer xs = new XmlSerializer(typeof(T));
        MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
        XmlReaderSettings settings = new XmlReaderSettings();
        // Refusing DTDs and setting no resolver keeps the reader from expanding entities or
        // fetching external resources; a file with a DOCTYPE makes deserialization fail with an
        // exception.
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;
        using (XmlReader xmlReader = XmlReader.Create(memoryStream, settings))
        {
            return xs.Deserialize(xmlReader);
        }
    }

    private static String UTF8ByteArrayToString(Byte[] data)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        String constructedString = encoding.GetString(data);
        return (constructedString);
    }

    private static Byte[] StringToUTF8ByteArray(String data)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        Byte[] byteArray = encoding.GetBytes(data);
        return byteArray;
    }

    private static string getFilePath()
    {
        // Get Project Name
        string dataPath = Application.dataPath;
        string[] folders = dataPath.Split('/');
        // Takes the second-to-last path segment: a dataPath ending in "/MyGame/Assets" yields
        // "MyGame", so the file becomes persistentDataPath/MyGame.sav.
        string projectName = folders[folders.Length-2];

        // Note: can't use resource folder (read-only)
        string filePath = Application.persistentDataPath + "/" + projectName +".sav";
        return filePath;
    }

    public static void Delete()
    {
        string filePath = DataSerializer.getFilePath();
        FileInfo info = new FileInfo(filePath);

        if (info.Exists == true)
        {
            info.Delete();
        }
        else
        {
            // A missing file is only logged as an error; nothing is thrown.
            Debug.LogError("Serialized object does not exist: " + filePath);
        }

    }
}

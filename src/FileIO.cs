/*
 * Writes a string to a file and reads a whole file back as text through two static helpers;
 * writing replaces any earlier file content, and each helper closes its stream before returning.
 */
using System.IO;

public class FileIO {
    public static void writeToFile (string data, string filePath) {
        var streamWriter = new StreamWriter(filePath);
        streamWriter.Write(data);
        streamWriter.Close();
    }
    public static string readFromFile (string filePath) {
        var streamReader = new StreamReader(filePath);
        var value = streamReader.ReadToEnd();
        streamReader.Close();

        return value;                      
    }

   

}

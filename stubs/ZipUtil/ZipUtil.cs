// Stand-in for the UnityZip plugin's ZipUtil (the native plugin is not here), with System.IO.Compression.
using System.IO;
using System.IO.Compression;

public class ZipUtil
{
    /// <summary>
    /// Unpacks the archive into the folder, over existing files. A missing archive unpacks nothing;
    /// a damaged one is reported as an IOException.
    /// </summary>
    public static void Unzip(string zipFilePath, string location)
    {
        if (!File.Exists(zipFilePath)) return;
        try
        {
            ZipFile.ExtractToDirectory(zipFilePath, location, true);
        }
        catch (InvalidDataException e)
        {
            throw new IOException(e.Message, e);
        }
    }
}

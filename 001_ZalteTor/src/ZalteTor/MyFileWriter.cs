/*
 * Saves a PDFium document to a file by handing this object to FPDF_SaveAsCopy, whose write
 * callback copies each unmanaged block into a FileStream opened in the constructor. SaveAs closes
 * that stream, so each instance saves only once.
 */
using PDFiumCore;
using System.Runtime.InteropServices;

namespace ZalteTor;

public class MyFileWriter : FPDF_FILEWRITE_
{
    FileStream fileStream;

    public MyFileWriter(string path)
    {
        Version = 1;
        // FileMode.Create truncates any existing file at the path.
        fileStream = new FileStream(path, FileMode.Create);
    }

    public void SaveAs(FpdfDocumentT doc)
    {
        try
        {
            // Copies size bytes from native memory into a managed array before writing; returning
            // 1 tells PDFium the block succeeded.
            WriteBlock ??= (_, data, size) =>
            {
                var buffer = new byte[size];
                Marshal.Copy(data, buffer, 0, (int)size);
                fileStream?.Write(buffer, 0, (int)size);
                return 1;
            };
            var result = fpdf_save.FPDF_SaveAsCopy(doc, this, flags: 1);
            if (fileStream != null)
            {
                fileStream.Flush();
                fileStream.Close();
                fileStream.Dispose();
            }
            // The stream is already closed here, so a failed save leaves the partial file behind.
            if (result == 0)
            {
                throw new IOException("PDFium failed to save the document.");
            }
        }
        catch
        {
            // Releases the file handle on any error, then rethrows.
            fileStream?.Dispose();
            throw;
        }
    }
}

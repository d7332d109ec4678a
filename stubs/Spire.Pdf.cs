// Stand-in for Spire.Pdf, which no registry here serves. It is a renderer stand-in that does not
// convert: it keeps the XPS document it loads and writes it out unconverted. Not the vendor's code.
using System.IO;

namespace Spire.Pdf
{
    public enum FileFormat
    {
        PDF
    }

    public class PdfDocument
    {
        private byte[] document;

        public void LoadFromXPS(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            document = copy.ToArray();
        }

        public void SaveToFile(string fileName, FileFormat fileFormat) => File.WriteAllBytes(fileName, document);
    }
}

namespace Spire.Pdf.Graphics
{
    // The program imports this namespace and uses nothing from it.
    internal static class NamespaceMarker { }
}

namespace Spire.Pdf.Annotations.Appearance
{
    // The program imports this namespace and uses nothing from it.
    internal static class NamespaceMarker { }
}

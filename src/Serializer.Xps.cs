using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;

static partial class Serializer
{
    /// <summary>
    /// The document laid out on pages of width x height (1/96 inch) as an XPS package in memory,
    /// positioned at its start.
    /// </summary>
    public static MemoryStream WritePaginator(FlowDocument document, int width, int height)
    {
        MemoryStream stream = new MemoryStream();
        using (Package package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite))
        using (XpsDocument xps = new XpsDocument(package))
        {
            DocumentPaginator paginator = ((IDocumentPaginatorSource)document).DocumentPaginator;
            paginator.PageSize = new Size(width, height);
            XpsDocument.CreateXpsDocumentWriter(xps).Write(paginator);
        }
        stream.Position = 0;
        return stream;
    }
}

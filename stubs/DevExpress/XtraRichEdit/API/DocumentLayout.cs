// Stand-in for DevExpress RichEdit: RTF→HTML through RtfPipe and a plain-text PDF through PDFsharp, no layout of images.
using System.Drawing;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit.API.Layout
{
    public enum LayoutType
    {
        Paragraph,
        TableRow
    }

    /// <summary>The layout of a document; this stand-in computes none.</summary>
    public class DocumentLayout
    {
        internal DocumentLayout()
        {
        }

        /// <summary>Always null: there is no page layout to look elements up in.</summary>
        public LayoutElement GetElement(DocumentPosition position, LayoutType type)
        {
            return null;
        }
    }

    public class LayoutElement
    {
        internal LayoutElement(Rectangle bounds)
        {
            Bounds = bounds;
        }

        /// <summary>Bounds in twips.</summary>
        public Rectangle Bounds { get; }
    }
}

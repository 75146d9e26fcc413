// Stand-in for DevExpress RichEdit: RTF→HTML through RtfPipe and a plain-text PDF through PDFsharp, no layout of images.
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.XtraRichEdit.API.Native
{
    /// <summary>The document held by a RichEditDocumentServer: its properties, its (always empty) images and its one section.</summary>
    public class Document
    {
        private readonly Section section = new Section();

        internal Document()
        {
        }

        public DocumentProperties DocumentProperties { get; } = new DocumentProperties();

        /// <summary>Empty: this stand-in does not lay out images.</summary>
        public IEnumerable<DocumentImage> Images
        {
            get { return new DocumentImage[0]; }
        }

        /// <summary>The section at the position; the document has a single section.</summary>
        public Section GetSection(DocumentPosition position)
        {
            return section;
        }
    }

    public class DocumentProperties
    {
        public string Title { get; set; }
    }

    /// <summary>A section: an A4 page with one-inch side margins, in document units (1/300 inch).</summary>
    public class Section
    {
        public SectionPage Page { get; } = new SectionPage();
        public SectionMargins Margins { get; } = new SectionMargins();
    }

    public class SectionPage
    {
        /// <summary>A4 width: 210 mm in document units.</summary>
        public float Width { get; } = 210f / 25.4f * 300f;
    }

    public class SectionMargins
    {
        public float Left { get; } = 300f;
        public float Right { get; } = 300f;
    }

    public class DocumentImage
    {
        internal DocumentImage(DocumentRange range, SizeF size)
        {
            Range = range;
            Size = size;
        }

        public DocumentRange Range { get; }

        /// <summary>Size in document units.</summary>
        public SizeF Size { get; }

        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
    }

    public class DocumentRange
    {
        internal DocumentRange(DocumentPosition start)
        {
            Start = start;
        }

        public DocumentPosition Start { get; }
    }

    /// <summary>A position in the document; only images carry one, and this stand-in has none.</summary>
    public class DocumentPosition
    {
        internal DocumentPosition()
        {
        }
    }
}

// Stand-in for DevExpress RichEdit: RTF→HTML through RtfPipe and a plain-text PDF through PDFsharp, no layout of images.
using System.IO;
using PdfSharp.Fonts;

namespace DevExpress.XtraRichEdit
{
    /// <summary>Maps every font family to DejaVu Sans (regular or bold) from Debian's fonts-dejavu-core.</summary>
    internal sealed class DejaVuFontResolver : IFontResolver
    {
        private const string FontDirectory = "/usr/share/fonts/truetype/dejavu/";
        private static readonly object sync = new object();

        /// <summary>Installs the resolver once, unless another one is already set.</summary>
        public static void EnsureInstalled()
        {
            lock (sync)
            {
                if (GlobalFontSettings.FontResolver == null)
                {
                    GlobalFontSettings.FontResolver = new DejaVuFontResolver();
                }
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans", false, isItalic);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(FontDirectory + faceName + ".ttf");
        }
    }
}

// Stand-in for DevExpress RichEdit: RTF→HTML through RtfPipe and a plain-text PDF through PDFsharp, no layout of images.
namespace DevExpress.Office.Utils
{
    public static class Units
    {
        /// <summary>Twips (1/1440 inch) to document units (1/300 inch).</summary>
        public static int TwipsToDocuments(int value)
        {
            return value * 300 / 1440;
        }
    }
}

/*
 * Wraps a PdfSharp PDF document as Grasshopper goo that is valid whenever it holds one.
 */
using Grasshopper.Kernel.Types;
using PdfSharp.Pdf;

namespace ElviDex.Public.Grasshopper.Parameters
{
    /// <summary>
    /// Goo holding a PDF document.
    /// </summary>
    public class GrasshopperPdfDocumentGoo : GH_Goo<PdfDocument>
    {
        public GrasshopperPdfDocumentGoo() { }

        public GrasshopperPdfDocumentGoo(PdfDocument document) : base(document) { }

        public override bool IsValid => Value != null;

        public override string TypeName => "PDF Document";

        public override string TypeDescription => "A PDF document";

        public override IGH_Goo Duplicate()
        {
            // Unlike the bitmap goo, the duplicate shares the same document instance, so a change
            // made through one shows in both.
            return new GrasshopperPdfDocumentGoo(Value);
        }

        public override string ToString()
        {
            return IsValid ? $"PDF Document ({Value.PageCount} pages)" : $"Invalid {TypeName}";
        }
    }
}

// Stand-in for the RadaeePDF reader library (Com.Radaee.*), a licensed PDF renderer that is not
// rebuilt here. Its licence check refuses every key, so no document ever opens.
using System;
using System.IO;
using Android.Content;
using Android.Views;

namespace Com.Radaee.Pdf
{
    public static class Global
    {
        internal static bool Licensed { get; private set; }
        public static bool DebugMode { get; set; }

        /// <summary>No key is valid for this stand-in: the licence is always refused.</summary>
        public static bool Init(Context act, int licenseType, string companyName, string mail, string serial)
        {
            Licensed = false;
            return Licensed;
        }

        public static void RemoveTmp() { }
    }

    public class Document
    {
        public const int ErrorLicence = -3;
        public const int ErrorOpen = -1;

        public interface IPDFStream { }

        /// <summary>0 when opened; without a licence, or with a stream that did not open, an error code.</summary>
        public int OpenStream(IPDFStream stream, string password)
        {
            if (!Global.Licensed) return ErrorLicence;
            return (stream as Util.PDFStreamBase)?.IsOpen == true ? 0 : ErrorOpen;
        }

        public void Close() { }
    }

    public class Page
    {
        public class Annotation { }
    }
}

namespace Com.Radaee.Util
{
    public abstract class PDFStreamBase : Pdf.Document.IPDFStream
    {
        public bool IsOpen { get; protected set; }
        public void Close() => IsOpen = false;
    }

    public class PDFFileStream : PDFStreamBase
    {
        public bool Open(string path) => IsOpen = File.Exists(path);
    }

    public class PDFHttpStream : PDFStreamBase
    {
        public bool Open(string url) => IsOpen = Uri.IsWellFormedUriString(url, UriKind.Absolute);
    }
}

namespace Com.Radaee.View
{
    public class VPage { }
    public class PDFLayout { }
}

namespace Com.Radaee.Reader
{
    public class PDFLayoutView : Android.Views.View
    {
        public PDFLayoutView(Context context) : base(context) { }
        public void PDFOpen(Pdf.Document doc, IPDFLayoutListener listener) { }
        public void PDFPerformAnnot() { }

        public interface IPDFLayoutListener
        {
            void OnPDFAnnotTapped(Com.Radaee.View.VPage p0, Pdf.Page.Annotation p1);
            void OnPDFBlankTapped();
            bool OnPDFDoubleTapped(Com.Radaee.View.PDFLayout p0, float p1, float p2);
            void OnPDFOpen3D(string p0);
            void OnPDFOpenAttachment(string p0);
            void OnPDFOpenJS(string p0);
            void OnPDFOpenMovie(string p0);
            void OnPDFOpenSound(int[] p0, string p1);
            void OnPDFOpenURI(string p0);
            void OnPDFPageChanged(int p0);
            void OnPDFPageModified(int p0);
            void OnPDFSelectEnd(string p0);
            void OnPDFZoomEnd();
            void OnPDFZoomStart();
        }
    }
}

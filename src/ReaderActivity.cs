/*
 * Opens a drug's specification PDF in a full-screen viewer built on the PDF library. When online
 * and the drug is not a favourite, it streams the PDF from the SpcUrl extra. An online favourite
 * is first downloaded for later use and is then read, like every offline case, from the local path
 * for its vnr. A document that opens with code 0 is shown in a PDFLayoutView; any other code
 * finishes the activity. OnDestroy releases the document, the stream and the library's temporary
 * files.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Com.Radaee.Pdf;
using Com.Radaee.Reader;
using Com.Radaee.Util;
using Com.Radaee.View;
using MyDrugs.Util;
using MyDrugs.ViewModels;

namespace MyDrugs
{
	[Activity(Label = "Reader", Theme = "@style/Theme.Fenviza.FullScreen")]
	public class ReaderActivity : Activity, PDFLayoutView.IPDFLayoutListener
	{
		private Document _document;
		private PDFLayoutView _pdfView;
		private Document.IPDFStream _stream;
		protected override async void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// The library is set up first, before any Document or stream is created.
			Global.Init(this, 1, "Example Company", "licensee@company.example",
				"YOUR_PDF_LICENSE_KEY");


			Global.DebugMode = false;

			string vnr = Intent.GetStringExtra("vnr");
			string pdfUrl = Intent.GetStringExtra("SpcUrl");
			bool isFavourite = Intent.GetBooleanExtra("isFavourite", false);

			bool isOnline = UIUtils.IsConnectedToNetwork(this);

			// The download is awaited so that the local file exists before the file branch below
			// opens it.
			if (isFavourite && isOnline)
			{
				await DrugPackage.DownloadSpecificationPdfFileForLaterUse(new Uri(pdfUrl), vnr);
			}

			// Online non-favourites stream over HTTP, while favourites and all offline cases read
			// the local file.
			if (isOnline && !isFavourite)
			{
				PDFHttpStream pdfHttpStream = new PDFHttpStream();
				pdfHttpStream.Open(pdfUrl);
				_stream = pdfHttpStream;
			}
			else
			{
				var pdfFilePath = DrugPackage.GetLocalSpecificationPath(vnr);
				if (!File.Exists(pdfFilePath))
				{
					// When the local file is missing, an alert is shown and the activity is
					// finished.
					FileDidNotExist(pdfFilePath);
				}

				PDFFileStream pdfFileStream = new PDFFileStream();
				pdfFileStream.Open(pdfFilePath);
				_stream = pdfFileStream;
			}

			_document = new Document();
			var error = _document.OpenStream(_stream, null);
			// OpenStream's result is treated as success only when it is 0.
			if (error == 0)
			{
				_pdfView = new PDFLayoutView(this);
				_pdfView.PDFOpen(_document, this);
				SetContentView(_pdfView);
			}
			else
			{
				Finish();
			}
		}

		void FileDidNotExist(string pdfFilePath)
		{
			// The OK button only closes the dialog, and Finish is called right after Show without
			// waiting for the user.
			new AlertDialog.Builder(this) //the activity is the context
				.SetTitle(Resource.String.specificationDownloadNotPossibleTitle) //alert title
				.SetMessage(Resource.String.specificationDownloadNotPossibleMessage) //alert message
				.SetPositiveButton(Resource.String.ButtonOK, (e, o) =>
				{ })
				.Create()
				.Show();
			Finish();
		}

		/// <summary>
		/// The document, then its stream, is closed before the library's temporary files are
		/// removed, and the null check guards the case where opening never completed.
		/// </summary>
		protected override void OnDestroy()
		{
			if (_document != null)
			{
				_document.Close();
				_document = null;
			}
			(_stream as PDFFileStream)?.Close();
			(_stream as PDFHttpStream)?.Close();
			_stream = null;
			Global.RemoveTmp();
			base.OnDestroy();
		}

		#region PDFLayoutView.IPDFLayoutListener implementation

		/// <summary>
		/// Tapping an annotation lets the view perform that annotation's action; the other listener
		/// callbacks do nothing.
		/// </summary>
		void PDFLayoutView.IPDFLayoutListener.OnPDFAnnotTapped(VPage p0, Com.Radaee.Pdf.Page.Annotation p1)
		{
			_pdfView.PDFPerformAnnot();
		}

		void PDFLayoutView.IPDFLayoutListener.OnPDFBlankTapped()
		{ }

		bool PDFLayoutView.IPDFLayoutListener.OnPDFDoubleTapped(PDFLayout p0, float p1, float p2)
		{
			return false;
		}

		void PDFLayoutView.IPDFLayoutListener.OnPDFOpen3D(string p0)
		{ }

		void PDFLayoutView.IPDFLayoutListener.OnPDFOpenAttachment(string p0)
		{ }

		void PDFLayoutView.IPDFLayoutListener.OnPDFOpenJS(string p0)
		{ }

		void PDFLayoutView.IPDFLayoutListener.OnPDFOpenMovie(string p0)
		{ }

		void PDFLayoutView.IPDFLayoutListener.OnPDFOpenSound(int[] p0, string p1)
		{ }

		void PDFLayoutView.IPDFLayoutListener.OnPDFOpenURI(string p0)
		{ }

		void PDFLayoutView.IPDFLayoutListener.OnPDFPageChanged(int p0)
		{ }

		void PDFLayoutView.IPDFLayoutListener.OnPDFPageModified(int p0)
		{ }

		void PDFLayoutView.IPDFLayoutListener.OnPDFSelectEnd(string p0)
		{ }

		void PDFLayoutView.IPDFLayoutListener.OnPDFZoomEnd()
		{ }

		void PDFLayoutView.IPDFLayoutListener.OnPDFZoomStart()
		{ }
		#endregion
	}
}

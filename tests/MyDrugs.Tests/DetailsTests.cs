/*
 * Drives the drug details screen, its action sheet and the reader through text commands on a test
 * device, and checks DrugPackage's JSON parsing and formatting directly. Each device test starts
 * its own device and matches the screen text that each command returns. TestDevice.WaitFor polls
 * for files the app writes without awaiting them. One test swaps a private static field by
 * reflection and restores it in a finally block, because a static field is shared by every device
 * and test in the process.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.StandIn;
using MyDrugs.ViewModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MyDrugs.Tests
{
    public class DetailsTests
    {
        /// <summary>
        /// Where the tests expect a drug's specification PDF: Documents under the device's data
        /// folder, named by the VNR. For example, vnr 234567 gives
        /// Documents/234567-specification.pdf.
        /// </summary>
        static string Pdf(Device.Device device, string vnr) => Path.Combine(device.DataDir, "Documents", vnr + "-specification.pdf");

        [Fact]
        public void ResultOpensItsDetails()
        {
            var device = TestDevice.New();
            device.Start();
            // Typing fills the result list, and row 1 is the first drug, since row 0 holds the
            // list's header.
            device.Run("type edit_search_term kod");

            var screen = device.Run("row 1");
            Assert.Contains("== DrugDetailsActivity", screen);
            Assert.Contains("drug_details_content: \"Kodeiini 30 mg tabletti. Vaikuttava aine: kodeiini.\"", screen);
            Assert.Contains("recommendation_content: \"CYP2D6: harkitse toista valmistetta.\"", device.Run("tab Suositukset"));

            device.Run("back");
            // For VNR 123456 the recommendation tab, reached here by its index 1, is expected to
            // show empty text.
            device.Run("start DrugDetailsActivity --es vnr 123456");
            Assert.Contains("recommendation_content: \"\"", device.Run("tab 1"));

            // An unknown VNR gives a not-found dialog instead of details, and it is dismissed
            // before the next start.
            Assert.Contains("-- dialog:  \"Lääkettä ei löytynyt.\" [positive: OK]", device.Run("start DrugDetailsActivity --es vnr 999999"));
            device.Run("button positive");

            // DrugPackage keeps one static HttpClient, so swapping it for one with a silent
            // handler and a 200 ms timeout forces the timeout path. The original is kept so that
            // finally can put it back; otherwise every later test would use the silent client.
            var client = typeof(DrugPackage).GetField("_httpClient", BindingFlags.NonPublic | BindingFlags.Static);
            var shared = client.GetValue(null);
            client.SetValue(null, new HttpClient(new SilentHandler()) { Timeout = TimeSpan.FromMilliseconds(200) });
            try
            {
                screen = device.Run("start DrugDetailsActivity --es vnr 123456");
                // The timeout fires after Run returns, so later screen text is appended and polled
                // until the dialog shows: at most 100 polls 50 ms apart.
                TestDevice.WaitFor(() => (screen += device.Screen()).Contains("-- dialog:  \"Yhteys palvelimeen aikakatkaistiin.\""));
                // CRASH is checked over all the gathered text, because Run checks only the text of
                // its own command.
                Assert.DoesNotContain("CRASH", screen);
            }
            finally { client.SetValue(null, shared); }
        }

        /// <summary>A server that never answers.</summary>
        class SilentHandler : HttpMessageHandler
        {
            /// <summary>
            /// The delay ends only when the token is cancelled, which HttpClient does once its
            /// Timeout passes, so the call ends in cancellation.
            /// </summary>
            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
            {
                await Task.Delay(Timeout.Infinite, token);
                return null;
            }
        }

        [Fact]
        public void BottomSheetAddsSendsAndShowsTheSpecification()
        {
            var device = TestDevice.New();
            device.Start();
            // For VNR 345678 the sheet offers adding but no specification to send.
            device.Run("start DrugDetailsActivity --es vnr 345678");
            var noPdf = device.Run("tap add_action_button");
            Assert.Contains("Lisää omiin lääkkeisiin", noPdf);
            Assert.DoesNotContain("valmisteyhteenveto", noPdf);
            device.Run("back");

            device.Run("start DrugDetailsActivity --es vnr 234567");
            device.Run("tap add_action_button");
            // The toast comes at once while the PDF downloads in the background, hence the wait
            // before checking the file. The favourites list is saved as drugs-list.json in the
            // same folder.
            Assert.Contains("-- toast: Lisätty omiin lääkkeisiin", device.Run("tap Lisää omiin lääkkeisiin"));
            TestDevice.WaitFor(() => File.Exists(Pdf(device, "234567")));
            Assert.True(File.Exists(Path.Combine(device.DataDir, "Documents", "drugs-list.json")));
            // Once the drug is added, the sheet no longer offers adding it.
            Assert.DoesNotContain("Lisää omiin lääkkeisiin", device.Run("tap add_action_button"));

            // The address lives on the main view model and is set on the UI looper. The send
            // intent then carries it as recipient, the drug's name in the subject and its
            // specification URL in the text.
            Phone.Looper.Invoke(() => App.MainViewModel.Email = "matti@example.com");
            var mail = device.Run("tap Lähetä valmisteyhteenveto");
            Assert.Contains("-- intent: android.intent.action.SEND type=message/rfc822 data= android.intent.extra.EMAIL=matti@example.com "
                + "android.intent.extra.SUBJECT=Valmisteyhteenveto: Kodeiini 30 mg, tabletti "
                + "android.intent.extra.TEXT=Valmisteyhteenvedon löydät osoitteesta http://localhost:5080/spc/234567.pdf", mail);

            device.Run("tap add_action_button");
            // Offline, sending the specification shows a retry dialog instead of an intent. Back
            // online, viewing it starts the reader.
            device.Run("offline");
            Assert.Contains("\"Tarkista verkkoyhteys ja yritä uudelleen.\" [positive: Sulje]", device.Run("tap Lähetä valmisteyhteenveto"));
            device.Run("button positive");
            device.Run("online");
            Assert.Contains("-- started ReaderActivity", device.Run("tap Näytä valmisteyhteenveto"));
        }

        [Fact]
        public void ReaderRefreshesAFavouritesPdfAndClosesOnTheLicenceRefusal()
        {
            var device = TestDevice.New();
            device.Start();
            // Adding a favourite downloads its PDF, and deleting the file afterwards leaves the
            // reader no local copy.
            device.AddFavourite("123456");
            TestDevice.WaitFor(() => File.Exists(Pdf(device, "123456")));
            File.Delete(Pdf(device, "123456"));

            device.Run("start DrugDetailsActivity --es vnr 123456");
            device.Run("tap add_action_button");
            var screen = device.Run("tap Näytä valmisteyhteenveto");
            // The reader starts and finishes straight away, and the PDF is on disk again
            // afterwards, so it was fetched anew. Carriage returns are removed first so the two
            // lines match.
            Assert.Contains("-- started ReaderActivity\n-- finished ReaderActivity", screen.Replace("\r", ""));
            Assert.True(File.Exists(Pdf(device, "123456")));

            device.Run("offline");
            // Offline, for a favourite whose PDF was never saved, the reader shows a dialog saying
            // no copy is stored on the device.
            screen = device.Run("start ReaderActivity --es vnr 345678 --es SpcUrl http://localhost:5080/spc/345678.pdf --ez isFavourite true");
            Assert.Contains("-- dialog: \"Valmisteyhteenveto ei ole saatavilla\" \"Valmisteyhteenvetoa ei ole tallennettu laitteelle", screen);
        }

        static JObject Kodeiini()
        {
            // Element 1 of the test data file, with its specification address pointed at the local
            // server.
            var drug = (JObject)JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "drugs.json")))[1];
            drug["spc_filename"] = "http://localhost:5080/spc/234567.pdf";
            return drug;
        }

        [Fact]
        public void UpdateReadsAFullDrug()
        {
            // FromObject fills every checked property from one full JSON drug, including the
            // nested genetic info, the logo and the read-more values.
            var drug = DrugPackage.FromObject(Kodeiini());

            Assert.Equal("234567", drug.Vnr);
            Assert.Equal("Kodeiini 30 mg, tabletti", drug.Name);
            Assert.Equal(new[] { "Kipu", "Kuume" }, drug.IndicationsList);
            Assert.True(drug.AffectsDrivingAbility);
            Assert.True(drug.IsPrescription);
            Assert.Equal(new Uri("http://localhost:5080/spc/234567.pdf"), drug.SpcURL);
            Assert.Null(drug.QuitDate);
            Assert.Equal(new DateTime(2024, 3, 1), drug.GeneticInfo.TestDate);
            Assert.Equal("C", drug.GeneticInfo.RecommendationGrade);
            Assert.True(drug.HasLogo);
            Assert.Equal("#FF8800", drug.ReadmoreColor);
            Assert.True(drug.HasReadmoreButton);
            Assert.Contains("<h1>Kodeiini 30 mg</h1>", drug.Html);
        }

        [Fact]
        public void UpdateTakesNullOrValuedQuitDateSpcAndGeneticInfo()
        {
            var json = Kodeiini();
            // Null values and a missing html key must give null properties rather than fail, and
            // the quit date is parsed from its text.
            json["spc_filename"] = null;
            json["genetic_info"] = null;
            json["quit_date"] = "2025-12-31T00:00:00";
            json.Remove("html");

            var drug = DrugPackage.FromObject(json);

            Assert.Null(drug.SpcURL);
            Assert.Null(drug.GeneticInfo);
            Assert.Equal(new DateTime(2025, 12, 31), drug.QuitDate);
            Assert.Null(drug.Html);
        }

        [Fact]
        public void ReadmoreButtonNeedsAllThreeValuesAndSixHexDigits()
        {
            var json = Kodeiini();
            // A three-digit colour turns the button off, and so does a missing URL on its own.
            json["readmore_color"] = "F80";
            Assert.False(DrugPackage.FromObject(json).HasReadmoreButton);

            json = Kodeiini();
            json["readmore_url"] = null;
            Assert.False(DrugPackage.FromObject(json).HasReadmoreButton);
        }

        [Fact]
        public void LogoTakesOnlyHttpHttpsOrFtpAddresses()
        {
            var json = Kodeiini();
            json["logo_file"] = "ftp://localhost/logo.png";
            var drug = DrugPackage.FromObject(json);
            Assert.Equal(new Uri("ftp://localhost/logo.png"), drug.LogoFile);

            // Update does not take a file address, so the earlier ftp logo stays, while null
            // clears it.
            json["logo_file"] = "file:///logo.png";
            drug.Update(json);
            Assert.True(drug.HasLogo);
            Assert.Equal(new Uri("ftp://localhost/logo.png"), drug.LogoFile);

            json["logo_file"] = null;
            Assert.False(drug.Update(json).HasLogo);
        }

        [Fact]
        public void NameAndInfoSplitsTheNameAtItsFirstCommaUnlessAFormatIsGiven()
        {
            // Without a Format the name splits at its first comma and the space after it is
            // dropped. With a Format the whole name is kept and the format becomes the info. No
            // comma gives null info, and no name gives two nulls.
            Assert.Equal(Tuple.Create("Aspiriini", "500 mg, tabletti"), new DrugPackage { Name = "Aspiriini, 500 mg, tabletti" }.NameAndInfo);
            Assert.Equal(Tuple.Create("Aspiriini, 500 mg", "tabletti"), new DrugPackage { Name = "Aspiriini, 500 mg", Format = "tabletti" }.NameAndInfo);
            Assert.Equal(Tuple.Create<string, string>("Aspiriini", null), new DrugPackage { Name = "Aspiriini" }.NameAndInfo);
            Assert.Equal(Tuple.Create<string, string>(null, null), new DrugPackage().NameAndInfo);
        }

        [Fact]
        public void FormattedVnrGroupsSixDigitsInPairs()
        {
            // Only a six-digit VNR is grouped; a four-digit one throws
            // ArgumentOutOfRangeException.
            Assert.Equal("VNR 12 34 56", new DrugPackage { Vnr = "123456" }.FormattedVnr);
            Assert.Equal("VNR 123456", new DrugPackage { Vnr = "123456" }.FormattedVnrWithoutSpaces);
            Assert.Throws<ArgumentOutOfRangeException>(() => new DrugPackage { Vnr = "1234" }.FormattedVnr);
        }
    }
}

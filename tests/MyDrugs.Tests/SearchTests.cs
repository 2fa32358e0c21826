/*
 * Checks searching on the main screen through typed commands and in NameSearchViewModel itself,
 * then DrugsAdapter's header and two string helpers. Search runs queries on the UI looper and
 * waits until it is idle, so the local server's answers have arrived before results are read.
 * Header builds an adapter with chosen flags and binds only its header row.
 */
using System.Collections.Generic;
using System.Linq;
using Android.StandIn;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using MyDrugs.Util;
using MyDrugs.ViewModels;
using Xunit;

namespace MyDrugs.Tests
{
    public class SearchTests
    {
        [Fact]
        public void NameSearchWhileTyping()
        {
            var device = TestDevice.New();
            device.Start();

            var screen = device.Run("type edit_search_term ko");
            // Under three characters the header shows the too-short message while typing, and the
            // search key also shows it as a toast.
            Assert.Contains("row 0: text_view_title: \"Hakutulokset\" | text_view_no_results: \"Hakusanan on oltava vähintään 3 merkkiä pitkä.\"", screen);
            Assert.Contains("-- toast: Hakusanan on oltava vähintään 3 merkkiä pitkä.", device.Run("ime edit_search_term search"));

            screen = device.Run("type edit_search_term KOD");
            Assert.Contains("row 1: text_view_drug_name: \"Kodeiini 30 mg\"", screen);
            // The query is wrapped in the highlight colour, and the name's first letter is then
            // upper-cased inside the tag. The expected info markup is the highlight upper-cased in
            // full, tag included.
            var highlight = "<font color='#00BFD0'>kod</font>";
            Assert.Equal(highlight.Replace(">kod", ">Kod") + "eiini 30 mg", ((Html.Spanned)((TextView)device.Find("text_view_drug_name")).TextFormatted).Html);
            Assert.Equal(highlight.ToUpper() + "EIINI", ((Html.Spanned)((TextView)device.Find("text_view_additional_info")).TextFormatted).Html);

            device.Run("offline");
            // Offline, typing a name shows a dialog instead of searching.
            Assert.Contains("-- dialog: \"Ei internet-yhteyttä\" \"Haku vaatii internet-yhteyden.\"", device.Run("type edit_search_term ibu"));
        }

        [Fact]
        public void DigitsSearchByVnr()
        {
            var device = TestDevice.New();
            device.Start();

            // Digits alone search by VNR and match part of the number, and the info line then
            // shows the VNR.
            var screen = device.Run("type edit_search_term 2345");

            Assert.Contains("text_view_drug_name: \"Kodeiini 30 mg\"", screen);
            Assert.Contains("text_view_additional_info: \"VNR 234567\"", screen);
        }

        [Fact]
        public void SearchButtonClearsTheFieldOrAsksForSpeech()
        {
            var device = TestDevice.New();
            device.Start();
            device.Run("type edit_search_term asp");

            // With text in the field, the button clears it. With the field empty, the same button
            // asks for speech, whose answer fills the field and searches.
            Assert.Contains("edit_search_term: []", device.Run("tap btn_search"));
            Assert.Contains("-- intent: android.speech.action.RECOGNIZE_SPEECH", device.Run("tap btn_search"));

            var screen = device.Run("speech parasetamoli");
            Assert.Contains("edit_search_term: [parasetamoli]", screen);
            Assert.Contains("text_view_drug_name: \"Parasetamoli 1 g\"", screen);
        }

        /// <summary>
        /// Queries reach SearchQueryChanged in order on the looper. The callback counts calls, and
        /// exactly one is expected per offline query.
        /// </summary>
        static NameSearchViewModel Search(params (string Query, bool Online)[] queries)
        {
            var viewModel = new NameSearchViewModel("http://localhost:5080/");
            var notified = 0;
            Phone.Looper.Invoke(() =>
            {
                foreach (var (query, online) in queries)
                    viewModel.SearchQueryChanged(query, online, () => notified++);
            });
            Phone.Looper.WaitIdle();
            Assert.Equal(queries.Count(q => !q.Online), notified);
            return viewModel;
        }

        [Fact]
        public void NameSearchViewModelBranches()
        {
            var device = TestDevice.New();
            device.Start();
            var favourite = new DrugPackage { Vnr = "123456", Name = "Aspiriini" };
            Phone.Looper.Invoke(() => App.MainViewModel.MyDrugPackages.AddDrug(favourite));

            // A blank query shows the favourites, here only the one added above.
            var empty = Search(("  ", true));
            Assert.True(empty.IsFavouriteDrugs);
            Assert.Same(favourite, Assert.Single(empty.Results));

            // The query is trimmed before its length is checked, so " ab " counts as two
            // characters.
            var tooShort = Search((" ab ", true));
            Assert.True(tooShort.TooShortQuery);
            Assert.Empty(tooShort.Results);

            var offline = Search(("aspiriini", false));
            Assert.False(offline.IsLoading);
            Assert.Empty(offline.Results);

            // Four digits search by VNR and match inside a number.
            var digits = Search(("4567", true));
            Assert.True(digits.IsVnrSearch);
            Assert.Equal(new[] { "456789" }, digits.Results.Select(d => d.Vnr));

            // An upper-case name query still matches, here four drugs.
            var name = Search(("TABLETTI", true));
            Assert.False(name.IsVnrSearch);
            Assert.Equal(4, name.Results.Count());

            // The answer to "aspiriini" comes after "as" was typed, and is dropped.
            var stale = Search(("aspiriini", true), ("as", true));
            Assert.True(stale.TooShortQuery);
            Assert.False(stale.IsLoading);
            Assert.Empty(stale.Results);
        }

        [Fact]
        public void ReplaceCaseInsensitiveKeepsTheOriginalCase()
        {
            // Every match is replaced whatever its case, and the result takes the replacement's
            // text. With no match the same string instance comes back, and null stays null.
            Assert.Equal("<b>kod</b>eiini <b>kod</b>eiini", "Kodeiini kodeiini".ReplaceCaseInsensitive("KOD", "<b>kod</b>"));
            Assert.Equal("Asp-ini", "Aspiriini".ReplaceCaseInsensitive("IRI", "-"));
            // Matches are taken left to right, and each replacement is longer than its match.
            Assert.Equal("xyzxyz-xyz", "abab-ab".ReplaceCaseInsensitive("AB", "xyz"));
            var untouched = "Parasetamoli";
            Assert.Same(untouched, untouched.ReplaceCaseInsensitive("ibu", "<b>ibu</b>"));
            Assert.Null(((string)null).ReplaceCaseInsensitive("a", "b"));
        }

        [Fact]
        public void UppercaseFirstInHtmlSkipsTheLeadingTag()
        {
            // The first letter after a leading tag is upper-cased. A string that is only a tag, or
            // empty, comes back as it was, and UppercaseFirst turns null into an empty string.
            Assert.Equal("<font color='x'>Asp</font>iriini", "<font color='x'>asp</font>iriini".UppercaseFirstInHtml());
            Assert.Equal("Aspiriini", "aspiriini".UppercaseFirstInHtml());
            Assert.Equal("<b>", "<b>".UppercaseFirstInHtml());
            Assert.Equal("", "".UppercaseFirstInHtml());
            Assert.Equal("", ((string)null).UppercaseFirst());
        }

        static DrugsAdapter.HeaderViewHolder Header(DrugsAdapter.ContentType type, bool searching, bool tooShort, int drugs)
        {
            DrugsAdapter.HeaderViewHolder holder = null;
            Phone.Looper.Invoke(() =>
            {
                // The VNRs run 123450, 123451 and so on by index.
                var list = Enumerable.Range(0, drugs).Select(i => new DrugPackage { Vnr = "12345" + i, Name = "Lääke " + i }).ToList();
                var adapter = new DrugsAdapter(type, "", searching, tooShort, list);
                // View type 0 gives the header holder, and the RecyclerView serves only as its
                // parent.
                holder = (DrugsAdapter.HeaderViewHolder)adapter.OnCreateViewHolder(new RecyclerView(Phone.Top, null), 0);
                adapter.OnBindViewHolder(holder, 0);
            });
            return holder;
        }

        [Fact]
        public void DrugsAdapterHeaderStates()
        {
            TestDevice.New().Start();

            // With no favourites, the no-items text shows and the edit button is hidden. With some
            // favourites it is the reverse, and the divider shows too.
            var noFavourites = Header(DrugsAdapter.ContentType.Favourites, false, false, 0);
            Assert.Equal("Omat lääkkeet", noFavourites.Title.Text);
            Assert.Equal(ViewStates.Visible, noFavourites.NoItems.Visibility);
            Assert.Equal(ViewStates.Gone, noFavourites.EditDrugs.Visibility);

            var favourites = Header(DrugsAdapter.ContentType.Favourites, false, false, 2);
            Assert.Equal(ViewStates.Gone, favourites.NoItems.Visibility);
            Assert.Equal(ViewStates.Visible, favourites.EditDrugs.Visibility);
            Assert.Equal(ViewStates.Visible, favourites.Divider.Visibility);

            // A too-short query puts its message into the no-items text.
            var tooShort = Header(DrugsAdapter.ContentType.NameSearch, false, true, 0);
            Assert.Equal("Hakutulokset", tooShort.Title.Text);
            Assert.Equal("Hakusanan on oltava vähintään 3 merkkiä pitkä.", tooShort.NoItems.Text);

            // While searching, the progress bar shows in place of the no-items text. A finished
            // search with no drugs shows the no-matches text.
            var searching = Header(DrugsAdapter.ContentType.VnrSearch, true, false, 0);
            Assert.Equal(ViewStates.Visible, searching.ProgressBar.Visibility);
            Assert.Equal(ViewStates.Gone, searching.NoItems.Visibility);

            var noMatches = Header(DrugsAdapter.ContentType.NameSearch, false, false, 0);
            Assert.Equal("Ei hakutuloksia", noMatches.NoItems.Text);
            Assert.Equal(ViewStates.Gone, noMatches.ProgressBar.Visibility);
            Assert.Equal(ViewStates.Gone, noMatches.EditDrugs.Visibility);
        }
    }
}

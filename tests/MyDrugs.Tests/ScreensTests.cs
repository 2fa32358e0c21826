/*
 * Checks the topics and VNR tabs, the notice of a newer published version, screens started by
 * intent, and some view helpers, mostly through text commands on a fresh test device.
 * CurrentVersionCheckService caches the published version in private static fields shared by all
 * its instances. The version tests clear or age that cache by reflection before checking. Each
 * also resets the server's version override afterwards so that later tests see the server's own
 * answer.
 */
using System;
using System.Reflection;
using Android.Graphics;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using DrugApi;
using MyDrugs.Views;
using Xunit;

namespace MyDrugs.Tests
{
    public class ScreensTests
    {
        [Fact]
        public void TopicsTabKeepsInteractionCheckerLinksAndHandsOthersToCustomTabs()
        {
            var device = TestDevice.New();
            device.Start();

            // The topics page loads while online, and neither the loading marker nor the
            // no-internet message may remain.
            var screen = device.Run("tab Ajankohtaista");
            Assert.Contains("web_view_topics: http://localhost:5080/topics", screen);
            Assert.DoesNotContain("(loading)", screen);
            Assert.DoesNotContain("no_internet_message", screen);

            // Interaction checker links stay in the web view. Any other link leaves the web view
            // on the page it had and opens as a custom tab with a toolbar colour.
            Assert.Contains("web_view_topics: http://localhost:5080/interactions/aspiriini", device.Run("link http://localhost:5080/interactions/aspiriini"));
            screen = device.Run("link http://localhost:5080/uutiset");
            Assert.Contains("web_view_topics: http://localhost:5080/interactions/aspiriini", screen);
            // The colour is compared as an int, and this value exceeds int.MaxValue, so it needs
            // an unchecked cast.
            Assert.Contains("-- intent: android.intent.action.VIEW type= data=http://localhost:5080/uutiset android.support.customtabs.extra.TOOLBAR_COLOR="
                + unchecked((int)0xFF00BFD0), screen);

            device.Run("offline");
            // Switching away and back rebuilds the tab while offline, so it shows the message
            // instead of the web view.
            device.Run("tab 0");
            screen = device.Run("tab 2");
            Assert.Contains("no_internet_message: \"Ajankohtaiset aiheet näytetään, kun laite on yhteydessä internetiin.\"", screen);
            Assert.DoesNotContain("web_view_topics", screen);
        }

        [Fact]
        public void VnrTabOpensSixCharactersOnly()
        {
            var device = TestDevice.New();
            device.Start();
            device.Run("tab VNR-haku");

            // Five characters are refused with a dialog. Six characters while offline give a
            // connection-error dialog and open no details.
            device.Run("type edit_search_term 12345");
            Assert.Contains("-- dialog:  \"VNR-numerossa on kuusi merkkiä.\" [neutral: OK]", device.Run("ime edit_search_term search"));
            device.Run("button neutral");

            device.Run("offline");
            device.Run("type edit_search_term 123456");
            var screen = device.Run("ime edit_search_term search");
            Assert.Contains("-- dialog: \"Yhteysvirhe\" \"Laitteella ei ole verkkoyhteyttä.\" [neutral: OK]", screen);
            Assert.DoesNotContain("DrugDetailsActivity", screen);
            device.Run("button neutral");

            device.Run("online");
            // Back online, the six digits still in the field open the details. Back then returns
            // to an emptied field, and tapping the name button selects the first tab.
            Assert.Contains("drug_details_content: \"Aspiriini 500 mg", device.Run("ime edit_search_term search"));
            Assert.Contains("edit_search_term: []", device.Run("back"));
            Assert.Contains("tabs: [Lääkkeet] VNR-haku Ajankohtaista", device.Run("tap Nimi"));
        }

        /// <summary>
        /// The type whose private static cache fields the tests reach by reflection.
        /// </summary>
        static readonly Type VersionService = typeof(CurrentVersionCheckService);

        /// <summary>
        /// Clearing versionCache makes the next check ask the server again.
        /// </summary>
        static void ForgetPublishedVersion() => VersionService.GetField("versionCache", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        [Fact]
        public void VersionNoticeOnlyForANewerPublishedVersion()
        {
            // Records that the shared server was stopped, so that finally starts a new one only in
            // that case.
            var stopped = false;
            try
            {
                // The server publishes 2.4.0, newer than the 2.3.0 that Settings shows, so start
                // shows the update dialog, and its button opens the store listing.
                DrugServer.AndroidVersion = new[] { 2, 4, 0 };
                ForgetPublishedVersion();
                var device = TestDevice.New();
                Assert.Contains("-- dialog:  \"Sovelluksesta on saatavilla uudempi versio.\" [positive: Päivitä]", device.Start());
                Assert.Contains("-- intent: android.intent.action.VIEW type= data=market://details?id=fi.example.mydrugs", device.Run("button positive"));

                // A published version equal to or older than the app's gives no dialog.
                foreach (var published in new[] { new[] { 2, 3, 0 }, new[] { 2, 2, 9 } })
                {
                    DrugServer.AndroidVersion = published;
                    ForgetPublishedVersion();
                    Assert.DoesNotContain("-- dialog", TestDevice.New().Start());
                }

                // With the server stopped the check fails, and a failure also gives no dialog.
                TestDevice.Server.StopAsync().Wait();
                stopped = true;
                ForgetPublishedVersion();
                Assert.DoesNotContain("-- dialog", TestDevice.New().Start());
            }
            finally
            {
                DrugServer.AndroidVersion = null;
                // The new server goes into the shared TestDevice.Server so that later tests have
                // one.
                if (stopped) TestDevice.Server = DrugServer.Start();
            }
        }

        [Fact]
        public void VersionCheckRetriesAfterAFailureAndKeepsAnAnswerForAnHour()
        {
            ForgetPublishedVersion();
            // A missing page and a port with no server both give null, and neither failure is
            // cached, since the next call still gets 2.3.0.
            Assert.Null(new CurrentVersionCheckService("http://localhost:5080/no-such-page").GetCurrentVersion().Result);
            Assert.Null(new CurrentVersionCheckService("http://localhost:5081/version").GetCurrentVersion().Result);

            var service = new CurrentVersionCheckService("http://localhost:5080/version");
            Assert.Equal(new[] { 2, 3, 0 }, service.GetCurrentVersion().Result);
            try
            {
                // Within the hour the cached answer is kept although the server now publishes
                // 3.0.0. Moving fetchTime back 61 minutes makes it fetch again.
                DrugServer.AndroidVersion = new[] { 3, 0, 0 };
                Assert.Equal(new[] { 2, 3, 0 }, service.GetCurrentVersion().Result);

                var fetchTime = VersionService.GetField("fetchTime", BindingFlags.NonPublic | BindingFlags.Static);
                fetchTime.SetValue(null, DateTime.Now.AddMinutes(-61));
                Assert.Equal(new[] { 3, 0, 0 }, service.GetCurrentVersion().Result);
            }
            finally
            {
                DrugServer.AndroidVersion = null;
                ForgetPublishedVersion();
            }
        }

        [Fact]
        public void ScreensStartedByIntentShowTheirExtrasAndCloseOnBack()
        {
            var device = TestDevice.New();
            device.Start();

            // Extras are a string resource id for the title, a drawable and a text, where \s in
            // the command becomes a space.
            var screen = device.Run("start DrugSpecialInformationActivity --ei TitleResource " + Resource.String.prescription_title
                + " --ei ImageResource @drawable/keltainen --es text Vain\\sreseptillä");
            Assert.Contains("== DrugSpecialInformationActivity \"Reseptilääke\"", screen);
            Assert.Contains("information_image: keltainen", screen);
            Assert.Contains("information_text: \"Vain reseptillä\"", screen);
            Assert.Contains("== MainActivity", device.Run("back"));

            Assert.Contains("== SearchResultsActivity \"Hakutulokset\"", device.Run("start SearchResultsActivity"));
            Assert.Contains("== MainActivity", device.Run("back"));
        }

        [Fact]
        public void RecommendationGradesMapToTheirImages()
        {
            // Grades A, B and C each have their own image, while D and null share one.
            Assert.Equal(Resource.Drawable.vihrea, GeneticInfoUtils.GetRecommendationDrawableWith("A"));
            Assert.Equal(Resource.Drawable.keltainen, GeneticInfoUtils.GetRecommendationDrawableWith("B"));
            Assert.Equal(Resource.Drawable.punainen_vihjeella, GeneticInfoUtils.GetRecommendationDrawableWith("C"));
            Assert.Equal(Resource.Drawable.vihjeellinen, GeneticInfoUtils.GetRecommendationDrawableWith("D"));
            Assert.Equal(Resource.Drawable.vihjeellinen, GeneticInfoUtils.GetRecommendationDrawableWith(null));
        }

        [Fact]
        public void GeneticInfoTakesANullTestDateAndMissingKeys()
        {
            // A null test_date gives a null date, and the missing html key gives null html.
            var info = GeneticInfo.FromObject(Newtonsoft.Json.Linq.JObject.Parse("{\"tradename\":\"Kodeiini\",\"test_date\":null,\"recom_grade\":\"B\"}"));
            Assert.Equal("Kodeiini", info.DrugName);
            Assert.Null(info.TestDate);
            Assert.Equal("B", info.RecommendationGrade);
            Assert.Null(info.Html);
        }

        [Fact]
        public void SearchBarColoursTheSelectedButtonAndPlacesItsIndicator()
        {
            TestDevice.New().Start();
            Phone.Looper.Invoke(() =>
            {
                var bar = new SearchBar(Phone.Top);
                var name = bar.FindViewById<Button>(Resource.Id.search_by_name_button);
                var vnr = bar.FindViewById<Button>(Resource.Id.search_by_vnr_button);

                // Selecting the VNR button gives it the full-opacity text colour and dims the name
                // button.
                bar.SelectedButton = (int)SearchBarSelectionEventArgs.Selection.Vnr;
                Assert.Equal((int)Color.ParseColor("#ff444444"), vnr.CurrentTextColor);
                Assert.Equal((int)Color.ParseColor("#66444444"), name.CurrentTextColor);

                // The indicator is placed when the bar is measured, so its X depends on this exact
                // 900 by 100 size.
                bar.Measure(View.MeasureSpec.Exactly(900), View.MeasureSpec.Exactly(100));
                var indicator = (AbsoluteLayout.LayoutParams)bar.FindViewById(Resource.Id.search_toggle_indicator).LayoutParameters;
                Assert.Equal(300 + 150 - 20 + 8, indicator.X);

                // An unknown selection value leaves the colours as they were.
                bar.SelectedButton = 5;
                Assert.Equal((int)Color.ParseColor("#ff444444"), vnr.CurrentTextColor);
            });
        }
    }
}

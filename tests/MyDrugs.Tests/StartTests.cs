/*
 * A fresh device starts on MainActivity with the drugs tab selected and a favourites header saying
 * none have been added yet.
 */
using Xunit;

namespace MyDrugs.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheDrugsTabWithTheEmptyFavourites()
        {
            var screen = TestDevice.New().Start();

            Assert.Contains("== MainActivity \"MyDrugs\"", screen);
            Assert.Contains("[Lääkkeet]", screen);
            Assert.Contains("row 0: text_view_title: \"Omat lääkkeet\" | text_view_no_results: \"Et ole vielä lisännyt omia lääkkeitä.\"", screen);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Android.StandIn;
using MyDrugs.ViewModels;
using Xunit;

namespace MyDrugs.Tests
{
    public class FavouritesTests
    {
        [Fact]
        public void UpgradeMovesOldFavouritesIntoTheList()
        {
            var device = TestDevice.New();
            device.Start();
            // Writes the old storage keys directly. The restart must merge StoredDrugs and
            // DrugLists into the one list and delete all four keys.
            LocalStorage storage = null;
            Phone.Looper.Invoke(() =>
            {
                storage = new LocalStorage(Phone.App);
                storage["StoredDrugs"] = new ObservableCollection<DrugPackage> { new DrugPackage { Vnr = "345678", Name = "Parasetamoli, 1 g" } };
                storage["DrugLists"] = new List<List<DrugDosageInfo>> { new List<DrugDosageInfo> { new DrugDosageInfo { Package = new DrugPackage { Vnr = "123456", Name = "Aspiriini, 500 mg" } } } };
                storage["DrugNames"] = new List<string> { "Omat lääkkeeni" };
                storage["DrugIds"] = new List<int> { 1 };
            });

            var screen = device.Restart();

            Assert.Contains("row 1: text_view_drug_name: \"Parasetamoli\" | text_view_drug_info: \"1 g\"", screen);
            Assert.Contains("row 2: text_view_drug_name: \"Aspiriini\" | text_view_drug_info: \"500 mg\"", screen);
            Assert.DoesNotContain(new[] { "StoredDrugs", "DrugLists", "DrugNames", "DrugIds" }, storage.Contains);
            // The merged list must have been saved, since it survives a second restart.
            Assert.Contains("row 2: text_view_drug_name: \"Aspiriini\"", device.Restart());

            device = TestDevice.New();
            device.Start();
            Phone.Looper.Invoke(() =>
            {
                // A StoredDrugs row whose bytes cannot be read back. Startup must skip it without
                // crashing and show the empty list.
                var unreadable = new Android.Content.ContentValues();
                unreadable.Put("key", "StoredDrugs");
                unreadable.Put("value", new byte[] { 1, 2, 3 });
                new LocalStorage(Phone.App).WritableDatabase.InsertWithOnConflict("LocalStorage", null, unreadable, Android.Database.Sqlite.Conflict.Replace);
            });
            screen = device.Restart();
            Assert.DoesNotContain("CRASH", screen);
            Assert.Contains("text_view_no_results: \"Et ole vielä lisännyt omia lääkkeitä.\"", screen);
        }
    
        [Fact]
        public void FavouritesAreListedOpenedAndKeptAcrossRestarts()
        {
            var device = TestDevice.New();
            device.Start();
            device.AddFavourite("234567");
            // Stale stored data lets the test tell the saved package apart from the server's.
            Phone.Looper.Invoke(() => App.MainViewModel.MyDrugPackages[0].Package = new DrugPackage { Vnr = "234567", Name = "Kodeiini, vanha tieto" });

            var screen = device.Restart();
            Assert.Contains("row 0: text_view_title: \"Omat lääkkeet\" | edit_drugs", screen);
            // The stored name is split at its comma, giving "Kodeiini" and "Vanha tieto", with the
            // info capitalised.
            Assert.Contains("row 1: text_view_drug_name: \"Kodeiini\" | text_view_drug_info: \"Vanha tieto\"", screen);

            device.Run("offline");
            screen = device.Run("row 1");
            Assert.Contains("== DrugDetailsActivity", screen);
            // Offline, a favourite opens from its stored data without an error dialog.
            Assert.DoesNotContain("-- dialog", screen);
            device.Run("back");
            Assert.Contains("row 1: text_view_drug_name: \"Kodeiini\" | text_view_drug_info: \"Vanha tieto\"", device.Run("online"));

            Assert.Contains("drug_details_content: \"Kodeiini 30 mg tabletti.", device.Run("row 1"));
            device.Run("back");
            // Opening the drug online replaced the stored package, and the list shows the new name
            // and still has it after a restart.
            Assert.Contains("row 1: text_view_drug_name: \"Kodeiini 30 mg\" | text_view_drug_info: \"Tabletti\"", device.Run("screen"));
            Assert.Contains("row 1: text_view_drug_name: \"Kodeiini 30 mg\"", device.Restart());
        }

        [Fact]
        public void EditFavouritesRemovesTheCheckedOnesWithTheirPdfs()
        {
            var device = TestDevice.New();
            device.Start();
            device.AddFavourite("234567");
            device.AddFavourite("123456");
            var pdf = Path.Combine(device.DataDir, "Documents", "123456-specification.pdf");
            TestDevice.WaitFor(() => File.Exists(pdf));

            // The count text has three forms: a prompt for none, singular for one, plural for
            // more. Tapping a checked row again unchecks it.
            Assert.Contains("selected_count: \"Valitse poistettavat lääkkeet\"", device.Run("tap edit_drugs"));
            Assert.Contains("selected_count: \"1 lääke valittu\"", device.Run("row 0"));
            Assert.Contains("selected_count: \"2 lääkettä valittu\"", device.Run("row 1"));
            var screen = device.Run("row 1");
            Assert.Contains("selected_count: \"1 lääke valittu\"", screen);
            // In edit mode there is no title row, so row 0 is the first drug.
            Assert.Contains("row 0: checkbox_image: Checkbox_checked_large | namelabel: \"Aspiriini 500 mg\"", screen);

            screen = device.Run("tap remove");
            Assert.Contains("row 1: text_view_drug_name: \"Kodeiini 30 mg\"", screen);
            Assert.DoesNotContain("row 2", screen);
            // Removing a drug also deletes its saved specification and leaves the others' files.
            Assert.False(File.Exists(pdf));
            Assert.True(File.Exists(Path.Combine(device.DataDir, "Documents", "234567-specification.pdf")));
        }

        /// <summary>
        /// Builds a list only through AddDrug. The VNR comes from the name, so every name gives a
        /// distinct VNR.
        /// </summary>
        static DrugList Names(params string[] names)
        {
            var list = App.MainViewModel.CreateEmptyDrugList();
            foreach (var name in names) list.AddDrug(new DrugPackage { Vnr = name + "-vnr", Name = name });
            return list;
        }

        [Fact]
        public void AddDrugKeepsTheListSortedAndTakesIdsFromCurrentId()
        {
            TestDevice.New().Start();
            Phone.Looper.Invoke(() =>
            {
                // The cases insert into an empty list, before, after and between entries, so each
                // insertion point is checked.
                Assert.Equal(new[] { "B" }, Names("B").Select(d => d.Package.Name));
                Assert.Equal(new[] { "A", "B" }, Names("B", "A").Select(d => d.Package.Name));
                Assert.Equal(new[] { "B", "C" }, Names("B", "C").Select(d => d.Package.Name));
                Assert.Equal(new[] { "A", "B", "C", "E" }, Names("B", "C", "E", "A").Select(d => d.Package.Name));
                Assert.Equal(new[] { "A", "C", "D", "E" }, Names("A", "C", "E", "D").Select(d => d.Package.Name));
                Assert.Equal(new[] { "A", "C", "E", "F" }, Names("A", "C", "E", "F").Select(d => d.Package.Name));

                App.MainViewModel.Storage["CurrentId"] = 41;
                // Ids are CurrentId plus one for each drug: 41 gives 42 and 43, and CurrentId is
                // left at 43.
                Assert.Equal(new long[] { 42, 43 }, Names("A", "B").Select(d => d.Id));
                Assert.True(App.MainViewModel.Storage.TryGetValue("CurrentId", out int last));
                Assert.Equal(43, last);
            });
        }

        [Fact]
        public void DrugListFindsAndUpdatesByVnr()
        {
            TestDevice.New().Start();
            Phone.Looper.Invoke(() =>
            {
                var list = Names("A", "B");
                var newB = new DrugPackage { Vnr = "B-vnr", Name = "B2" };

                Assert.Equal(1, list.GetDrugIndex(newB));
                Assert.Equal(-1, list.GetDrugIndex(new DrugPackage { Vnr = "C-vnr" }));
                // A package without a VNR matches nothing, and null is never contained.
                Assert.Equal(-1, list.GetDrugIndex(new DrugPackage()));
                Assert.True(list.ContainsDrug(newB));
                Assert.False(list.ContainsDrug(null));

                Assert.True(list.UpdateDrugIfExists(newB));
                // The match is by VNR, and the new instance replaces the old one at that index.
                Assert.Same(newB, list[1].Package);
                Assert.False(list.UpdateDrugIfExists(new DrugPackage { Vnr = "C-vnr" }));
            });
        }

        [Fact]
        public void LocalStorageRoundTripsAndMissesAndTheSettingsDefaults()
        {
            TestDevice.New().Start();
            Phone.Looper.Invoke(() =>
            {
                var viewModel = App.MainViewModel;
                // Defaults before anything is stored: an empty email and history shown.
                Assert.Equal("", viewModel.Email);
                Assert.True(viewModel.ShowHistoryInLists);

                viewModel.Storage["list"] = new List<string> { "a", "b" };
                // A second write under the same key replaces the first.
                viewModel.Storage["list"] = new List<string> { "c" };
                Assert.True(viewModel.Storage.TryGetValue("list", out List<string> list));
                Assert.Equal(new[] { "c" }, list);

                Assert.False(viewModel.Storage.TryGetValue("missing", out bool missing));
                // A missing key gives false with the type's default, and null through the indexer.
                Assert.False(missing);
                Assert.Null(viewModel.Storage["missing"]);

                viewModel.ShowHistoryInLists = false;
                Assert.False(viewModel.ShowHistoryInLists);
            });
        }

        [Fact]
        public void TimeTextShowsTheDatesThatAreSet()
        {
            var start = new DateTime(2024, 2, 1);
            // With no times the text is empty; dates are shown as dd.MM.yyyy.
            Assert.Equal("", new DrugDosageInfo().TimeText);
            Assert.Equal("Alkaen 01.02.2024", new DrugDosageInfo { StartTime = start }.TimeText);
            Assert.Equal("Alkaen 01.02.2024 / Loppunut 01.03.2024", new DrugDosageInfo { StartTime = start, EndTime = new DateTime(2024, 3, 1) }.TimeText);
            // An end time in the past and one in the future take different words, so this one lies
            // far ahead.
            Assert.Equal("Loppuu 01.03.2999", new DrugDosageInfo { EndTime = new DateTime(2999, 3, 1) }.TimeText);
        }
    }
}

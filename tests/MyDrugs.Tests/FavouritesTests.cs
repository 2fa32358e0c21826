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
        static void AddFavourite(Device.Device device, string vnr)
        {
            device.Run("start DrugDetailsActivity --es vnr " + vnr);
            device.Run("tap add_action_button");
            device.Run("tap Lisää omiin lääkkeisiin");
            device.Run("back");
        }

        [Fact]
        public void UpgradeMovesOldFavouritesIntoTheList()
        {
            var device = TestDevice.New();
            device.Start();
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
            Assert.Contains("row 2: text_view_drug_name: \"Aspiriini\"", device.Restart());
        }
    }
}

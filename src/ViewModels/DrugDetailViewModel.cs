/*
 * Holds the package shown on a drug detail screen. It reuses a persisted package when that
 * package's Vnr matches the requested one, and otherwise loads the package from the server.
 */
using System.Runtime.CompilerServices;
using Android.Content;
using MyDrugs.Util;

namespace MyDrugs.ViewModels
{
    public class DrugDetailViewModel : NotifyPropertyChanged
    {
        public DrugPackage Package
        {
            get { return _package; }
            set {
                if(_package != value) {
                    _package = value;
                    OnPropertyChanged();
                }
            }
        }

        DrugPackage _package = new DrugPackage();

        public void Load(Context ctx, string vnr, DrugPackage persistedDrug)
        {
            if(persistedDrug?.Vnr == vnr)
            {
                Package = persistedDrug;
                return;
            }

            LoadDrugFromServer(ctx, vnr);
        }

        /// <summary>
        /// Async void, so Load returns at the first await, while a placeholder package that holds
        /// only the Vnr is already set.
        /// </summary>
        async void LoadDrugFromServer(Context ctx, string vnr)
        {
            this.Package = new DrugPackage
            {
                Vnr = vnr
            };

            await this.Package.LoadFully(ctx);

            // Only a valid, fully loaded package is passed to the saved list, so an entry there
            // with the same Vnr receives the fresh data.
            if(this.Package.IsValid)
            {
                UpdateFavouriteDrug();
            }
        }

        void UpdateFavouriteDrug()
        {
            App.MainViewModel.MyDrugPackages.UpdateDrugIfExists(this.Package);
        }
    }
}

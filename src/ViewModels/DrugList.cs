/*
 * An observable list of drug entries with a name, an id and a display opacity, which AddDrug keeps
 * sorted by package name. The item overrides attach a PropertyChanged handler to each entry while
 * it is in the list. As a result, any change inside an entry, or to the list's Name or Id, is
 * reported as a collection Reset and bound views redraw the whole list. New entries take their ids
 * from a counter kept in App.MainViewModel.Storage.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace MyDrugs.ViewModels
{
    [Serializable]
    public class DrugList : ObservableCollection<DrugDosageInfo>
    {
        string name;
        int id;
        double opacity;

        public string Name
        {
            get { return this.name; }
            set
            {
                if(this.name != value)
                {
                    this.name = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
                    // A Reset is raised along with the property change, so views that listen only
                    // to collection changes redraw with the new name.
                    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }

        public int Id
        {
            get { return this.id; }
            set
            {
                if(this.id != value)
                {
                    this.id = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Id)));
                    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }

        public double Opacity
        {
            get { return this.opacity; }
            set {
                if(value != this.opacity)
                {
                    this.opacity = value;
                    // Opacity raises only the property change, with no Reset.
                    this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Opacity)));
                }
            }
        }

        public DrugDosageInfo AddDrug(DrugPackage package)
        {
            var dosageInfo = new DrugDosageInfo
            {
                Package = package,
                DrugList = Id,
                Dosage = string.Empty,
                Id = this.GetNextId()
            };

            // The scan below assumes the list is already sorted by Package.Name under the
            // culture-aware CompareTo, and it looks for the first position where the new name
            // fits.
            var ix = 0;

            if(this.Count == 1)
            {
                if(this[0].Package.Name.CompareTo(dosageInfo.Package.Name) >= 0)
                {
                    ix = 0;
                }
                else
                {
                    ix = 1;
                }
            }
            else if(this.Count > 1)
            {
                // Trace with names B, D, F. Adding E, i=0 fails both checks and ix becomes 1, then
                // at i=1 D <= E <= F gives ix 2. Adding G, the last pass adds one extra, so ix
                // ends at 3 and the entry is appended.
                for(int i = 0; i < this.Count - 1; ++i)
                {
                    var item1 = this[i];
                    var item2 = this[i + 1];

                    if(item1.Package.Name.CompareTo(dosageInfo.Package.Name) >= 0)
                    {
                        break;
                    }

                    if(item1.Package.Name.CompareTo(dosageInfo.Package.Name) <= 0 &&
                        item2.Package.Name.CompareTo(dosageInfo.Package.Name) >= 0)
                    {
                        ++ix;
                        break;
                    }

                    if(i + 1 == this.Count - 1)
                        ++ix;

                    ++ix;
                }
            }

            // Insert goes through the InsertItem override, so the new entry gets its
            // PropertyChanged handler.
            base.Insert(ix, dosageInfo);

            return dosageInfo;
        }

        public bool ContainsDrug(DrugPackage package)
        {
            if(string.IsNullOrEmpty(package?.Vnr))
                return false;

            return this.Any(x => x.Package.Vnr == package.Vnr);
        }

        public int GetDrugIndex(DrugPackage package)
        {
            if(string.IsNullOrEmpty(package?.Vnr))
                return -1;

            // Indices are shifted up by one so that no match, where FirstOrDefault gives 0, ends
            // as -1, while a match at index 0 gives 1 - 1 = 0.
            return this.Select((value, index) => new { value, index })
                       .Where(pair => pair.value.Package.Vnr == package.Vnr)
                       .Select(pair => pair.index + 1)
                       .FirstOrDefault() - 1;
        }

        public bool UpdateDrugIfExists(DrugPackage package)
        {
            var ix = GetDrugIndex(package);
            if(ix != -1)
            {
                var drug = this.ElementAt(ix);
                // Setting Package raises PropertyChanged on the entry, which the handler turns
                // into a Reset of the list.
                drug.Package = package;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The counter lives in shared storage instead of in the list, so ids keep increasing
        /// across every list that uses the same App.MainViewModel.Storage.
        /// </summary>
        protected int GetNextId()
        {
            var storage = App.MainViewModel.Storage;

            var lastId = 0;

            storage.TryGetValue("CurrentId", out lastId);

            lastId++;

            storage["CurrentId"] = lastId;

            return lastId;
        }

        protected override void InsertItem(int index, DrugDosageInfo item)
        {
            base.InsertItem(index, item);

            // A handler is added on every insert or set, and removed with the item it was added to.
            item.PropertyChanged += Item_PropertyChanged;
        }

        protected override void SetItem(int index, DrugDosageInfo item)
        {
            // The old item must be detached before base.SetItem, because after that call
            // this[index] already returns the new item.
            this[index].PropertyChanged -= Item_PropertyChanged;
            base.SetItem(index, item);

            item.PropertyChanged += Item_PropertyChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= Item_PropertyChanged;
            base.RemoveItem(index);
        }

        void Item_PropertyChanged(object sender, PropertyChangedEventArgs e) => DoChage();

        void DoChage()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public override string ToString()
        {
            return $"{Name}: {base.ToString()}";
        }
    }
}

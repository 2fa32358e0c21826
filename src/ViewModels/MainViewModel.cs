/*
 * Owns the user's single drug list and the preferences kept in LocalStorage. The constructor loads
 * the list from a file through IFileSystemService, or migrates it from older storage keys when no
 * file exists. From then on, every change to the collection rewrites the whole file and refreshes
 * HasDrugs. HasDrugs drives two ViewStates properties that show either the list or an empty-list
 * message.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using MyDrugs.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization.Formatters.Binary;

namespace MyDrugs.ViewModels
{
	public class MainViewModel : NotifyPropertyChanged
	{
		string sellText;
		bool hasDrugs;
		/// <summary>
		/// Keys under which older versions kept their lists in LocalStorage; the value of
		/// V1DrugListKey also serves as a notification name.
		/// </summary>
		const string V1DrugListNameKey = "DrugNames";
		const string V1DrugListKey = "DrugLists";
		const string V1DrugListIdKey = "DrugIds";
		const string MyDrugsListName = "Omat lääkkeeni";
		const string DrugListFile = "drugs-list.json";

        public LocalStorage Storage { get; private set; }

		public string Email
		{
			get {
				String email;
				// A missing Email key reads as an empty string.
				if (!Storage.TryGetValue<string>("Email", out email)) return "";
				return email;
			}
			set
			{
				Storage["Email"] = value;
				OnPropertyChanged("Email");
				// Also raises a notification named "DrugLists", the value of V1DrugListKey.
				OnPropertyChanged(V1DrugListKey);
			}
		}

		public bool ShowHistoryInLists
		{
			get
			{
				bool showHistory;
				// Defaults to true when never set.
				if (!Storage.TryGetValue<bool>("ShowHistory", out showHistory)) return true;
				return showHistory;
			}
			set
			{
				Storage["ShowHistory"] = value;
				OnPropertyChanged("ShowHistoryInLists");
				OnPropertyChanged(V1DrugListKey);
			}
		}

		public string SellText
		{
			get{ return sellText; }
			private set
			{
				if (value != sellText)
				{
					sellText = value;
					OnPropertyChanged("SellText");
				}
			}
		}

		public bool HasDrugs
		{
			get { return hasDrugs; }
			set
			{
				hasDrugs = value;
				OnPropertyChanged("HasDrugs");
                // Both view states derive from HasDrugs, so their notifications go out with it.
                OnPropertyChanged("StoredDrugListsViewStates");
                OnPropertyChanged("NoStoredDrugsMessageViewStates");
            }
		}

		public ViewStates StoredDrugListsViewStates
		{
			get
			{
				if (HasDrugs)
					return ViewStates.Visible;
				else
					return ViewStates.Gone;
			}
		}

		public ViewStates NoStoredDrugsMessageViewStates
		{
			get
			{
				if (HasDrugs)
					return ViewStates.Gone;
				else
					return ViewStates.Visible;
			}
		}

		public DrugList MyDrugPackages { get; set; }

		IFileSystemService FileSystemService { get; }

		public MainViewModel(Context ctx, IFileSystemService fileSystemService)
		{
            this.FileSystemService = fileSystemService;
            
			Storage = new LocalStorage(ctx);
			// DrugList.AddDrug takes its ids from App.MainViewModel.Storage, also while old lists
			// migrate below.
			App.MainViewModel = this;

            // The list exists before loading, so both the file path and the migration path add
            // into it.
            MyDrugPackages = CreateEmptyDrugList();
			// load saved drug packages
            var data = fileSystemService.LoadBytes(DrugListFile);
			if (data != null)
			{
				List<DrugDosageInfo> drugDosageInfos = null;
				var binf = new BinaryFormatter();
				using (var stream = new MemoryStream(data))
				{
					// A file holding anything other than a List<DrugDosageInfo> yields an empty
					// list.
					drugDosageInfos = binf.Deserialize(stream) as List<DrugDosageInfo> ?? new List<DrugDosageInfo>();
				}
				foreach(var d in drugDosageInfos)
					MyDrugPackages.Add(d);
			}
			else
				MigrateFromOldVersions();

			// Subscribed only after loading, so the adds above do not each rewrite the file;
			// migration saves once on its own.
			MyDrugPackages.CollectionChanged += (sender, e) => SynchronizeDrugs();

			UpdateHasDrugs();
		}

		void MigrateFromOldVersions()
		{
			bool migrateHappened = false;
			// The |= operator evaluates both sides, so both migrations run even when the first one
			// found data.
			migrateHappened |= MigrateDrugList_V1();
			migrateHappened |= MigrateDrugList_V2();
			if (migrateHappened)
				SynchronizeDrugs();
		}


		private bool MigrateDrugList_V2()
		{
			// Returns true whenever the key exists, even if the value cannot be read or holds no
			// lists. Only a successful read of at least one list removes the three keys.
			if (!Storage.Contains(V1DrugListKey)) return false;

			List<List<DrugDosageInfo>> lists = null;
			if (Storage.TryGetValue(V1DrugListKey, out lists) && lists.Count > 0)
			{
				List<string> names;
				if (!Storage.TryGetValue(V1DrugListNameKey, out names)) names = null;
				List<int> ids;
				if (!Storage.TryGetValue(V1DrugListIdKey, out ids)) ids = null;

				// Every old list is flattened into the one current list.
				foreach(var list in lists)
				{
					foreach (var dosageInfo in list)
						MyDrugPackages.Add(dosageInfo);

				}
				Storage.Remove(V1DrugListNameKey);
				Storage.Remove(V1DrugListIdKey);
				Storage.Remove(V1DrugListKey);
			}

			return true;
		}

		private bool MigrateDrugList_V1()
		{
			ObservableCollection<DrugPackage> drugPackages = null;

			if (Storage.Contains("StoredDrugs"))
			{
				// A value that cannot be read leaves drugPackages null: nothing is added, and the
				// key is removed as after a read.
				Storage.TryGetValue("StoredDrugs", out drugPackages);
				foreach (var drugPackage in drugPackages ?? new ObservableCollection<DrugPackage>())
				{
					MyDrugPackages.AddDrug(drugPackage);
				}

				Storage.Remove("StoredDrugs");
				return true;
			}
			return false;
		}

		/// <summary>
		/// Creates the list with Id 0 and full opacity; the name defaults to MyDrugsListName.
		/// </summary>
		public DrugList CreateEmptyDrugList(string name = MyDrugsListName)
		{
			return new DrugList() { Id = 0, Name = name, Opacity = 1.0f };
		}

		void SynchronizeDrugs()
        {
            // Copies the collection into a List, so the file holds the same List<DrugDosageInfo>
            // shape that the constructor deserializes.
            var drugDosageInfoList = MyDrugPackages.ToList();
            var binf = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                binf.Serialize(stream, drugDosageInfoList);
                FileSystemService.SaveBytes(DrugListFile, stream.ToArray());
            }
            UpdateHasDrugs();
        }

		void UpdateHasDrugs()
		{
			// A null list gives null > 0, which is false.
			HasDrugs = MyDrugPackages?.Count > 0;
		}
	}
}

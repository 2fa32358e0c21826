/*
 * Describes one drug entry in a list: its package, start and end dates, indication, dosage, notes
 * and the id of the list that holds it. Most setters raise a change notification only when the
 * value really differs. TimeText builds a display line from the two dates each time it is read, so
 * the date setters also announce TimeText.
 */
using System;
using MyDrugs.Util;

namespace MyDrugs.ViewModels
{
    [Serializable]
    public class DrugDosageInfo : NotifyPropertyChanged
    {
        DrugPackage package;
        DateTime? startTime;
        DateTime? endTime;
        string indication;
        string notes;
        string dosage;
        int drugList;

        public long Id { get; set; }

        /// <summary>
        /// Copies only notes, indication, dosage and list id, writing the fields directly. No
        /// change notifications fire, and Package, the dates and Id keep their values.
        /// </summary>
        public void SetFrom(DrugDosageInfo other)
        {
            this.notes = other.Notes;
            this.indication = other.Indication;
            this.dosage = other.Dosage;
            this.drugList = other.DrugList;
        }

        public DrugPackage Package
        {
            get { return package; }
            // This setter has no equality check, so assigning the same package still raises a
            // change, which a containing DrugList turns into a reset.
            set { package = value; OnPropertyChanged(); }
        }

        public DateTime? StartTime
        {
            get { return startTime; }
            set {
                if(startTime != value)
                {
                    startTime = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(TimeText));
                }
            }
        }

        public DateTime? EndTime
        {
            get { return endTime; }
            set {
                if(endTime != value)
                {
                    endTime = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(TimeText));
                }
            }
        }

        public string Indication
        {
            get { return indication; }
            set
            {
                if(indication != value)
                {
                    indication = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Notes
        {
            get { return notes; }
            set
            {
                if(notes != value)
                {
                    notes = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Dosage
        {
            get { return dosage; }
            set
            {
                if(dosage != value)
                {
                    dosage = value;
                    OnPropertyChanged();
                }
            }
        }

        public int DrugList
        {
            get {return drugList; }
            set {
                if(drugList != value)
                {
                    drugList = value;
                    OnPropertyChanged();
                }
            }
        }

        const string startFormat = "Alkaen {0:dd.MM.yyyy}";
        const string endFormat = "{0} {1:dd.MM.yyyy}";
        public string TimeText
        {
            get
            {
                // With both dates the text reads like "Alkaen dd.MM.yyyy / Loppuu dd.MM.yyyy". The
                // end label becomes "Loppunut" once the end time is before DateTime.Now, which is
                // checked on each read, and no change is raised when that moment passes.
                if(StartTime != null && EndTime != null)
                    return 
                        string.Format(startFormat, StartTime) +
                        " / " +
                        string.Format(endFormat, (endTime < DateTime.Now ? "Loppunut" : "Loppuu"), EndTime);


                if(StartTime != null)
                    return 
                        string.Format(startFormat, StartTime);

                if(EndTime != null)
                    return 
                        string.Format(endFormat, (endTime < DateTime.Now ? "Loppunut" : "Loppuu"), EndTime);

                // With neither date set the text is empty, not null.
                return "";
            }
        }

        public void RemoveFromList()
        {
        }
    }
}

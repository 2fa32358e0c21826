using MyDrugs.ViewModels;

namespace MyDrugs
{
	/// <summary>
	/// The screen hosting a drug's details: the fragments read its view model and ask it to show
	/// the action sheet.
	/// </summary>
	public interface IDrugViewDelegate
	{
		DrugDetailViewModel ViewModel { get; }

		void ShowBottomSheet();
	}
}

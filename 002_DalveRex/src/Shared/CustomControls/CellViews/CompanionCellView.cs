using VelreTo;
using VelreTo.Source.Models.MyStay;
using Xamarin.Forms;

namespace DALVEREX.CustomControls
{
    /// <summary>
    /// One companion of the pre-check-in form: its title and the name entry; each change of the name sends "ChangeCompanionName".
    /// </summary>
    public class CompanionCellView : ContentView
    {
        readonly int index;

        public CompanionCellView(string title, int index)
        {
            this.index = index;
            var entryName = new CustomEntry { Placeholder = title };
            entryName.TextChanged += (sender, e) =>
            {
                var companions = DALVEREXAppCore.DALVEREXService.PreCheckIn?.companions;
                var isAdult = companions != null && index < companions.Length && companions[index] != null && companions[index].IsAdult;
                MessagingCenter.Send((DALVEREXApp)Application.Current, "ChangeCompanionName", new CompanionsModel { Name = e.NewTextValue, Index = this.index, IsAdult = isAdult });
            };
            Content = new StackLayout { Children = { new CustomLabel { Text = title }, entryName } };
        }
    }
}

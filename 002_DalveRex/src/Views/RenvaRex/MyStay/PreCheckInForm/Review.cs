using System;
using Xamarin.Forms;
using static VelreTo.DALVEREXAppCore;
using DALVEREX.CustomControls;
using VelreTo.I18n;
using VelreTo.Source.Models.DALVEREX;
using FFImageLoading.Forms;

namespace DALVEREX.Views.RenvaRex.MyStay.PreCheckInForm
{
    public partial class Review : ContentView
    {
        public Review()
        {
            InitializeComponent();
            TransactionDate.Text = "";
            GlobalVariables.PreCheckInForm = new PreCheckInFormModel();
        }

        void ConfirmClicked(object sender, EventArgs e)
        {
            try
            {
                GlobalVariables.FlagPreCheckIn = true;
                GlobalVariables.IndexChanged = 0;
                MessagingCenter.Send((DALVEREXApp)Application.Current, "PreCheckInFormConfirm");
            }
            catch { 
            }
        }

    }
}

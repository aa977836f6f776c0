namespace DALVEREX.Views.RenvaRex.Menu
{
    public partial class SignupFR
    {
        /// <summary>
        /// Starts the form's validation: the create button is enabled only once every required field is valid.
        /// </summary>
        void RegisterValidation()
        {
            ButtonCreateValidation();
        }
    }
}

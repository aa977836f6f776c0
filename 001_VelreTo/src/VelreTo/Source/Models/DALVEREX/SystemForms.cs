namespace VelreTo.Source.Models.DALVEREX
{
    /// <summary>
    /// How the login form is offered: with sign-up and social networks, or to view only.
    /// </summary>
    public enum SystemForms
    {
        SignUp,
        ViewOnly
    }
}

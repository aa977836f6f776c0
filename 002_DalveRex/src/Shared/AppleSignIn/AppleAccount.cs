namespace DALVEREX.AppleSignIn
{
    /// <summary>
    /// The account Sign in with Apple answers with.
    /// </summary>
    public class AppleAccount
    {
        public string UserId { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}

using System.Threading.Tasks;

namespace DALVEREX.AppleSignIn
{
    /// <summary>
    /// Sign in with Apple, implemented by the platform project.
    /// </summary>
    public interface IAppleSignInService
    {
        Task<AppleAccount> SignInAsync();
    }
}
